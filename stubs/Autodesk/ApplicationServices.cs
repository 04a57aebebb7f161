// Stand-in for the AutoCAD Plant 3D host (Autodesk.AutoCAD.ApplicationServices): the application,
// its documents and system variables, held in memory.
using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public delegate void SystemVariableChangedEventHandler(object sender, SystemVariableChangedEventArgs e);
    public delegate void DocumentCollectionEventHandler(object sender, DocumentCollectionEventArgs e);
    public delegate void DocumentDestroyedEventHandler(object sender, DocumentDestroyedEventArgs e);
    public delegate void CommandEventHandler(object sender, CommandEventArgs e);

    public class SystemVariableChangedEventArgs : EventArgs
    {
        public SystemVariableChangedEventArgs(string name) { Name = name; }
        public string Name { get; }
    }

    public class DocumentCollectionEventArgs : EventArgs
    {
        public DocumentCollectionEventArgs(Document document) { Document = document; }
        public Document Document { get; }
    }

    public class DocumentDestroyedEventArgs : EventArgs
    {
        public DocumentDestroyedEventArgs(string fileName) { FileName = fileName; }
        public string FileName { get; }
    }

    public class CommandEventArgs : EventArgs
    {
        public CommandEventArgs(string globalCommandName) { GlobalCommandName = globalCommandName; }
        public string GlobalCommandName { get; }
    }

    /// <summary>The host application: documents, system variables, menus and application events.</summary>
    public static class Application
    {
        static readonly Dictionary<string, object> _variables = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
        {
            { "MENUNAME", Path.Combine(Path.GetTempPath(), "AutoCAD Plant 3D", "Support", "acad") },
            { "MENUECHO", 1 }, { "BACKGROUNDPLOT", 2 }, { "TILEMODE", 1 }, { "CMDDIA", (short)1 },
            { "WSCURRENT", "3D Piping" },
        };
        static readonly List<string> _partialMenus = new List<string>();

        public static DocumentCollection DocumentManager { get; } = new DocumentCollection();
        public static event SystemVariableChangedEventHandler SystemVariableChanged;
        public static event EventHandler Idle;
        public static event EventHandler BeginQuit;

        public static object GetSystemVariable(string name)
        {
            object value;
            if (!_variables.TryGetValue(name, out value)) throw new ArgumentException("No system variable " + name);
            return value;
        }

        public static void SetSystemVariable(string name, object value)
        {
            _variables[name] = value;
            SystemVariableChanged?.Invoke(null, new SystemVariableChangedEventArgs(name.ToUpperInvariant()));
        }

        /// <summary>Loads a partial menu file; false if it is missing or unreadable.</summary>
        public static bool LoadPartialMenu(string fileName)
        {
            try { new Customization.CustomizationSection(fileName); } catch { return false; }
            if (!_partialMenus.Contains(fileName)) _partialMenus.Add(fileName);
            return true;
        }

        /// <summary>Unloads a partial menu given by its path or its file name.</summary>
        public static bool UnloadPartialMenu(string fileName)
        {
            return _partialMenus.RemoveAll(f => f == fileName || f.EndsWith(fileName, StringComparison.OrdinalIgnoreCase)) > 0;
        }

        /// <summary>The partial menus loaded now.</summary>
        public static IList<string> LoadedPartialMenus { get { return _partialMenus.AsReadOnly(); } }

        public static void ReloadAllMenus() { }

        public static void SetCurrentWorkspace(string name) { SetSystemVariable("WSCURRENT", name); }

        public static bool? ShowModalWindow(System.Windows.Window window) { return window.ShowDialog(); }

        /// <summary>Raised by the host when it waits for input.</summary>
        public static void RaiseIdle() { Idle?.Invoke(null, EventArgs.Empty); }

        /// <summary>Raised by the host when it is about to quit.</summary>
        public static void RaiseBeginQuit() { BeginQuit?.Invoke(null, EventArgs.Empty); }
    }

    public class DocumentCollection
    {
        Document _active;

        /// <summary>The active drawing; setting it switches to an open drawing, as the host's window switch does.</summary>
        public Document MdiActiveDocument
        {
            get { return _active; }
            set
            {
                if (_active != null) DocumentToBeDeactivated?.Invoke(this, new DocumentCollectionEventArgs(_active));
                _active = value;
                DocumentActivated?.Invoke(this, new DocumentCollectionEventArgs(value));
            }
        }
        public event DocumentCollectionEventHandler DocumentActivated;
        public event DocumentCollectionEventHandler DocumentToBeDeactivated;
        /// <summary>Never raised: the stand-in closes no documents.</summary>
        public event DocumentDestroyedEventHandler DocumentDestroyed { add { } remove { } }

        /// <summary>
        /// Opens a drawing as the active document. A drawing of the current Plant project gets the
        /// project's objects for it; any other drawing opens empty.
        /// </summary>
        public Document Open(string fileName)
        {
            Document document = new Document(fileName);
            MdiActiveDocument = document;
            return document;
        }
    }

    public class Document
    {
        internal Document(string fileName)
        {
            Name = fileName;
            Database = new Database(fileName);
            Editor = new Editor(this);
        }

        public string Name { get; }
        public Database Database { get; }
        public Editor Editor { get; }
        /// <summary>The command running now, or an empty string.</summary>
        public string CommandInProgress { get; private set; } = "";
        /// <summary>Strings sent to the command line, waiting for the host to run them.</summary>
        public Queue<string> SentStrings { get; } = new Queue<string>();
        public event CommandEventHandler CommandWillStart;
        public event CommandEventHandler CommandEnded;

        public DocumentLock LockDocument() { return new DocumentLock(); }

        public void SendStringToExecute(string command, bool activate, bool wrapUpInactiveDoc, bool echoCommand)
        {
            SentStrings.Enqueue(command);
        }

        /// <summary>Runs a command in this document: raises CommandWillStart, runs it, raises CommandEnded.</summary>
        public void RunCommand(string globalName, Action command)
        {
            CommandWillStart?.Invoke(this, new CommandEventArgs(globalName));
            CommandInProgress = globalName;
            try { command(); }
            finally
            {
                CommandInProgress = "";
                CommandEnded?.Invoke(this, new CommandEventArgs(globalName));
            }
        }
    }

    public sealed class DocumentLock : IDisposable
    {
        public void Dispose() { }
    }
}

namespace Autodesk.AutoCAD.ApplicationServices.Core
{
    /// <summary>The same application as ApplicationServices.Application, under its core name.</summary>
    public static class Application
    {
        public static DocumentCollection DocumentManager { get { return ApplicationServices.Application.DocumentManager; } }
        public static Version Version { get; } = new Version(20, 0);
        public static object GetSystemVariable(string name) { return ApplicationServices.Application.GetSystemVariable(name); }
        public static bool? ShowModalWindow(System.Windows.Window window) { return ApplicationServices.Application.ShowModalWindow(window); }
    }
}
