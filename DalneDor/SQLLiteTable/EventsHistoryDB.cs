/*
 * Keeps a local SQLite table of viewed events: adds a row, lists all rows, checks whether a
 * SelectedText is already stored, and empties the table.
 */
using System.Collections.Generic;
using SQLite;
using System.Linq;
using Xamarin.Forms;

namespace DalneDor.SQLLiteTable
{
    public class EventsHistoryDB
    {
        SQLiteConnection sqlconnection;
        public EventsHistoryDB()
        {
            sqlconnection = DependencyService.Get<ISQLite>().GetConnection();
        }

        public void AddViewEventsHitsory(ViewEventsHistory viewEventsHistory) => sqlconnection.Insert(viewEventsHistory);

        public IEnumerable<ViewEventsHistory> GetRecentlyViewEvents() => sqlconnection.Table<ViewEventsHistory>();

        /// <summary>
        /// Returns true when no row has this SelectedText; checking first avoids a failing insert,
        /// since SelectedText is unique.
        /// </summary>
        public bool IsEventNotViewed(string selectedText) => sqlconnection.Table<ViewEventsHistory>().Where(t => t.SelectedText == selectedText).FirstOrDefault() == null ? true : false;

        public void ClearHistory()
        {
            // Dropping the table empties it; CreateTable must follow so later inserts and queries
            // still find the table.
            sqlconnection.DropTable<ViewEventsHistory>();
            sqlconnection.CreateTable<ViewEventsHistory>();
        }
    }
}
