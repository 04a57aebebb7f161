using System;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Exceptions
{
    /// <summary>
    /// Marker exceptions shared by the database, the windows and the add-in. Callers tell them apart by type.
    /// </summary>
    public class SqlStatementFailed : Exception
    {
        /// <summary>
        /// Holds output text for the caller. The base message stays the default one.
        /// </summary>
        public string Results { get; set; }

        public SqlStatementFailed() : base()
        {
        }
    }

    public class ProjectFileIsNotCorrectVersion : Exception
    {
        public ProjectFileIsNotCorrectVersion() : base()
        {
        }
    }

    public class ConfigurationCancelled : Exception
    {
        public ConfigurationCancelled() : base()
        {
        }
    }
}
