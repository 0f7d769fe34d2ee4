/*
 * A suggestion with a name, a SearchBY code and an id, whose equality and hash use only Name, so
 * Distinct or a HashSet keeps one item per name.
 */
using System;

namespace DalneDor.Services.Response
{
    public class AutoSuggestion
    {

        public string Name { get; set; }
        public int SearchBY { get; set; }
        public int Id { get; set; }

        public override bool Equals(object obj)
        {
            AutoSuggestion other = obj as AutoSuggestion;
            if (other == null)
            {
                return false;
            }

            // Case-sensitive ordinal comparison; a null Name throws here and in GetHashCode.
            return Name.Equals(other.Name);
        }

        public override int GetHashCode()
        {
            return Name.GetHashCode();
        }
    }






}
