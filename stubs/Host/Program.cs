// Stand-in for the AutoCAD Plant 3D program: does what the host does with an add-in and no more.
// Usage: Host <add-in assembly> <Plant project file> <drawing of the project>
// It loads the add-in, creates its IExtensionApplication and calls Initialize, opens the drawing as
// the active document, then runs one command a line from standard input: a [CommandMethod] name,
// "(NAME)" for a [LispFunction], or one of the host's own QSAVE, SETVAR <name> <value> and
// RIBBON <button id> (a click). Strings the add-in sends to the command line run next. What the
// add-in writes to the command line goes to standard output, its console output to standard
// error. At the end of input it calls Terminate.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.ProcessPower.PlantInstance;
using Autodesk.Windows;

namespace Host
{
    static class Program
    {
        static readonly Dictionary<string, MethodInfo> Commands = new Dictionary<string, MethodInfo>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, MethodInfo> LispFunctions = new Dictionary<string, MethodInfo>(StringComparer.OrdinalIgnoreCase);

        static int Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.Error.WriteLine("Usage: Host <add-in assembly> <Plant project file> <drawing of the project>");
                return 2;
            }
            // The add-in expects the Windows environment's TEMP folder.
            if (Environment.GetEnvironmentVariable("TEMP") == null) Environment.SetEnvironmentVariable("TEMP", Path.GetTempPath().TrimEnd('/'));
            TextWriter commandLine = Console.Out;
            Editor.CommandLine = commandLine;
            Console.SetOut(Console.Error);

            PlantApplication.OpenProject(args[1]);
            Application.DocumentManager.Open("Drawing1.dwg");

            // The add-in's own dependencies are found in its folder.
            string addinFolder = Path.GetDirectoryName(Path.GetFullPath(args[0]));
            AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
            {
                string file = Path.Combine(addinFolder, new AssemblyName(e.Name).Name + ".dll");
                return File.Exists(file) ? Assembly.LoadFrom(file) : null;
            };
            Assembly addin = Assembly.LoadFrom(args[0]);
            IExtensionApplication application = LoadAddin(addin);
            commandLine.WriteLine("Loaded " + addin.GetName().Name + ": " + Commands.Count + " commands, " + LispFunctions.Count + " Lisp functions");
            Run("Initialize", application.Initialize);

            Run("OPEN", () => Application.DocumentManager.Open(Path.GetFullPath(args[2])));
            commandLine.WriteLine();

            string line;
            while (true)
            {
                Application.RaiseIdle();
                commandLine.Write("Command: ");
                if ((line = Console.In.ReadLine()) == null) break;
                commandLine.WriteLine(line);
                Execute(line.Trim());
                Document document = Application.DocumentManager.MdiActiveDocument;
                while (document.SentStrings.Count > 0)
                {
                    string sent = document.SentStrings.Dequeue().Trim();
                    commandLine.WriteLine("Command: " + sent);
                    Execute(sent);
                }
                commandLine.WriteLine();
            }
            commandLine.WriteLine();
            Application.RaiseBeginQuit();
            Run("Terminate", application.Terminate);
            return 0;
        }

        /// <summary>Finds the add-in's commands and Lisp functions and creates its extension application.</summary>
        static IExtensionApplication LoadAddin(Assembly addin)
        {
            Type[] commandClasses = addin.GetCustomAttributes<CommandClassAttribute>().Select(a => a.Type).ToArray();
            foreach (Type type in commandClasses.Length > 0 ? commandClasses : addin.GetExportedTypes())
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static))
                {
                    CommandMethodAttribute command = method.GetCustomAttribute<CommandMethodAttribute>();
                    if (command != null) Commands[command.GlobalName] = method;
                    LispFunctionAttribute lisp = method.GetCustomAttribute<LispFunctionAttribute>();
                    if (lisp != null) LispFunctions[lisp.GlobalName] = method;
                }
            ExtensionApplicationAttribute entry = addin.GetCustomAttribute<ExtensionApplicationAttribute>();
            Type applicationType = entry != null ? entry.Type
                : addin.GetTypes().First(t => typeof(IExtensionApplication).IsAssignableFrom(t) && !t.IsAbstract);
            return (IExtensionApplication)Activator.CreateInstance(applicationType, true);
        }

        static void Execute(string line)
        {
            if (line.Length == 0) return;
            Document document = Application.DocumentManager.MdiActiveDocument;
            string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            MethodInfo method;
            if (line.StartsWith("(") && LispFunctions.TryGetValue(line.Trim('(', ')', ' '), out method))
                Run(line, () => Editor.CommandLine.WriteLine(Format(Invoke(method, new object[] { null }))));
            else if (words[0].Equals("QSAVE", StringComparison.OrdinalIgnoreCase))
                Run(line, () => document.RunCommand("QSAVE", () => document.Database.SaveAs(document.Name)));
            else if (words[0].Equals("SETVAR", StringComparison.OrdinalIgnoreCase) && words.Length == 3)
            {
                int number;
                Run(line, () => Application.SetSystemVariable(words[1], int.TryParse(words[2], out number) ? (object)number : words[2]));
            }
            else if (words[0].Equals("RIBBON", StringComparison.OrdinalIgnoreCase) && words.Length == 2)
                Run(line, () => Click(words[1]));
            else if (Commands.TryGetValue(words[0], out method))
                Run(line, () => document.RunCommand(words[0].ToUpperInvariant(), () => Invoke(method, new object[0])));
            else
                Editor.CommandLine.WriteLine("Unknown command \"" + words[0] + "\".");
        }

        /// <summary>Clicks a ribbon button: its command handler runs if it can execute.</summary>
        static void Click(string id)
        {
            RibbonButton button = ComponentManager.Ribbon.Tabs.Select(t => t.FindItem(id)).FirstOrDefault(i => i != null) as RibbonButton;
            if (button == null || button.CommandHandler == null)
                Editor.CommandLine.WriteLine("No ribbon button " + id + ".");
            else if (!button.CommandHandler.CanExecute(button))
                Editor.CommandLine.WriteLine("Ribbon button " + id + " is disabled.");
            else
                button.CommandHandler.Execute(button);
        }

        /// <summary>Runs a command method on a new instance of its class, as the host does.</summary>
        static object Invoke(MethodInfo method, object[] arguments)
        {
            object target = method.IsStatic ? null : Activator.CreateInstance(method.DeclaringType);
            return method.Invoke(target, arguments);
        }

        static string Format(object result)
        {
            return result == null ? "nil" : result is string ? "\"" + result + "\"" : result.ToString();
        }

        /// <summary>Prints an error (a WPF window, say, that cannot open here) and goes on.</summary>
        static void Run(string what, Action action)
        {
            try
            {
                action();
            }
            catch (System.Exception ex)
            {
                while ((ex is TargetInvocationException || ex is TypeInitializationException) && ex.InnerException != null)
                    ex = ex.InnerException;
                Editor.CommandLine.WriteLine("\n" + what + " failed: " + ex.GetType().Name + ": " + ex.Message);
            }
        }
    }
}
