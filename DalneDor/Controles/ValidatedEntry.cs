/*
 * Extends the Xamarin.Forms Entry with three bindable properties that describe a validation error:
 * an error-border flag, an error-border color and an error text. This class only stores them and
 * raises change notifications.
 */
using System;
using DalneDor.Common;
using Xamarin.Forms;

namespace DalneDor.Controles
{
    public class ValidatedEntry : Entry
    {
        /// <summary>
        /// Bindable property whether to show error border
        /// </summary>
        public static readonly BindableProperty IsBorderErrorVisibleProperty =
            BindableProperty.Create(propertyName: nameof(IsBorderErrorVisible),
                                    returnType: typeof(bool),
                                    declaringType: typeof(ValidatedEntry),
                                    defaultValue: default(bool),
                                    defaultBindingMode: BindingMode.TwoWay);
        
        /// <summary>
        /// Gets or sets if the error border should be shown
        /// </summary>
        public bool IsBorderErrorVisible
        {
            get { return (bool)GetValue(IsBorderErrorVisibleProperty); }
            set
            {
                // Bindings and styles write through SetValue directly and skip this setter, so
                // this early return only applies when code sets the property. With TwoWay as the
                // default mode, a change made on the control also flows back to a bound source.
                if (IsBorderErrorVisible == value)
                    return;

                SetValue(IsBorderErrorVisibleProperty, value);
                // SetValue already raises PropertyChanged when the value changes, so listeners get
                // a second notification under the same name here.
                OnPropertyChanged(nameof(IsBorderErrorVisible));
            }
        }

        /// <summary>
        /// Bindable property for the border error color
        /// </summary>
        public static readonly BindableProperty BorderErrorColorProperty =
            BindableProperty.Create(propertyName: nameof(BorderErrorColor),
                                    returnType: typeof(Color),
                                    declaringType: typeof(ValidatedEntry),
                                    defaultValue: Color.Transparent,
                                    defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the border error color
        /// </summary>
        public Color BorderErrorColor
        {
            // The default is Color.Transparent, so readers get a transparent color until one is
            // set or bound.
            get { return (Color)GetValue(BorderErrorColorProperty); }
            set
            {
                if (BorderErrorColor == value)
                    return;

                SetValue(BorderErrorColorProperty, value);
                OnPropertyChanged(nameof(BorderErrorColor));
            }
        }

        /// <summary>
        /// Bindable property for the error text
        /// </summary>
        public static readonly BindableProperty ErrorTextProperty =
            BindableProperty.Create(propertyName: nameof(ErrorText),
                                    returnType: typeof(string),
                                    declaringType: typeof(ValidatedEntry),
                                    defaultValue: string.Empty,
                                    defaultBindingMode: BindingMode.OneWay);
        /// <summary>
        /// Gets or sets the error text
        /// </summary>
        public string ErrorText
        {
            get { return (string)GetValue(ErrorTextProperty); }
            set
            {
                // The ordinal comparison is case-sensitive, so changing "Required" to "required"
                // still sets the value. ErrorText binds OneWay by default, so changes on the
                // control are not pushed back to the source.
                if (string.Equals(ErrorText, value, StringComparison.Ordinal))
                    return;

                SetValue(ErrorTextProperty, value);
                OnPropertyChanged(nameof(ErrorText));
            }
        }

    }
}
