/*
 * Query parameters for an auto-suggestion request: the text in q plus an integer for each of
 * events, performers, venues and cities requested.
 */
namespace DalneDor.Models
{
    public class AutoSuggestionParameter
    {
        public string q { get; set; }



        public int EventsRequested { get; set; }



        public int PerformersRequested { get; set; }



        public int VenuesRequested { get; set; }

    
        public int CitiesRequested { get; set; }

      
    }

   
    
}
