/*
 * Maps a bound value to a WPF Visibility by parsing its text as a Boolean. True gives Collapsed,
 * false gives Visible, and anything that fails to parse gives Visible. Converting back is not
 * supported and always throws after the failure is reported.
 */
namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Converters
{
    using System;

    using System.Windows;
    using System.Windows.Data;
    using EventDelegates;

    public class TrueToCollapsed : IValueConverter
    {
        /// <summary>
        /// For example, a boxed true becomes the text True, parses as true and yields Collapsed. A
        /// null value, or text such as yes, throws inside the inner try, and its empty catch leaves
        /// the Visible set just before it.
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
                        v = Visibility.Collapsed;
                    }
                    else
                    {
                        v = Visibility.Visible;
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
                // The message text is read from the ResourceStrings table at a fixed offset, and
                // the catch below reports it before rethrowing.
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
