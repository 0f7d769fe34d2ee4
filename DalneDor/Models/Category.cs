namespace DalneDor.Models
{
    /// <summary>
    /// One entry of the category picker. CategoryId reads "index,path", e.g. "1,.1859.1988.";
    /// the path is the catalog's defaultCategory/path prefix.
    /// </summary>
    public class Category
    {
        public string CategoryId { get; set; }

        public string CategoryName { get; set; }
    }
}
