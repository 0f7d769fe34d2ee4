/*
 * Picture wraps one Data item holding a silhouette flag and an image URL.
 */
namespace DalneDor.Services
{
    public class Picture
    {
        public Data Data { get; set; }
    }

    public class Data
    {
        public bool IsSilhouette { get; set; }
        public string Url { get; set; }
    }
}
