/*
 * Plain data pair of an image id and an image source string, with no behavior.
 */
namespace DalneDor.Services
{
    public class AppInstructionService
    {
        public int ImageId { get; set; }
        public string ImageSource { get; set; }
    }
}
