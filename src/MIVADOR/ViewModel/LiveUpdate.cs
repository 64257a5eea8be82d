/*
 * Launches the external updater OOLiveUpdate.exe from the current working directory, passing it an
 * identity string built from registry values and the compiled-in version. Every launch first
 * checks that the executable exists. UpdateCheckAsync runs on a pool thread: it starts a silent
 * quick check and waits for its exit code. If that code reports an update or upgrade, it starts
 * the interactive check; otherwise it arms a one-shot ten-minute timer that starts the updater in
 * ad-viewer mode. Failures are logged and shown in a ThreadExceptionDialog.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Win32;
using System.Timers;
using System.Diagnostics;
using System.Windows.Forms;
using MIVADOR.Resources;
using WPFFramework;

namespace MIVADOR.ViewModel
{
    internal static class LiveUpdate
    {
        /// <summary>
        /// Values are powers of two and are tested as bit flags in the updater's exit code; SUCCESS
        /// has no bit set.
        /// </summary>
        private enum EUpdateResult : int
        {
            SUCCESS = 0,
            FAILURE = 1,
            UPDATE_AVAILABLE = 2,
            UPGRADE_AVAILABLE = 4,
            UPDATE = 8,
            UPGRADE_START = 16,
            INSTALLATION = 32
        }

        /// <summary>
        /// The result starts with a space so callers can append it straight after their own
        /// arguments. The installed location is the process's current directory. A language value
        /// of exactly "de" gives LCID 1031; any other value, including a missing one, gives 1033.
        /// </summary>
        private static string Identify()
        {
            string baseKey = "HKEY_LOCAL_MACHINE\\" + Constants.IDS_BASE_REGKEY;
            string editionName = Globals.ReadFromRegistry(baseKey + "\\" + Constants.IDS_PRODUCT_GUID, Constants.IDS_EDITION_REGKEY);
            // The version is the one compiled into the program, not read from the registry.
            string version = Version.VER_MIVADOR_MAJOR_STR + "." + Version.VER_MIVADOR_MINOR_STR + "." + Version.VER_MIVADOR_BUILD_STR;
            string language = Globals.ReadFromRegistry(@"HKEY_LOCAL_MACHINE\SOFTWARE\O&O\O&O AutoBackup\6.0", "Language");
            string affiliate = Globals.ReadFromRegistry(baseKey, "AffiliateID");
            string strIdentify = string.Format(" ProgramName \"{0}\" ProgramVersion \"{1}\" InstalledLocation \"{2}\" Language \"{3}\" AffiliateId \"{4}\"",
                                             Constants.IDS_PRODUCT_NAME + " " + editionName,
                                             version,
                                             Environment.CurrentDirectory,
                                             ("de" == language) ? 1031 : 1033, //LCIDs for German and English
                                             affiliate);
            Logger.Info("LiveUpdate Identity" + strIdentify);
            return strIdentify;
        }
        public static void DoUpdate()
        {
            Logger.Info("DoUpdate");
            try
            {

                // The identity is read and logged before the availability check, so this happens
                // even when the updater is absent.
                string identify = Identify();
                if (!IsAvailable())
                {
                    return;
                }
                string command = Environment.CurrentDirectory + @"\OOLiveUpdate.exe";
                // Fire and forget: the updater runs on its own and its exit code is ignored here.
                Process.Start(command, identify);

            }
            catch (Exception e)
            {
                Logger.Error(e);
                var td = new ThreadExceptionDialog(e);
                td.Show();
            }
        }

        public static bool IsUpdateAvailableSilentWithoutUAC()
        {
            try
            {
                // quickcheck
                string arguments = "UpdateCheckSilent QuickCheck" + Identify();
                if (!IsAvailable())
                {
                    return false;
                }

                // start live update
                string executableName = Environment.CurrentDirectory + @"\OOLiveUpdate.exe";
                Process process = Process.Start(executableName, arguments);
                // This blocks the calling thread until the updater exits, which is why
                // UpdateCheckAsync calls it inside Task.Run.
                process.WaitForExit();
                int eurSuccessCode = process.ExitCode;
                process.Dispose();

                // The FAILURE bit wins over everything else. For example, 3
                // (FAILURE|UPDATE_AVAILABLE) gives false, 2, 4 or 6 give true, and 8 alone gives
                // false.
                if ((eurSuccessCode & (int)EUpdateResult.FAILURE) != 0)
                    return false;

                return (eurSuccessCode & (int)EUpdateResult.UPDATE_AVAILABLE) != 0 || (eurSuccessCode & (int)EUpdateResult.UPGRADE_AVAILABLE) != 0;
            }
            catch (Exception e)
            {
                Logger.Error(e);
                // Modal: on a pool thread only a dialog's own message loop shows it.
                var td = new ThreadExceptionDialog(e);
                td.ShowDialog();
                return false;
            }
        }

        public static bool IsAvailable()
        {
            string command = Environment.CurrentDirectory + @"\OOLiveUpdate.exe";
            return File.Exists(command);
        }

        public static void CheckForUpdates(int uiIntervallInHours, bool bUpdateCheckSilent)
        {
            try
            {
                // The conditional binds before the concatenation, so the identity is appended only
                // in the non-silent branch. For example, (0, false) gives "UpdateIntervalInHours 0
                // ProgramName ...", while silent mode passes just "UpdateCheckSilent".
                string strArguments = bUpdateCheckSilent ? "UpdateCheckSilent" : "UpdateIntervalInHours " + uiIntervallInHours + Identify();
                if (!IsAvailable())
                {
                    return;
                }

                string strCommand = Environment.CurrentDirectory + @"\OOLiveUpdate.exe";
                Process.Start(strCommand, strArguments);
            }
            catch (Exception e)
            {
                Logger.Error(e);
                var td = new ThreadExceptionDialog(e);
                td.ShowDialog();
            }
        }

        internal static async Task UpdateCheckAsync()
        {
            await Task.Run(() => 
            {
                if (IsAvailable() && IsUpdateAvailableSilentWithoutUAC())
                {
                    LiveUpdate.CheckForUpdates(0, false); // read intervall
                }
                else
                {
                    const uint milliseconds = 10 * 60 * 1000; // remind me in 10 minutes
                    // AutoReset is false, so the timer fires once; ShowAdViewer then runs on a
                    // pool thread.
                    var timer = new System.Timers.Timer();
                    timer.Interval = milliseconds;
                    timer.Elapsed += new ElapsedEventHandler(ShowAdViewer);
                    timer.AutoReset = false;
                    timer.Enabled = true;
                }
            });
        }

        private static void ShowAdViewer(Object source, ElapsedEventArgs e)
        {
            try
            {
                // The identity comes first here, so the argument line begins with its leading
                // space.
                string strArguments = Identify() + @" OnlyAdViewer CheckIntervalInHours 24";
                if (!IsAvailable())
                {
                    return;
                }

                string strCommand = Environment.CurrentDirectory + @"\OOLiveUpdate.exe";
                Process.Start(strCommand, strArguments);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                var td = new ThreadExceptionDialog(ex);
                td.ShowDialog();
            }
        }
    }
}
