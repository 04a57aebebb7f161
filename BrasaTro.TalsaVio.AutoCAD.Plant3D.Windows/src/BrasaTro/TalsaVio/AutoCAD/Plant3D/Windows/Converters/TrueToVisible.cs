/*
 * Turns a bound value into a WPF Visibility by parsing its text as a Boolean, with true giving
 * Visible and false giving Collapsed. Null and unparsable values fall back to Visible rather than
 * failing the binding, and converting back always throws.
 */
namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Converters
{
    using System;

    using System.Windows;
    using System.Windows.Data;
    using EventDelegates;

    public class TrueToVisible : IValueConverter
    {
        /// <summary>
        /// Boolean.Parse ignores case and surrounding white space, so the text " FALSE " yields
        /// Collapsed. The FormatException from bad text, or the NullReferenceException from a null
        /// value, is caught by the inner handler, so the outer report-and-rethrow path runs only
        /// for failures outside it.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Visibility v = default(Visibility);

            try
            {
                v = Visibility.Visible;
                try
                {
                    if (Boolean.Parse(value.ToString()))
                    {
                        v = Visibility.Visible;
                    }
                    else
                    {
                        v = Visibility.Collapsed;
                    }
                }
                catch (Exception e)
                {
                }
                return v;
            }
            catch (Exception ex)
            {
                ExceptionLog.Report(ex, this, value, targetType, parameter, culture, v);
                throw;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                throw new Exception(ResourceStrings.ReadInternedString(4675));
            }
            catch (Exception ex)
            {
                ExceptionLog.Report(ex, this, value, targetType, parameter, culture);
                throw;
            }
        }
    }
}
