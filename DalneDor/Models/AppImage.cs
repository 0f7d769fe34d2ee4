/*
 * Holds instruction images: AppImage keeps one static list of AppInstructionModel entries, shared
 * by every instance, each pairing an integer id with a string and an ImageSource.
 */
using MvvmHelpers;
using System.Collections.Generic;
using Xamarin.Forms;

namespace DalneDor.Models
{
    public class AppImage : BaseViewModel
    {
        public static List<AppInstructionModel> AppInstructionsImages { get; set; }

    }

    public class AppInstructionModel
    {
        public string InstructionImage { get; set; }

        public int ImageId { get; set; }

        public ImageSource Image { get; set; }
    }
}
