/*
 * Maps a checked state to a WPF Visibility, collapsing the element when the bound value reads as
 * true and showing it otherwise.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Globalization;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Converters
{
    internal class CheckedToCollapsed : IValueConverter
    {
        public CheckedToCollapsed()
        {
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var visibility = Visibility.Visible;
            try
            {
                // bool.Parse accepts only true or false text in any letter case; a null value
                // throws on ToString and other text throws FormatException, both swallowed so
                // Visible is returned.
                if (bool.Parse(value.ToString()))
                {
                    visibility = Visibility.Collapsed;
                }
                else
                {
                    visibility = Visibility.Visible;
                }
            }
            catch (Exception)
            {
            }

            return visibility;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Hands the Visibility back unchanged instead of turning it into a bool.
            return value;
        }
    }
}
