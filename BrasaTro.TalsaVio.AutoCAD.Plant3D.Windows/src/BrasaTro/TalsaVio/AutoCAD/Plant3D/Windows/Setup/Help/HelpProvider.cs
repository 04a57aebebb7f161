/*
 * Opens pages of a help file through Windows Forms help, either by topic name, by setup step, or
 * when the WPF Help command fires on an element. The static constructor registers one Help binding
 * for every FrameworkElement. Its can-execute handler enables the command only where the attached
 * HelpTopic value is non-null, and its execute handler passes that topic to ShowHelpTopic. The
 * static HelpFile path is shared state, and every display call reads it.
 */
using System;
using System.Windows.Input;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Data;

using BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Setup.Help;


namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Setup.Help
{
    public class HelpProvider
    {
        /// <summary>
        /// Backing store for HelpFile, shared by all callers; it is null until a value is assigned.
        /// </summary>
        private static string _HelpFile = null;


        /// <summary>
        /// Attached string property that marks an element with its help topic; the Help command
        /// binding reads it from the element that raised the command.
        /// </summary>
        public static readonly DependencyProperty HelpTopicProperty =
        DependencyProperty.RegisterAttached("HelpTopic", typeof(string), typeof(HelpProvider));

        // Using RegisterClassCommandBinding: Single Binding for All Instances of a Class
        static HelpProvider()
        {
            CommandManager.RegisterClassCommandBinding(
            typeof(FrameworkElement),
            new CommandBinding(ApplicationCommands.Help,
            ShowHelpExecuted, ShowHelpCanExecute));
        }

        public static string HelpFile
        {
            get
            {
                return _HelpFile;
            }
            set
            {
                _HelpFile = value;
            }
        }

        /// <summary>
        /// Any exception from showing the topic, including a null topic failing in ShowHelpTopic,
        /// is reported in a message box together with the current HelpFile path and is not
        /// rethrown.
        /// </summary>
        public static void ReadHelpFile(string sHelpTopic)
        {
            try
            {
                ShowHelpTopic(sHelpTopic);
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                   ex.Message + System.Environment.NewLine +
                  HelpFile, "ReadHelpFile",
                   MessageBoxButton.OK, MessageBoxImage.Asterisk,
                   MessageBoxResult.OK);
            }
        }

        public static void ReadHelpFile(SetupStep CurrentStep)
        {
            String sHelpTopic = "";

            try
            {
                // Start page used for any SetupStep value that has no case in the switch below.
                sHelpTopic = "plant3dnavisworksplugin-setup-start.htm";
                switch (CurrentStep)
                {
                    case SetupStep.Options:
                        sHelpTopic = "plant3dnavisworksplugin-setup-options.htm";
                        break;
                    case SetupStep.SelectProject:
                        sHelpTopic = "plant3dnavisworksplugin-setup-project.htm";
                        break;
                    case SetupStep.NavisworksDataTools:
                        sHelpTopic = "plant3dnavisworksplugin-setup-dataLinks.htm";
                        break;
                    case SetupStep.CreateTable:
                        sHelpTopic = "plant3dnavisworksplugin-setup-dataTables.htm";
                        break;
                    case SetupStep.CreateCustomView:
                        sHelpTopic = "plant3dnavisworksplugin-setup-viewpoints.htm";
                        break;
                    case SetupStep.CreateNavisworksView:
                        sHelpTopic = "plant3dnavisworksplugin-setup-componentsSelectionTree.htm";
                        break;
                    case SetupStep.Finish:
                        sHelpTopic = "plant3dnavisworksplugin-setup-confirm.htm";
                        break;
                    case SetupStep.Results:
                        sHelpTopic = "plant3dnavisworksplugin-setup-results.htm";
                        break;
                }
                // The page name passes through ShowHelpTopic, which leaves it unchanged because it
                // already contains ".htm".
                ShowHelpTopic(sHelpTopic);
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                     ex.Message + System.Environment.NewLine +
                     HelpFile, "ReadHelpFile",
                     MessageBoxButton.OK, MessageBoxImage.Asterisk,
                     MessageBoxResult.OK);
            }
        }

        public static string GetHelpTopic(DependencyObject obj)
        {
            return (string)obj.GetValue(HelpTopicProperty);
        }
        public static void SetHelpTopic(DependencyObject obj, string value)
        {
            obj.SetValue(HelpTopicProperty, value);
        }

        public static void ShowHelpTableOfContents()
        {
            System.Windows.Forms.Help.ShowHelp(null, HelpFile, System.Windows.Forms.HelpNavigator.TableOfContents);
        }

        public static void ShowHelpTopic(string helpTopic)
        {
            // Drops a single trailing period. For example, "Setup." becomes "Setup" and then
            // "Setup.htm".
            if (helpTopic.EndsWith(".", StringComparison.Ordinal))
            { helpTopic = helpTopic.Substring(0, helpTopic.Length-1);}

            // Characters that cannot appear in a topic name are each mapped to "^". ".htm" is
            // appended only when the topic text nowhere contains ".htm"; the check runs on the
            // text before these replacements.
            helpTopic = helpTopic.Replace("#", "^").
                Replace("<","^").
                Replace(">","^").
                Replace(">","^").
                Replace("[","^").
                Replace("]","^").
                Replace("?","^").
                Replace("*","^") + (helpTopic.IndexOf(".htm") ==-1? ".htm":"");

            // Passes no parent control and asks the help system to open the named topic inside
            // HelpFile.
            System.Windows.Forms.Help.ShowHelp(null, HelpFile, System.Windows.Forms.HelpNavigator.Topic, helpTopic);
        }

        private static void ShowHelpCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            FrameworkElement source = sender as FrameworkElement;
            // When no topic is attached, CanExecute is left at its default of false, so the Help
            // command stays disabled on that element.
            if (GetHelpTopic(source) != null)
            {
                e.CanExecute = true;
            }
        }

        private static void ShowHelpExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            FrameworkElement source = sender as FrameworkElement;
            string helpTopic = GetHelpTopic(source);
            // The attached topic is shown directly, and this path has no message box, so an
            // exception from ShowHelpTopic is not caught here.
            ShowHelpTopic(helpTopic);
        }


    }

}
