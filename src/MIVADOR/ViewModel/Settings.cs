/*
 * Holds three user options (logging, tray notifications and close-to-tray), with a shared Current
 * instance, and persists them under one HKLM key. Logging is stored by presence: a value of 14
 * under ExpirationPeriodInDays when on, and the value deleted when off. The two tray options are
 * stored as "True"/"False" strings. If writing fails, Save relaunches the running assembly
 * elevated with "/Sv" and the three values in the order LoadFromArgs reads them; that copy can
 * save with noProcess set to avoid relaunching again.
 */
using System;
using WPFFramework;
using System.Windows;
using System.Reflection;
using System.Diagnostics;
using Microsoft.Win32;

namespace MIVADOR.ViewModel
{
    public class Settings : ModelBase, ICloneable
    {
        public static Settings Current = new Settings();

        private bool _logging;
        private bool _trayNotifications;
        private bool _minimizeToTray;

        /// <summary>
        /// The logging option maps to this registry value name.
        /// </summary>
        public static string MIVADOR_REG_LOG = "ExpirationPeriodInDays";
        public static string MIVADOR_REG_NOTIFICATIONS = "Notifications";
        public static string MIVADOR_REG_CLOSETOTRAY = "CloseToTray";
        public bool Logging
        {
            get
            {
                return _logging;
            }

            set
            {
                SetProperty(ref _logging, value);
                // Every assignment also switches the global logger at once, including during Load
                // and Clone.
                Logger.LogEnabled = value;
            }
        }

        public bool TrayNotifications
        {
            get
            {
                return _trayNotifications;
            }

            set
            {
                SetProperty(ref _trayNotifications, value);
            }
        }

        public bool MinimizeToTray
        {
            get
            {
                return _minimizeToTray;
            }

            set
            {
                SetProperty(ref _minimizeToTray, value);
            }
        }

        private void save()
        {
            Globals.WriteToRegistry(@"HKEY_LOCAL_MACHINE\SOFTWARE\O&O\O&O AutoBackup\6.0", MIVADOR_REG_CLOSETOTRAY, MinimizeToTray.ToString());
            Globals.WriteToRegistry(@"HKEY_LOCAL_MACHINE\SOFTWARE\O&O\O&O AutoBackup\6.0", MIVADOR_REG_NOTIFICATIONS, TrayNotifications.ToString());

            if (_logging)
                Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\O&O\O&O AutoBackup\6.0", MIVADOR_REG_LOG, 14);
            else
                Globals.DeleteFromRegistry(@"HKEY_LOCAL_MACHINE\SOFTWARE\O&O\O&O AutoBackup\6.0", MIVADOR_REG_LOG);
            
        }
        public void Save(bool noProcess = false)
        {
            try
            {
                save();
            }
            catch (Exception e)
            {
                // The "runas" verb asks Windows to start the copy elevated. If that start fails,
                // for example because elevation is declined, the original write exception is
                // logged.
                if (!noProcess)
                {
                    ProcessStartInfo startInfo = new ProcessStartInfo();
                    startInfo.UseShellExecute = true;
                    startInfo.WorkingDirectory = Environment.CurrentDirectory;
                    startInfo.FileName = Assembly.GetExecutingAssembly().Location;
                    startInfo.Verb = "runas";
                    // Booleans format as "True"/"False", giving for example "/Sv True False True".
                    startInfo.Arguments = "/Sv " + Logging + " " + TrayNotifications + " " + MinimizeToTray;
                    try
                    {
                        Process.Start(startInfo);
                    }
                    catch
                    {
                        Logger.Error("Could not save settings", e);
                    }
                }
                else
                    Logger.Error("could not save settings elevated", e);
            }
        }

        public void Load()
        {     
            try
            {
                string strLog = Globals.ReadFromRegistry(@"HKEY_LOCAL_MACHINE\SOFTWARE\O&O\O&O AutoBackup\6.0", MIVADOR_REG_LOG);
                // Any non-empty stored value switches logging on, whatever number it holds.
                Logging = !(string.IsNullOrEmpty(strLog));

                string strTray = Globals.ReadFromRegistry(@"HKEY_LOCAL_MACHINE\SOFTWARE\O&O\O&O AutoBackup\6.0", MIVADOR_REG_NOTIFICATIONS);
                // This writes the field directly, so no change is raised. A missing or unparsable
                // value leaves false.
                Boolean.TryParse(strTray, out _trayNotifications);

                string strCloseToTray = Globals.ReadFromRegistry(@"HKEY_LOCAL_MACHINE\SOFTWARE\O&O\O&O AutoBackup\6.0", MIVADOR_REG_CLOSETOTRAY);
                Boolean.TryParse(strCloseToTray, out _minimizeToTray);
            }
            catch (Exception e)
            {
                Logger.Error("Can not load settings", e);
            }
        }

        public int LoadFromArgs(string[] args, int start)
        {

            int i = start;
            // Three values must follow index start. For args ["/Sv", "True", "False", "True"] and
            // start 0, the check 3 >= 4 fails, indexes 1 to 3 are parsed, and 3 (the last index
            // consumed) is returned. With too few values it returns args.Length and leaves the
            // fields unchanged.
            if (start + 3 >= args.Length)
            {
                return args.Length;
            }
            // Fields are set directly, so neither change notifications nor Logger.LogEnabled are
            // updated here.
            Boolean.TryParse(args[++i], out _logging);
            Boolean.TryParse(args[++i], out _trayNotifications);
            Boolean.TryParse(args[++i], out _minimizeToTray);
            return i;
        }

        public object Clone()
        {
            // The copy is filled through the property setters, so cloning also sets
            // Logger.LogEnabled to this instance's logging value.
            Settings clone = new Settings();

            clone.Logging = this._logging;
            clone.TrayNotifications = this._trayNotifications;
            clone.MinimizeToTray = this._minimizeToTray;

            return clone;

        }
    }
}
