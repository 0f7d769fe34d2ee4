/*
 * Supplies the fixed list of states behind the state pickers. Each entry pairs a full name with
 * its two-letter postal code. The list has 51 entries, so valid indexes run from 0 to 50. Index
 * and ID convert by the minus-one rule: for instance, Texas has ID 44 and sits at index 43.
 */
using System.Collections.Generic;

namespace DalneDor.Models
{
    /// <summary>
    /// The 50 US states and the District of Columbia in alphabetical order. IDs run from 1 in
    /// list order, so a state's index in the list is its StateProvinceID minus 1.
    /// </summary>
    public class USStateList
    {
        /// <summary>
        /// The property initializer builds this list anew for every USStateList instance. The
        /// getter-only property keeps the list reference fixed, but the List itself can still be
        /// changed. Adding, removing or reordering entries shifts the indexes, so the
        /// StateProvinceID values must be renumbered to stay one above each position. Otherwise a
        /// stored index such as HomeInfo.StateIndex would select a different state. In the
        /// alphabetical order, DC comes between Delaware and Florida.
        /// </summary>
        public List<States> StatesList { get; } = new List<States>
        {
            new States { StateProvinceID = 1, StateProvinceLongDesc = "Alabama", StateProvinceShortDesc = "AL" },
            new States { StateProvinceID = 2, StateProvinceLongDesc = "Alaska", StateProvinceShortDesc = "AK" },
            new States { StateProvinceID = 3, StateProvinceLongDesc = "Arizona", StateProvinceShortDesc = "AZ" },
            new States { StateProvinceID = 4, StateProvinceLongDesc = "Arkansas", StateProvinceShortDesc = "AR" },
            new States { StateProvinceID = 5, StateProvinceLongDesc = "California", StateProvinceShortDesc = "CA" },
            new States { StateProvinceID = 6, StateProvinceLongDesc = "Colorado", StateProvinceShortDesc = "CO" },
            new States { StateProvinceID = 7, StateProvinceLongDesc = "Connecticut", StateProvinceShortDesc = "CT" },
            new States { StateProvinceID = 8, StateProvinceLongDesc = "Delaware", StateProvinceShortDesc = "DE" },
            new States { StateProvinceID = 9, StateProvinceLongDesc = "District of Columbia", StateProvinceShortDesc = "DC" },
            new States { StateProvinceID = 10, StateProvinceLongDesc = "Florida", StateProvinceShortDesc = "FL" },
            new States { StateProvinceID = 11, StateProvinceLongDesc = "Georgia", StateProvinceShortDesc = "GA" },
            new States { StateProvinceID = 12, StateProvinceLongDesc = "Hawaii", StateProvinceShortDesc = "HI" },
            new States { StateProvinceID = 13, StateProvinceLongDesc = "Idaho", StateProvinceShortDesc = "ID" },
            new States { StateProvinceID = 14, StateProvinceLongDesc = "Illinois", StateProvinceShortDesc = "IL" },
            new States { StateProvinceID = 15, StateProvinceLongDesc = "Indiana", StateProvinceShortDesc = "IN" },
            new States { StateProvinceID = 16, StateProvinceLongDesc = "Iowa", StateProvinceShortDesc = "IA" },
            new States { StateProvinceID = 17, StateProvinceLongDesc = "Kansas", StateProvinceShortDesc = "KS" },
            new States { StateProvinceID = 18, StateProvinceLongDesc = "Kentucky", StateProvinceShortDesc = "KY" },
            new States { StateProvinceID = 19, StateProvinceLongDesc = "Louisiana", StateProvinceShortDesc = "LA" },
            new States { StateProvinceID = 20, StateProvinceLongDesc = "Maine", StateProvinceShortDesc = "ME" },
            new States { StateProvinceID = 21, StateProvinceLongDesc = "Maryland", StateProvinceShortDesc = "MD" },
            new States { StateProvinceID = 22, StateProvinceLongDesc = "Massachusetts", StateProvinceShortDesc = "MA" },
            new States { StateProvinceID = 23, StateProvinceLongDesc = "Michigan", StateProvinceShortDesc = "MI" },
            new States { StateProvinceID = 24, StateProvinceLongDesc = "Minnesota", StateProvinceShortDesc = "MN" },
            new States { StateProvinceID = 25, StateProvinceLongDesc = "Mississippi", StateProvinceShortDesc = "MS" },
            new States { StateProvinceID = 26, StateProvinceLongDesc = "Missouri", StateProvinceShortDesc = "MO" },
            new States { StateProvinceID = 27, StateProvinceLongDesc = "Montana", StateProvinceShortDesc = "MT" },
            new States { StateProvinceID = 28, StateProvinceLongDesc = "Nebraska", StateProvinceShortDesc = "NE" },
            new States { StateProvinceID = 29, StateProvinceLongDesc = "Nevada", StateProvinceShortDesc = "NV" },
            new States { StateProvinceID = 30, StateProvinceLongDesc = "New Hampshire", StateProvinceShortDesc = "NH" },
            new States { StateProvinceID = 31, StateProvinceLongDesc = "New Jersey", StateProvinceShortDesc = "NJ" },
            new States { StateProvinceID = 32, StateProvinceLongDesc = "New Mexico", StateProvinceShortDesc = "NM" },
            new States { StateProvinceID = 33, StateProvinceLongDesc = "New York", StateProvinceShortDesc = "NY" },
            new States { StateProvinceID = 34, StateProvinceLongDesc = "North Carolina", StateProvinceShortDesc = "NC" },
            new States { StateProvinceID = 35, StateProvinceLongDesc = "North Dakota", StateProvinceShortDesc = "ND" },
            new States { StateProvinceID = 36, StateProvinceLongDesc = "Ohio", StateProvinceShortDesc = "OH" },
            new States { StateProvinceID = 37, StateProvinceLongDesc = "Oklahoma", StateProvinceShortDesc = "OK" },
            new States { StateProvinceID = 38, StateProvinceLongDesc = "Oregon", StateProvinceShortDesc = "OR" },
            new States { StateProvinceID = 39, StateProvinceLongDesc = "Pennsylvania", StateProvinceShortDesc = "PA" },
            new States { StateProvinceID = 40, StateProvinceLongDesc = "Rhode Island", StateProvinceShortDesc = "RI" },
            new States { StateProvinceID = 41, StateProvinceLongDesc = "South Carolina", StateProvinceShortDesc = "SC" },
            new States { StateProvinceID = 42, StateProvinceLongDesc = "South Dakota", StateProvinceShortDesc = "SD" },
            new States { StateProvinceID = 43, StateProvinceLongDesc = "Tennessee", StateProvinceShortDesc = "TN" },
            new States { StateProvinceID = 44, StateProvinceLongDesc = "Texas", StateProvinceShortDesc = "TX" },
            new States { StateProvinceID = 45, StateProvinceLongDesc = "Utah", StateProvinceShortDesc = "UT" },
            new States { StateProvinceID = 46, StateProvinceLongDesc = "Vermont", StateProvinceShortDesc = "VT" },
            new States { StateProvinceID = 47, StateProvinceLongDesc = "Virginia", StateProvinceShortDesc = "VA" },
            new States { StateProvinceID = 48, StateProvinceLongDesc = "Washington", StateProvinceShortDesc = "WA" },
            new States { StateProvinceID = 49, StateProvinceLongDesc = "West Virginia", StateProvinceShortDesc = "WV" },
            new States { StateProvinceID = 50, StateProvinceLongDesc = "Wisconsin", StateProvinceShortDesc = "WI" },
            new States { StateProvinceID = 51, StateProvinceLongDesc = "Wyoming", StateProvinceShortDesc = "WY" },
        };
    }
}
