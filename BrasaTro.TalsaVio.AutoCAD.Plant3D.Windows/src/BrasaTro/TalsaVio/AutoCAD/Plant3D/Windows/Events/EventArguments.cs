using System;
using BrasaTro.TalsaVio.Controls.Events;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Events
{
    /// <summary>
    /// The drareNor panel's check-box states, as ConfirmExplode passes them on.
    /// </summary>
    public class ConfirmExplodeEventArgs : drareNorEventArgs
    {
        public ConfirmExplodeEventArgs() { }

        public ConfirmExplodeEventArgs(drareNorEventArgs e)
        {
            RoutedEvent = e.RoutedEvent;
            if (e.RoutedEvent != null) Source = e.Source;
            Handled = e.Handled;
            Confirm = e.Confirm;
            DoNotShowAgain = e.DoNotShowAgain;
        }
    }

    /// <summary>
    /// Raised when ManageProjects has closed, so listeners reload the configuration.
    /// </summary>
    public class ProjectConfigurationEventArgs : EventArgs { }

    /// <summary>
    /// Raised when an update is available.
    /// </summary>
    public class AutoUpdateEventArgs : EventArgs { }
}
