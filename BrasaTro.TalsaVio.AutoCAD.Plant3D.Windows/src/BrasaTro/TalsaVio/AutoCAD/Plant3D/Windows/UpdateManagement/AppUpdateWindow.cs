namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.UpdateManagement
{
    /// <summary>The updater that is started when an update is available.</summary>
    public static class AppUpdateWindow
    {
        /// <summary>The updater's file (or address) as published by the update source at the last check.</summary>
        public static string Filename { get; internal set; }
    }
}
