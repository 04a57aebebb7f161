/*
 * Maps a checked state to a WPF Visibility, showing the element when the bound value reads as true
 * and collapsing it when false.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Globalization;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Converters
{
    public class CheckedToVisible : IValueConverter
    {
        public CheckedToVisible()
        {
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Kept when parsing fails, so null or unreadable input shows the element, unlike an
            // explicit false.
            var visibility = Visibility.Visible;
            try
            {
                if (bool.Parse(value.ToString()))
                {
                    visibility = Visibility.Visible;
                }
                else
                {
                    visibility = Visibility.Collapsed;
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
