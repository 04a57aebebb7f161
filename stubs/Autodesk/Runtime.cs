// Stand-in for the AutoCAD Plant 3D host (Autodesk.AutoCAD.Runtime): only what the add-in calls.
using System;

namespace Autodesk.AutoCAD.Runtime
{
    public interface IExtensionApplication
    {
        void Initialize();
        void Terminate();
    }

    [Flags]
    public enum CommandFlags { Modal = 0, Transparent = 1, UsePickSet = 2 }

    /// <summary>Marks a method the host runs as a command.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class CommandMethodAttribute : Attribute
    {
        public CommandMethodAttribute(string globalName) { GlobalName = globalName; }
        public CommandMethodAttribute(string groupName, string globalName, string localizedNameId, CommandFlags flags)
            : this(globalName) { }
        public CommandMethodAttribute(string groupName, string globalName, string localizedNameId, CommandFlags flags,
            Type contextMenuExtensionType, string helpFileName, string helpTopic)
            : this(globalName) { }
        public string GlobalName { get; }
    }

    /// <summary>Marks a method the host runs as an AutoLISP function.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class LispFunctionAttribute : Attribute
    {
        public LispFunctionAttribute(string globalName) { GlobalName = globalName; }
        public string GlobalName { get; }
    }

    /// <summary>Names the class the host creates and initializes when it loads the assembly.</summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public class ExtensionApplicationAttribute : Attribute
    {
        public ExtensionApplicationAttribute(Type type) { Type = type; }
        public Type Type { get; }
    }

    /// <summary>Names a class whose command methods the host looks up.</summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class CommandClassAttribute : Attribute
    {
        public CommandClassAttribute(Type type) { Type = type; }
        public Type Type { get; }
    }

    public class Exception : System.Exception
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
    }
}

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>The AutoLISP argument list handed to a Lisp function.</summary>
    public class ResultBuffer
    {
    }
}
