/*
 * Static helpers that parse colours named by resource keys and read, write and delete string
 * values in the Windows registry. Reads log any failure and return an empty string, while writes
 * and deletes let exceptions reach the caller.
 */
using System;
using System.Drawing;
using Microsoft.Win32;
using WPFFramework;

// ReSharper disable once CheckNamespace
namespace MIVADOR
{
    class Globals
    {
        /// <summary>
        /// Names of the colours kept in Properties.Resources.
        /// </summary>
        public enum ColorResourceString
        {
            TASKLIST_BACKCOLOR,
            HEADER_BACKCOLOR
        }

        /// <summary>
        /// The enum member's name is used as the resource key, and the text stored under it is
        /// parsed as an HTML colour.
        /// </summary>
        public static Color GetColorFromResource(ColorResourceString colorResource)
        {
            return ColorTranslator.FromHtml(Properties.Resources.ResourceManager.GetString(colorResource.ToString()));
        }

        public static string ReadFromRegistry(string Path, string ValueName)
        {
            try
            {
                object o = Registry.GetValue(Path, ValueName, string.Empty);
                // A missing key gives null and a missing value gives the empty default, so both
                // are read as an empty string.
                return o ==  null ? string.Empty : o.ToString();
            }
            catch (Exception Ex)
            {
                Logger.Error(Ex);
                return string.Empty;
            }
        }
        
        public static void WriteToRegistry(string Path, string ValueName, string Value)
        {
            Registry.SetValue (Path, ValueName, Value);
        }
        
        public static void DeleteFromRegistry(string Path, string ValueName)
        {
            Logger.Info("Deleting Key {0} {1}", Path, ValueName);
            // extract the base key
            int i = Path.IndexOf("\\", StringComparison.InvariantCulture);
            string Base = Path.Substring(0, i);
            string SubKey = Path.Substring(i + 1);
            RegistryKey rkBase = Registry.LocalMachine;
            if (Base.ToUpper() == Registry.LocalMachine.Name)
                rkBase = Registry.LocalMachine;
            else if (Base.ToUpper() == Registry.ClassesRoot.Name)
                rkBase = Registry.ClassesRoot;
            else if (Base.ToUpper() == Registry.CurrentUser.Name)
                rkBase = Registry.CurrentUser;
            else if (Base.ToUpper() == Registry.CurrentConfig.Name)
                rkBase = Registry.CurrentConfig;
            // This returns null when the subkey is missing, so nothing is deleted; a missing value
            // makes DeleteValue throw.
            RegistryKey rk = rkBase.OpenSubKey (SubKey, true);
            try
            {
                if (rk != null) rk.DeleteValue (ValueName);
            }
            finally { if (rk != null) rk.Dispose (); }
        }
    }
}
