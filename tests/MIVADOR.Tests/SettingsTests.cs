/*
 * Checks two settings paths. An elevated start with /Sv writes three flags, and a fresh Settings
 * reads them back through Load. A Save followed by a Load on another instance round-trips changed
 * values. LiveUpdate finds the updater executable in the current directory and passes the program
 * identity to it.
 */
using System;
using System.IO;
using MIVADOR.ViewModel;
using Xunit;

namespace MIVADOR.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void ElevatedStartStoresTheFlagsThatLoadReadsBack()
        {
            // The three values after /Sv map, in order, to Logging, TrayNotifications and
            // MinimizeToTray, as the assertions below show.
            Program.Main(new[] { "/Sv", "True", "False", "True" });

            Settings loaded = new Settings();
            loaded.Load();
            Assert.True(loaded.Logging);
            Assert.False(loaded.TrayNotifications);
            Assert.True(loaded.MinimizeToTray);

            // Logging off removes its value; the other two flags are stored as they are.
            Settings changed = new Settings { Logging = false, TrayNotifications = true, MinimizeToTray = false };
            changed.Save();
            // The same instance is reloaded, so its values come from storage and not from its
            // earlier state.
            loaded.Load();
            Assert.False(loaded.Logging);
            Assert.True(loaded.TrayNotifications);
            Assert.False(loaded.MinimizeToTray);
        }

        [Fact]
        public void LiveUpdateStartsTheUpdaterWithTheIdentity()
        {
            string folder = TestFolders.Create();
            string previous = Environment.CurrentDirectory;
            // IsAvailable looks in the current directory, so an empty folder makes it report false
            // until the executable is copied in.
            Environment.CurrentDirectory = folder;
            try
            {
                Assert.False(ViewModel.LiveUpdate.IsAvailable());

                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OOLiveUpdate.exe"), Path.Combine(folder, "OOLiveUpdate.exe"));
                Assert.True(ViewModel.LiveUpdate.IsAvailable());
                // The updater knows of no update.
                Assert.False(ViewModel.LiveUpdate.IsUpdateAvailableSilentWithoutUAC());
                // The copied updater records the arguments it was started with in a log next to
                // itself.
                string call = File.ReadAllText(Path.Combine(folder, "OOLiveUpdate.log"));
                Assert.Contains("UpdateCheckSilent QuickCheck ProgramName MIVADOR", call);
                Assert.Contains("ProgramVersion 6.1.135 InstalledLocation " + folder, call);
            }
            finally
            {
                // Restoring the directory in finally keeps other tests from running in the
                // temporary folder.
                Environment.CurrentDirectory = previous;
            }
        }
    }
}
