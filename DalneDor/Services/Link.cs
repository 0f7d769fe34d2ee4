namespace DalneDor.Services
{
    /// <summary>
    /// An entry of a catalog result's _links; the app reads none of its fields.
    /// </summary>
    public class Link
    {
    }
}
