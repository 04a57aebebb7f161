/*
 * Defines the add-in's exception types, each a thin subclass of Exception that mostly uses base
 * constructors. LispException takes a message, and its two subclasses fix that message to report
 * argument counts. UnauthorizedProjectAccessException carries a fixed permission message, an inner
 * exception and an optional project name that SupportInfo formats.
 */
using System;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.Exceptions
{
    internal class AutoCADObjectDoesNotExist : Exception
    {
        public AutoCADObjectDoesNotExist() : base()
        {
        }
    }

    internal class SqlStatementFailed : Exception
    {
        /// <summary>
        /// Holds whatever the thrower assigns. Nothing in this class fills it.
        /// </summary>
        internal string Results { get; set; }

        private string _sMessage = "";
        public SqlStatementFailed() : base()
        {
        }
    }

    internal class ProjectFileIsNotCorrectVersion : Exception
    {
        public ProjectFileIsNotCorrectVersion() : base()
        {
        }
    }

    internal class ProjectConfigurationNotAuthorized : Exception
    {
        public ProjectConfigurationNotAuthorized() : base()
        {
        }
    }

    internal class LispException : Exception
    {
        internal LispException(string msg) : base(msg)
        {
        }
    }

    /// <summary>
    /// A handler that catches LispException also catches this type and TooManyArgsException.
    /// </summary>
    internal class TooFewArgsException : LispException
    {
        internal TooFewArgsException() : base("Too Few Arguments")
        {
        }
    }

    internal class TooManyArgsException : LispException
    {
        internal TooManyArgsException() : base("Too Many Arguments")
        {
        }
    }

    internal class UnauthorizedProjectAccessException : Exception
    {
        internal UnauthorizedProjectAccessException() : base("You do not have permission to open the indicated project. If you are able to provide a password, you may request that a Database Administrator add your name to the project.", new Exception("Project \"\" successfully configured."))
        {
        }

        /// <summary>
        /// Both constructors pass the same message and the same inner exception. Only this
        /// constructor records ProjectName, so SupportInfo names a project only when this overload
        /// is used.
        /// </summary>
        internal UnauthorizedProjectAccessException(string _ProjectName) : base("You do not have permission to open the indicated project. If you are able to provide a password, you may request that a Database Administrator add your name to the project.", new Exception("Project \"\" successfully configured."))
        {
            ProjectName = _ProjectName;
        }

        internal string ProjectName { get; set; }

        /// <summary>
        /// Builds its text from ProjectName. For example, "Plant1" gives: Project "Plant1"
        /// successfully configured.
        /// </summary>
        internal string SupportInfo
        {
            get
            {
                return "Project \"" + ProjectName + "\" successfully configured.";
            }
        }
    }
}
