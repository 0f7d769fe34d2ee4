namespace DalneDor.Models
{
    /// <summary>
    /// One US state of the state pickers. StateProvinceID minus 1 is its index in USStateList.
    /// </summary>
    public class States
    {
        public int StateProvinceID { get; set; }

        public string StateProvinceLongDesc { get; set; }

        public string StateProvinceShortDesc { get; set; }
    }
}
