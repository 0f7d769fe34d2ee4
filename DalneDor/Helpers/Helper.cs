/*
 * Holds the selected state as a static value kept in memory only.
 */
using DalneDor.Models;

namespace DalneDor.Helpers
{
    public class Helper
    {
        public static States SelectedState { get; set; }
    }
}
