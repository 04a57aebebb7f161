using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Forms;

using StringResources;

namespace BrasaTro.TalsaVio.Global.Controls.SQLEditor.Help
{
    /// <summary>
    /// Class to handle the integration of the Help file
    /// </summary>
    public class HelpProvider
    {
        #region MVAC

        #region Fields

        /// <summary>
        /// The HelpTopic property enables WPF controls to have their helptopics specified in xaml
        /// </summary>
        public static readonly DependencyProperty HelpTopicProperty;

        #endregion //Fields

        #region Constructors

        /// <summary>
        /// Static Constructor to initailse all the static fields.
        /// </summary>
        static HelpProvider()
        {
            // The attached property has no default value, so elements without a topic return null.
            HelpTopicProperty = DependencyProperty.RegisterAttached(ProtectedStrings.Get(2588), typeof(string), typeof(HelpProvider));
            
            // A class-level binding on every FrameworkElement lets the Help command work on any
            // element that has a topic set.
            CommandManager.RegisterClassCommandBinding(typeof(FrameworkElement), new CommandBinding(ApplicationCommands.Help, new ExecutedRoutedEventHandler(ShowHelpExecuted), new CanExecuteRoutedEventHandler(ShowHelpCanExecute)));
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets or sets the helpfile being used.
        /// </summary>
        public static string HelpFile
        {
            get;
            set;
        }

        #endregion //Properties

        #region Methods

        /// <summary>
        /// Reads the helpfile.
        /// </summary>
        /// <param name="sHelpTopic">The help topic.</param>
        public static void ReadHelpFile(string sHelpTopic)
        {
            try
            {
                //open the Help window.
                HelpProvider.ShowHelpTopic(sHelpTopic);
            }
            catch(Exception expHelpTopic)
            {
                // The help file path is appended so the message shows which file failed to open.
                System.Windows.MessageBox.Show(expHelpTopic.Message + Environment.NewLine + HelpProvider.HelpFile,
                                               ProtectedStrings.Get(2477),
                                               MessageBoxButton.OK,
                                               MessageBoxImage.Asterisk,
                                               MessageBoxResult.OK);
            }
        }

        /// <summary>
        /// Gets the help topic from a property.
        /// </summary>
        /// <param name="obj">The object being interrogate.</param>
        /// <returns>the help topics string.</returns>
        public static string GetHelpTopic(DependencyObject obj)
        {
            return (string)obj.GetValue(HelpTopicProperty);
        }

        /// <summary>
        /// Sets the help topic.
        /// </summary>
        /// <param name="obj">The obj.</param>
        /// <param name="value">The value.</param>
        public static void SetHelpTopic(DependencyObject obj, string value)
        {
            obj.SetValue(HelpTopicProperty, value);
        }

        /// <summary>
        /// Shows the help table of contents.
        /// </summary>
        public static void ShowHelpTableOfContents()
        {
            // A null parent lets Windows Forms open the help viewer without an owner window.
            System.Windows.Forms.Help.ShowHelp(null,
                                               HelpFile,
                                               HelpNavigator.TableOfContents);
        }

        /// <summary>
        /// Shows the help topic.
        /// </summary>
        /// <param name="helpTopic">The help topic.</param>
        public static void ShowHelpTopic(string helpTopic)
        {
            // IndexOf finds the first occurrence, so the last character is dropped only when that
            // first match is the final character.
            if (helpTopic.IndexOf(ProtectedStrings.Get(2546)) == helpTopic.Length - 1)
                helpTopic = helpTopic.Substring(0, helpTopic.Length - 1);

            // Several substrings are mapped to one replacement. The trailing suffix is then
            // appended only if the topic does not already contain it.
            helpTopic = helpTopic.Replace(ProtectedStrings.Get(2549), ProtectedStrings.Get(2552)).Replace(ProtectedStrings.Get(2555), ProtectedStrings.Get(2552)).Replace(ProtectedStrings.Get(2558), ProtectedStrings.Get(2552)).Replace(ProtectedStrings.Get(2561), ProtectedStrings.Get(2552)).Replace(ProtectedStrings.Get(2564), ProtectedStrings.Get(2552)).Replace(ProtectedStrings.Get(1533), ProtectedStrings.Get(2552)).Replace(ProtectedStrings.Get(2567), ProtectedStrings.Get(2552)).Replace(ProtectedStrings.Get(2570), ProtectedStrings.Get(2552)).Replace(ProtectedStrings.Get(2573), ProtectedStrings.Get(2552)).Replace(ProtectedStrings.Get(2576), ProtectedStrings.Get(2552)) + (helpTopic.IndexOf(ProtectedStrings.Get(2579)) == -1 ? ProtectedStrings.Get(2579) : "");
        
            System.Windows.Forms.Help.ShowHelp(null,
                                               HelpFile,
                                               HelpNavigator.Topic,
                                               helpTopic);
        }

        #endregion //Methods

        #region Private Methods
        
        /// <summary>
        /// Handles the CanExecute event of the ShowHelp control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.CanExecuteRoutedEventArgs"/> instance containing the event data.</param>
        private static void ShowHelpCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            FrameworkElement feSource = sender as FrameworkElement;
            // The command stays disabled for elements with no topic, or for a null sender, because
            // GetValue would then be called on null.
            if (HelpProvider.GetHelpTopic(feSource) != null)
                e.CanExecute = true;
        }

        /// <summary>
        /// Handles the Executed event of the ShowHelp control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.ExecutedRoutedEventArgs"/> instance containing the event data.</param>
        private static void ShowHelpExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Reached only after CanExecute found a non-null topic on the sender.
            HelpProvider.ShowHelpTopic(HelpProvider.GetHelpTopic(sender as FrameworkElement));
        }

        #endregion //Private Methods

        #endregion //MVAC
    }
}
