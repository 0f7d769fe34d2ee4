/*
 * Runs the entry's search command on each text change and passes it the new text, so results
 * follow typing without a submit.
 */
using DalneDor.Controles;
using Xamarin.Forms;

namespace DalneDor.Effects
{
    public class TextChangedBehavior : Behavior<SearchEntry>
    {
        protected override void OnAttachedTo(SearchEntry bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.TextChanged += Bindable_TextChanged;
        }



        protected override void OnDetachingFrom(SearchEntry bindable)
        {
            base.OnDetachingFrom(bindable);
            bindable.TextChanged -= Bindable_TextChanged;
        }

        /// <summary>
        /// The sender is cast to SearchBar. A null SearchCommand is skipped, and cleared text
        /// reaches the command as an empty string.
        /// </summary>
        void Bindable_TextChanged(object sender, TextChangedEventArgs e)
        {
            ((SearchBar)sender).SearchCommand?.Execute(e.NewTextValue);
        }
    }
}
