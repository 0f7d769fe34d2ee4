/*
 * Parameter bag for an event search: nearly all values, including ids, dates and prices, are held
 * as strings, with where and order-by clause text alongside. It has no logic beyond storing them.
 */
namespace DalneDor.Services
{
    public class EventSearch
    {

        #region[Get Methode Paramters]

        public string  NumberOfEvents { get; set; }
        public string EventId { get; set; }

        public string EventName { get; set; }

        public string EventDate { get; set; }

        public string VenueID { get; set; }

        public string StateProvDesc { get; set; }

        public string StateID { get; set; }

        public string CityZip { get; set; }

        public string NearZip { get; set; }

        public string ParentCategoryID { get; set; }

        public string ChildCategoryID { get; set; }

        public string GrandchildCategoryID { get; set; }

        public string PerformerID { get; set; }

        public string NoPerformers { get; set; }

        public string PerformerName { get; set; }

        public string HighPrice { get; set; }

        public string ModificationDate { get; set; }

        public string OnlyMine { get; set; }


        /// <summary>
        /// The setter skips assignment when the value is unchanged and raises no change
        /// notification, unlike the view-model classes.
        /// </summary>
        public string WhereClause
        {
            get { return _whereclause; }
            set
            {
                if (_whereclause == value)
                {
                    return;
                }
                _whereclause = value;
            }
        }

        private string _whereclause;


        /// <summary>
        /// Same store-only setter as WhereClause.
        /// </summary>
        public string OrderByClause
        {
            get { return _orderbyclause; }
            set
            {
                if (_orderbyclause == value)
                {
                    return;
                }
                _orderbyclause = value;
            }
        }
        private string _orderbyclause;

        public string BeginDate { get; set; }
        public string EndDate { get; set; }

        public string VenueName { get; set; }

        /// <summary>
        /// Typed as object, so it accepts any value, unlike the string HighPrice.
        /// </summary>
        public object LowPrice { get; set; }

        public string SearchTerms { get; set; }





        #endregion

    }
}
