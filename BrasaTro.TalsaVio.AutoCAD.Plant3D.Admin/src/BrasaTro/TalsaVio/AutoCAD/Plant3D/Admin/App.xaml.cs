/*
 * Starts the admin application: loads licensing, checks for an update and launches the updater if
 * one exists, then builds the project-management window, puts the license state into its title and
 * message, shows it modally and shuts down once it closes. OnStartup runs the whole lifetime.
 * License state from InitializeLicense is read after Load and disposed only when the dialog
 * returns without an exception. Most errors after the update check are swallowed or written to the
 * console.
 */
namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Admin;

using Brasatro.Talsavio.Licensing.AutoCAD.Plant3D.vellaLin;

using BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Events;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Setup;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Setup.Help;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.UpdateManagement;

using System;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Windows;

/// <summary>Interaction logic for App.xaml</summary>
public partial class App
{
    private App()
    {
    }

    private void App_Startup(object sender, StartupEventArgs e)
    {
    }

    protected override void OnStartup(StartupEventArgs e)
    {
        var args = e.Args;
        // A failed license load is only logged, so startup goes on and the later license checks
        // decide what the window shows.
        try {
            InitializeLicense.Load();
        } catch(Exception ex) {
            Console.WriteLine(ex.Message);
        }
        UpdateNotify.CheckForUpdate(false, InitializeLicense.HostAssembly);

        // The updater runs as a separate process; this method does not wait for it and still opens
        // the window.
        if(UpdateNotify.UpdateAvailable) {
            Process.Start(AppUpdateWindow.Filename);
        }
        try {
            // Explicit mode keeps the application alive as windows open and close; the Shutdown
            // calls below are what end it.
            System.Windows.Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;

            ManageProjects manage;
            // The first argument is treated as a file path, and its directory and the path itself
            // go to the window, e.g. "C:\p\f" gives "C:\p". Any failure building the window from
            // it ends the application at once.
            if(args.Length > 0) {
                try {
                    var dfi = new FileInfo(args[0]);
                    manage = new ManageProjects(dfi.DirectoryName!, args[0]);
                } catch(Exception) {
                    System.Windows.Application.Current.Shutdown();
                    return;
                }
            } else manage = new ManageProjects();
            HelpProvider.HelpFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources\\Help\\manageprojects.chm");

            manage.SQLEditorHelpFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "resources\\help\\sqleditor.chm");
            MainWindow = manage;

            try {
                try {
                    // An invalid license or an expired evaluation disables the window with the
                    // same message. A running evaluation, a floating license or any other valid
                    // license enables it.
                    if(!InitializeLicense.IsLicenseValid) {
                        manage.Title += " - " + InitializeLicense.Status.ToDisplayString();
                        manage.LicenseMessage = InitializeLicense.Status.ToDisplayString() + Environment.NewLine + "No certificate found in registry.";
                        manage.IsLicenseValid = false;
                    } else {
                        if(InitializeLicense.IsEvaluationLicense) {
                            if(InitializeLicense.EvaluationExpired) {
                                manage.Title += " - " + InitializeLicense.Status.ToDisplayString();
                                manage.LicenseMessage = InitializeLicense.Status.ToDisplayString() + Environment.NewLine + "No certificate found in registry.";
                                manage.IsLicenseValid = false;
                            } else {
                                // The title takes the window's current LicenseMessage, so this
                                // must come before the next line replaces it.
                                manage.Title = manage.Title + " - " + manage.LicenseMessage;
                                manage.LicenseMessage = InitializeLicense.Status.ToDisplayString() + Environment.NewLine + InitializeLicense.EvaluationLicenseMessage;
                                manage.IsLicenseValid = true;
                            }
                        } else if(InitializeLicense.IsFloatingLicense) {
                            manage.LicenseMessage = InitializeLicense.Status.ToDisplayString() + Environment.NewLine + InitializeLicense.FloatingLicenseMessage;
                            manage.IsLicenseValid = true;
                        } else manage.IsLicenseValid = true;
                    }
                    manage.ShowInTaskbar = true;
                    manage.WindowStyle = WindowStyle.SingleBorderWindow;
                    manage.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    manage.Topmost = false;
                    manage.ResizeMode = ResizeMode.CanMinimize;
                    // ShowDialog blocks until the window closes, so the cleanup below runs only
                    // afterwards.
                    manage.ShowDialog();

                    manage.Close();
                    manage = null;
                    InitializeLicense.Dispose();
                } catch(SQLiteException) {
                    // On a SQLite error the window is closed, but the license is not disposed on
                    // this path.
                    manage.Close();
                } catch(Exception) {
                }
            } catch(SQLiteException) {
            } catch(Exception) {
            }
        } catch(Exception ex) {
            Console.Write(ex.Message);
        }
        System.Windows.Application.Current.Shutdown();
    }

    private void _ManageProjects_OnWindowClosed(object sender, ProjectConfigurationEventArgs e)
    {

    }
}
