namespace MIVADOR.Properties {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal Resources() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("MIVADOR.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static string IDS_APP_TITLE {
            get {
                return ResourceManager.GetString("IDS_APP_TITLE");
            }
        }
        
        internal static string IDS_AUTOMATICFOLDEREXTENSIONNAME {
            get {
                return ResourceManager.GetString("IDS_AUTOMATICFOLDEREXTENSIONNAME");
            }
        }
        
        internal static string IDS_CHOOSE_DIRECTORY {
            get {
                return ResourceManager.GetString("IDS_CHOOSE_DIRECTORY");
            }
        }
        
        internal static string IDS_CHOOSE_DRIVE {
            get {
                return ResourceManager.GetString("IDS_CHOOSE_DRIVE");
            }
        }
        
        internal static string IDS_RECUR_DAY {
            get {
                return ResourceManager.GetString("IDS_RECUR_DAY");
            }
        }
        
        internal static string IDS_RECUR_DAY_ENTITY {
            get {
                return ResourceManager.GetString("IDS_RECUR_DAY_ENTITY");
            }
        }
        
        internal static string IDS_RECUR_WEEK {
            get {
                return ResourceManager.GetString("IDS_RECUR_WEEK");
            }
        }
        
        internal static string IDS_RECUR_WEEK_ENTITY {
            get {
                return ResourceManager.GetString("IDS_RECUR_WEEK_ENTITY");
            }
        }
        
        internal static string IDS_REGWIZ_RESOURCEFILE_NAME {
            get {
                return ResourceManager.GetString("IDS_REGWIZ_RESOURCEFILE_NAME");
            }
        }
        
        internal static string IDS_WARNING_ROOT_SYNC {
            get {
                return ResourceManager.GetString("IDS_WARNING_ROOT_SYNC");
            }
        }
        
        internal static string IDS_PASSWORD {
            get {
                return ResourceManager.GetString("IDS_PASSWORD");
            }
        }
        
        internal static string IDS_USERNAME {
            get {
                return ResourceManager.GetString("IDS_USERNAME");
            }
        }
        
        internal static global::System.Drawing.Bitmap header_wizard_a {
            get {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("header_wizard_a")));
            }
        }
        
        internal static global::System.Drawing.Bitmap header_wizard_b {
            get {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("header_wizard_b")));
            }
        }
        
        internal static global::System.Drawing.Bitmap header_wizard_c {
            get {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("header_wizard_c")));
            }
        }
        
        internal static global::System.Drawing.Bitmap header_wizard_d {
            get {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("header_wizard_d")));
            }
        }
        
        internal static global::System.Drawing.Bitmap progress_bar_state001 {
            get {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("progress_bar_state001")));
            }
        }
        
        internal static global::System.Drawing.Bitmap progress_bar_state002 {
            get {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("progress_bar_state002")));
            }
        }
        
        internal static global::System.Drawing.Bitmap progress_bar_state003 {
            get {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("progress_bar_state003")));
            }
        }
        
        internal static global::System.Drawing.Bitmap progress_bar_state004 {
            get {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("progress_bar_state004")));
            }
        }
        
        internal static global::System.Drawing.Bitmap progress_bar_state005 {
            get {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("progress_bar_state005")));
            }
        }
        
        internal static global::System.Drawing.Bitmap progress_bar_state006 {
            get {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("progress_bar_state006")));
            }
        }
        
        internal static global::System.Drawing.Bitmap progress_bar_state007 {
            get {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("progress_bar_state007")));
            }
        }
        
        internal static global::System.Drawing.Bitmap progress_bar_state008 {
            get {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("progress_bar_state008")));
            }
        }
        
        internal static global::System.Drawing.Bitmap progress_bar_state009 {
            get {
                return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("progress_bar_state009")));
            }
        }
        
        internal static global::System.Drawing.Icon MIVADOR {
            get {
                return ((global::System.Drawing.Icon)(ResourceManager.GetObject("MIVADOR")));
            }
        }
    }
}
