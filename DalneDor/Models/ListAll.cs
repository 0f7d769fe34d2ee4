namespace DalneDor.Models
{
    /// <summary>
    /// Argument of the HomePage(ListAll) constructor, passed on to HomePageViewModel.LoadData.
    /// </summary>
    public class ListAll
    {
    }
}
