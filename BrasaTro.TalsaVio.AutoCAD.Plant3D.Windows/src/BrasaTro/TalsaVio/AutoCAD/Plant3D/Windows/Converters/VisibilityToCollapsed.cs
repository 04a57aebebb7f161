/*
 * Inverts a Visibility for bindings: Collapsed becomes Visible and every other value, Hidden
 * included, becomes Collapsed. Only a Visibility target type is accepted; any other target, and
 * every ConvertBack call, throws after the failure is reported.
 */
namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Converters
{
    using System;

    using System.Windows;
    using System.Windows.Data;
    using EventDelegates;

    public class VisibilityToCollapsed : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (targetType == typeof(Visibility))
                {
                    // The unboxing cast needs value to be a boxed Visibility. Null or another type
                    // throws here and is reported and rethrown like the target-type error.
                    return (Visibility) value == Visibility.Collapsed ? Visibility.Visible : Visibility.Collapsed;
                }

                throw new InvalidOperationException(ResourceStrings.ReadInternedString(4730));
            }
            catch (Exception ex)
            {
                ExceptionLog.Report(ex, this, value, targetType, parameter, culture);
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
