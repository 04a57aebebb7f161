/*
 * Declares two attached bool properties that let XAML hide or collapse an element only inside a
 * visual designer. At run time both change callbacks return at once, so the element shows as
 * normal. Each callback runs only when the value moves away from or back to its default of false.
 */
using System.Windows;
using System.Windows.Media;
using System.ComponentModel;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Design
{
    internal static class DesignVisibility
    {
        public static readonly DependencyProperty IsCollapsedProperty = DependencyProperty.RegisterAttached("IsCollapsed", typeof(bool), typeof(DesignVisibility), new FrameworkPropertyMetadata(false, OnIsCollapsedChanged));

        public static readonly DependencyProperty IsHiddenProperty = DependencyProperty.RegisterAttached("IsHidden", typeof(bool), typeof(DesignVisibility), new FrameworkPropertyMetadata(false, OnIsHiddenChanged));

        public static void SetIsHidden(FrameworkElement element, bool value)
        {
            element.SetValue(IsHiddenProperty, value);
        }

        public static bool GetIsHidden(FrameworkElement element)
        {
            return (bool)element.GetValue(IsHiddenProperty);
        }

        /// <summary>
        /// A zero scale transform draws nothing but keeps the element's layout space; setting false
        /// assigns a null RenderTransform, which drops any transform set elsewhere.
        /// </summary>
        private static void OnIsHiddenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!DesignerProperties.GetIsInDesignMode(d))
            {
                return;
            }

            ((FrameworkElement)d).RenderTransform = (((bool)e.NewValue) ? new ScaleTransform(0.0, 0.0) : null);
        }

        public static void SetIsCollapsed(FrameworkElement element, bool value)
        {
            element.SetValue(IsCollapsedProperty, value);
        }

        public static bool GetIsCollapsed(FrameworkElement element)
        {
            return (bool)element.GetValue(IsCollapsedProperty);
        }

        /// <summary>
        /// Unlike IsHidden, collapsing also gives up the element's layout space in the designer.
        /// </summary>
        private static void OnIsCollapsedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!DesignerProperties.GetIsInDesignMode(d))
            {
                return;
            }

            // In design mode, attaching either property to a DependencyObject that is not a
            // FrameworkElement throws InvalidCastException here.
            FrameworkElement frameworkElement = (FrameworkElement)d;
            if ((bool)e.NewValue)
            {
                frameworkElement.Visibility = Visibility.Collapsed;
            }
            else
            {
                frameworkElement.Visibility = Visibility.Visible;
            }
        }
    }
}
