/*
 * Shows a ValidatedEntry's error text in place of its placeholder while the error border is on,
 * and restores the original placeholder afterwards. On attach it keeps the entry and its starting
 * placeholder and color. Typing non-empty text turns the error flag off. Changes to that flag
 * switch the placeholder, its color and the text.
 */
using System.ComponentModel;
using DalneDor.Controles;
using Xamarin.Forms;

namespace DalneDor.Effects
{
    public class BlankEntryValidatedBehavoiur : Behavior<ValidatedEntry>
    {

        ValidatedEntry control;
        string placeHolder;
        Color placeHolderColor;

        protected override void OnAttachedTo(ValidatedEntry bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.TextChanged += HandleTextChanged;
            bindable.PropertyChanged += OnPropertyChanged;
            control = bindable;
            // Captured once at attach time, so a placeholder set on the entry later is replaced by
            // this value whenever the error clears.
            placeHolder = bindable.Placeholder;
            placeHolderColor = bindable.PlaceholderColor;

        }
        void HandleTextChanged(object sender, TextChangedEventArgs e)
        {
            // Empty text, such as after the error path clears the field, leaves the error flag on.
            if (!string.IsNullOrEmpty(e.NewTextValue))
            {
                ((ValidatedEntry)sender).IsBorderErrorVisible = false;
            }
        }

        void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == ValidatedEntry.IsBorderErrorVisibleProperty.PropertyName)
            {
                if (control != null)
                {
                    if (control.IsBorderErrorVisible)
                    {
                        control.Placeholder = control.ErrorText;
                        control.PlaceholderColor = control.BorderErrorColor;
                        // Clearing the text makes the error placeholder visible; the TextChanged
                        // it raises carries empty text, so the flag stays on.
                        control.Text = string.Empty;
                    }
                    else
                    {
                        control.Placeholder = placeHolder;
                        control.PlaceholderColor = placeHolderColor;
                    }
                }


            }
        }

        protected override void OnDetachingFrom(ValidatedEntry bindable)
        {
            base.OnDetachingFrom(bindable);
            bindable.TextChanged -= HandleTextChanged;
            bindable.PropertyChanged -= OnPropertyChanged;
        }

    }
}
