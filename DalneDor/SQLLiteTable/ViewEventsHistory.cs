/*
 * Row type for a viewed event; because SelectedText is unique, a second insert of the same text
 * throws.
 */
using SQLite;
using Xamarin.Forms;
namespace DalneDor.SQLLiteTable
{
    public class ViewEventsHistory
    {
        [PrimaryKey, AutoIncrement]
        public int HistoryID { get; set; }
        [Unique]
        public string SelectedText { get; set; }
        public string StateName { get; set; }
        public int Id { get; set; }
        public int SearchBy { get; set; }
    }
}
