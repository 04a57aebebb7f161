// Stand-in for the Xceed WPF Toolkit Wizard and WizardPage: pages in an ItemsControl, one shown at a time, with Back/Next/Finish/Cancel/Help buttons.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Xceed.Wpf.Toolkit.Core;

namespace Xceed.Wpf.Toolkit.Core
{
    public class CancelRoutedEventArgs : RoutedEventArgs
    {
        public bool Cancel { get; set; }
    }

    public delegate void CancelRoutedEventHandler(object sender, CancelRoutedEventArgs e);
}

namespace Xceed.Wpf.Toolkit
{
    public enum WizardPageType { Exterior, Interior, Blank }

    public class WizardPage : ContentControl
    {
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(WizardPage));
        public static readonly DependencyProperty DescriptionProperty = DependencyProperty.Register("Description", typeof(string), typeof(WizardPage));
        public static readonly DependencyProperty CanSelectNextPageProperty = DependencyProperty.Register("CanSelectNextPage", typeof(bool), typeof(WizardPage), new PropertyMetadata(true));
        public static readonly DependencyProperty CanSelectPreviousPageProperty = DependencyProperty.Register("CanSelectPreviousPage", typeof(bool), typeof(WizardPage), new PropertyMetadata(true));

        public string Title { get { return (string)GetValue(TitleProperty); } set { SetValue(TitleProperty, value); } }
        public string Description { get { return (string)GetValue(DescriptionProperty); } set { SetValue(DescriptionProperty, value); } }
        public bool CanSelectNextPage { get { return (bool)GetValue(CanSelectNextPageProperty); } set { SetValue(CanSelectNextPageProperty, value); } }
        public bool CanSelectPreviousPage { get { return (bool)GetValue(CanSelectPreviousPageProperty); } set { SetValue(CanSelectPreviousPageProperty, value); } }
        /// <summary>
        /// PageType is stored, but nothing here reads it. The Xceed wizard lays out exterior,
        /// interior and blank pages differently.
        /// </summary>
        public WizardPageType PageType { get; set; }
        public WizardPage NextPage { get; set; }
        public WizardPage PreviousPage { get; set; }

        public event RoutedEventHandler Enter;
        public event RoutedEventHandler Leave;

