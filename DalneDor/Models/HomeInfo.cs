using System;

namespace DalneDor.Models
{
    /// <summary>
    /// What the start page hands to HomePage besides the query: the filter choices to show there.
    /// StateIndex is the state's index in USStateList, CategoryValue the index part of a CategoryId.
    /// </summary>
    public class HomeInfo
    {
        public int Distance { get; set; }

        public int Page { get; set; }

        public int StateIndex { get; set; }

        public int CategoryValue { get; set; }

        public string StateName { get; set; }

        public string Q { get; set; }

        public DateTime StartDate { get; set; } = DateTime.Today;

        public DateTime EndDate { get; set; } = DateTime.Today.AddDays(30);

        public string MaxPriceRange { get; set; }

        public string MinPriceRange { get; set; }

        public Category SelectedCategory { get; set; }
    }
}
