/*
 * Holds the setup wizard's page texts as literals in code, not resources, so they do not change
 * with the UI culture. Each property returns the same fixed text on every read.
 */
namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.UserInformation
{
    /// <summary>
    /// The setup wizard's page messages.
    /// </summary>
    public static class InformationStrings
    {
        public static string WelcomeMessage { get { return "This wizard registers a Plant 3D project for the add-in, creates its registry table and the views the model review tool reads."; } }

        public static string OptionsMessage { get { return "Choose the configuration file the project is added to, whether the project is enabled, and which views are created."; } }

        public static string SetupDatabaseMessage { get { return "Select the project file and the piping database, or build the connection to the project database."; } }

        public static string SelectQueriesMessage { get { return "Select the queries to use with this project."; } }

        public static string CreateRegistryTableMessage { get { return "The registry table holds the add-in's settings inside the project database."; } }

        /// <summary>
        /// The appended Environment.NewLine puts whatever the page shows after this text on its own
        /// line.
        /// </summary>
        public static string IntermediateQueryMessage { get { return "This script creates the intermediate table and view. Check \"Edit script\" to change it; the script is checked before it runs." + System.Environment.NewLine; } }

        /// <summary>
        /// Ends with a line break like the intermediate script message, so both script pages lay
        /// out alike.
        /// </summary>
        public static string NavisworksQueryMessage { get { return "This script creates the view the model review tool reads. Check \"Edit script\" to change it; the script is checked before it runs." + System.Environment.NewLine; } }

        public static string DataToolsMessage { get { return "The data tools file links the model review tool to the project database. Choose the version and where the file is written."; } }

        /// <summary>
        /// Shown instead of the setup steps when the registry table is found to exist.
        /// </summary>
        public static string ProjectConfigured { get { return "The project is already configured: its registry table exists."; } }
    }
}