        internal void RaiseEnter() { if (Enter != null) Enter(this, new RoutedEventArgs()); }
        internal void RaiseLeave(RoutedEventArgs e) { if (Leave != null) Leave(this, e); }
    }

    public class Wizard : ItemsControl
    {
        public static readonly DependencyProperty CurrentPageProperty = DependencyProperty.Register("CurrentPage", typeof(WizardPage), typeof(Wizard),
            new PropertyMetadata(null, OnCurrentPageChanged));

        private bool _silent;

        public Wizard()
        {
            Template = BuildTemplate();
            AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(OnButtonClick));
            Loaded += (s, e) => { if (CurrentPage == null && Items.Count > 0) CurrentPage = Items[0] as WizardPage; };
        }

        public WizardPage CurrentPage { get { return (WizardPage)GetValue(CurrentPageProperty); } set { SetValue(CurrentPageProperty, value); } }
        public bool FinishButtonClosesWindow { get; set; } = true;
        /// <summary>
        /// The template always shows the Help button and never reads this property, unlike the
        /// Xceed wizard, where Collapsed hides it.
        /// </summary>
        public Visibility HelpButtonVisibility { get; set; } = Visibility.Visible;

        public event RoutedEventHandler Cancel;
        public event RoutedEventHandler Help;
        public event CancelRoutedEventHandler Next;
        public event CancelRoutedEventHandler Previous;
        public event CancelRoutedEventHandler Finish;

        // A Leave handler that marks the event handled, or sets CurrentPage itself, keeps the wizard where it put it.
        private static void OnCurrentPageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Wizard w = (Wizard)d;
            if (w._silent) return;
            WizardPage from = (WizardPage)e.OldValue, to = (WizardPage)e.NewValue;
            RoutedEventArgs args = new RoutedEventArgs();
            w._silent = true;
            if (from != null) from.RaiseLeave(args);
            if (args.Handled && w.CurrentPage == to) w.CurrentPage = from;
            w._silent = false;
            if (w.CurrentPage == to && to != null) to.RaiseEnter();
        }

        private void OnButtonClick(object sender, RoutedEventArgs e)
        {
            Button b = e.OriginalSource as Button;
            if (b == null || b.TemplatedParent != this) return;
            CancelRoutedEventArgs args = new CancelRoutedEventArgs();
            int i = Items.IndexOf(CurrentPage);
            switch ((string)b.Tag)
            {
                case "Next":
                    if (Next != null) Next(this, args);
                    if (!args.Cancel) CurrentPage = CurrentPage?.NextPage ?? (i + 1 < Items.Count ? Items[i + 1] as WizardPage : CurrentPage);
                    break;
                case "Back":
                    if (Previous != null) Previous(this, args);
                    if (!args.Cancel) CurrentPage = CurrentPage?.PreviousPage ?? (i > 0 ? Items[i - 1] as WizardPage : CurrentPage);
                    break;
                case "Finish":
                    // The setting at the click decides; a Finish handler that moves to another page may switch it back on.
                    bool closes = FinishButtonClosesWindow;
                    if (Finish != null) Finish(this, args);
                    Window w = Window.GetWindow(this);
                    if (!args.Cancel && closes && w != null)
                    {
                        try { w.DialogResult = true; } catch (System.InvalidOperationException) { w.Close(); }
                    }
                    break;
                // Cancel only raises the event here, while the Xceed wizard by default also closes
                // the window.
                case "Cancel":
                    if (Cancel != null) Cancel(this, args);
                    break;
                case "Help":
                    if (Help != null) Help(this, args);
                    break;
            }
        }

        private static ControlTemplate BuildTemplate()
        {
            FrameworkElementFactory dock = new FrameworkElementFactory(typeof(DockPanel));
            FrameworkElementFactory header = new FrameworkElementFactory(typeof(StackPanel));
            header.SetValue(DockPanel.DockProperty, Dock.Top);
            foreach (string p in new[] { "CurrentPage.Title", "CurrentPage.Description" })
            {
                FrameworkElementFactory t = new FrameworkElementFactory(typeof(TextBlock));
                t.SetBinding(TextBlock.TextProperty, new Binding(p) { RelativeSource = RelativeSource.TemplatedParent });
                t.SetValue(TextBlock.TextWrappingProperty, TextWrapping.Wrap);
                header.AppendChild(t);
            }
            FrameworkElementFactory buttons = new FrameworkElementFactory(typeof(StackPanel));
            buttons.SetValue(DockPanel.DockProperty, Dock.Bottom);
            buttons.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            buttons.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Right);
            foreach (string name in new[] { "Help", "Back", "Next", "Finish", "Cancel" })
            {
                FrameworkElementFactory b = new FrameworkElementFactory(typeof(Button));
                b.SetValue(ContentControl.ContentProperty, name);
                b.SetValue(FrameworkElement.TagProperty, name);
                b.SetValue(FrameworkElement.MinWidthProperty, 75.0);
                b.SetValue(FrameworkElement.MarginProperty, new Thickness(4));
                if (name == "Next" || name == "Back")
                    b.SetBinding(UIElement.IsEnabledProperty, new Binding(name == "Next" ? "CurrentPage.CanSelectNextPage" : "CurrentPage.CanSelectPreviousPage") { RelativeSource = RelativeSource.TemplatedParent });
                buttons.AppendChild(b);
            }
            FrameworkElementFactory page = new FrameworkElementFactory(typeof(ContentPresenter));
            page.SetBinding(ContentPresenter.ContentProperty, new Binding("CurrentPage") { RelativeSource = RelativeSource.TemplatedParent });
            dock.AppendChild(header);
            dock.AppendChild(buttons);
            dock.AppendChild(page);
            return new ControlTemplate(typeof(Wizard)) { VisualTree = dock };
        }
    }
}
