/*
 * Checks UpdateNotify.CheckForUpdate against a temporary file standing in for the update source.
 * Check writes a published version and an installer path into that file, points UpdateSettings at
 * it and counts OnUpdateAvailable raises. A higher version raises the event once and records the
 * version and installer path, and an equal version raises nothing. An unreachable source throws
 * only when the first argument is true.
 */
using System;
using System.IO;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Events;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.UpdateManagement;
using Xunit;

namespace BrasaTro.Tests.UpdateManagement
{
    public class UpdateNotifyTests : IDisposable
    {
        private readonly string _file = Path.GetTempFileName();
        /// <summary>
        /// The installed version is read from the assembly that holds UpdateNotify, the same one
        /// each check passes in.
        /// </summary>
        private static readonly Version Installed = typeof(UpdateNotify).Assembly.GetName().Version;

        public void Dispose() => File.Delete(_file);

        private int Check(Version published, string source)
        {
            // The source file holds the published version on the first line and the installer path
            // on the second.
            File.WriteAllText(_file, published + Environment.NewLine + "/opt/updates/setup.exe" + Environment.NewLine);
            UpdateSettings.Default.UpdateSource = source;
            var raised = 0;
            AutoUpdateEventHandler handler = (s, e) => raised++;
            UpdateNotify.OnUpdateAvailable += handler;
            // The handler comes off the static event in finally, so a failing check does not leave
            // it counting raises in later tests.
            try { UpdateNotify.CheckForUpdate(false, typeof(UpdateNotify).Assembly); }
            finally { UpdateNotify.OnUpdateAvailable -= handler; }
            return raised;
        }

        [Fact]
        public void HigherPublishedVersionIsAnUpdate()
        {
            var published = new Version(Installed.Major, Installed.Minor, Installed.Build, Installed.Revision + 1);

            // The source is given as a file URI here and as a plain path in the other tests.
            Assert.Equal(1, Check(published, new Uri(_file).AbsoluteUri));
            Assert.True(UpdateNotify.UpdateAvailable);
            Assert.Equal(published, UpdateNotify.CurrentVersion);
            Assert.Equal("/opt/updates/setup.exe", AppUpdateWindow.Filename);
        }

        [Fact]
        public void SamePublishedVersionIsNoUpdate()
        {
            Assert.Equal(0, Check(Installed, _file));
            Assert.False(UpdateNotify.UpdateAvailable);
            Assert.Equal(Installed, UpdateNotify.CurrentVersion);
        }

        [Fact]
        public void UnreachableSourceLeavesNoUpdateAndThrowsOnlyWhenAsked()
        {
            // A first check with a high version sets the static state; deleting the file then
            // leaves the next checks with no source to read.
            Check(new Version(99, 0), _file);
            File.Delete(_file);

            // With false the failure is swallowed and the update state is cleared, including the
            // installer path.
            UpdateNotify.CheckForUpdate(false, typeof(UpdateNotify).Assembly);
            Assert.False(UpdateNotify.UpdateAvailable);
            Assert.Null(AppUpdateWindow.Filename);
            Assert.ThrowsAny<Exception>(() => UpdateNotify.CheckForUpdate(true, typeof(UpdateNotify).Assembly));
        }
    }
}
