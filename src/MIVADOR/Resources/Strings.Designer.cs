namespace MIVADOR.Resources {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    public class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("MIVADOR.Resources.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string IDS_APP_TITLE {
            get {
                return ResourceManager.GetString("IDS_APP_TITLE", resourceCulture);
            }
        }
        
        public static string IDS_BACKUP_ERROR {
            get {
                return ResourceManager.GetString("IDS_BACKUP_ERROR", resourceCulture);
            }
        }
        
        public static string IDS_BACKUP_SUCCESSFUL {
            get {
                return ResourceManager.GetString("IDS_BACKUP_SUCCESSFUL", resourceCulture);
            }
        }
        
        public static string IDS_CONTACT_SUPPORT {
            get {
                return ResourceManager.GetString("IDS_CONTACT_SUPPORT", resourceCulture);
            }
        }
        
        public static string IDS_CRITERIA_NOTFOUND {
            get {
                return ResourceManager.GetString("IDS_CRITERIA_NOTFOUND", resourceCulture);
            }
        }
        
        public static string IDS_CRITERIA_SIZEUNKNOWN {
            get {
                return ResourceManager.GetString("IDS_CRITERIA_SIZEUNKNOWN", resourceCulture);
            }
        }
        
        public static string IDS_DELETE_TASK_QUESTION {
            get {
                return ResourceManager.GetString("IDS_DELETE_TASK_QUESTION", resourceCulture);
            }
        }
        
        public static string IDS_ENTER_CREDENTIALS {
            get {
                return ResourceManager.GetString("IDS_ENTER_CREDENTIALS", resourceCulture);
            }
        }
        
        public static string IDS_FILE_PL {
            get {
                return ResourceManager.GetString("IDS_FILE_PL", resourceCulture);
            }
        }
        
        public static string IDS_FILE_SG {
            get {
                return ResourceManager.GetString("IDS_FILE_SG", resourceCulture);
            }
        }
        
        public static string IDS_INSTALLATION_DEFECT {
            get {
                return ResourceManager.GetString("IDS_INSTALLATION_DEFECT", resourceCulture);
            }
        }
        
        public static string IDS_MAIN_ABOUT {
            get {
                return ResourceManager.GetString("IDS_MAIN_ABOUT", resourceCulture);
            }
        }
        
        public static string IDS_MAIN_HELP {
            get {
                return ResourceManager.GetString("IDS_MAIN_HELP", resourceCulture);
            }
        }
        
        public static string IDS_MAIN_LIVEUPDATE {
            get {
                return ResourceManager.GetString("IDS_MAIN_LIVEUPDATE", resourceCulture);
            }
        }
        
        public static string IDS_MAIN_SETTINGS {
            get {
                return ResourceManager.GetString("IDS_MAIN_SETTINGS", resourceCulture);
            }
        }
        
        public static string IDS_NAME {
            get {
                return ResourceManager.GetString("IDS_NAME", resourceCulture);
            }
        }
        
        public static string IDS_NOT_FOUND {
            get {
                return ResourceManager.GetString("IDS_NOT_FOUND", resourceCulture);
            }
        }
        
        public static string IDS_OKAY {
            get {
                return ResourceManager.GetString("IDS_OKAY", resourceCulture);
            }
        }
        
        public static string IDS_SAVE {
            get {
                return ResourceManager.GetString("IDS_SAVE", resourceCulture);
            }
        }
        
        public static string IDS_SERVICE_RESTART {
            get {
                return ResourceManager.GetString("IDS_SERVICE_RESTART", resourceCulture);
            }
        }
        
        public static string IDS_SERVICE_UNAVAILABLE {
            get {
                return ResourceManager.GetString("IDS_SERVICE_UNAVAILABLE", resourceCulture);
            }
        }
        
        public static string IDS_SETTINGS_CREATE_LOG {
            get {
                return ResourceManager.GetString("IDS_SETTINGS_CREATE_LOG", resourceCulture);
            }
        }
        
        public static string IDS_SETTINGS_MINIMIZE_ON_CLOSE {
            get {
                return ResourceManager.GetString("IDS_SETTINGS_MINIMIZE_ON_CLOSE", resourceCulture);
            }
        }
        
        public static string IDS_SETTINGS_SHOW_NOTIFICATIONS {
            get {
                return ResourceManager.GetString("IDS_SETTINGS_SHOW_NOTIFICATIONS", resourceCulture);
            }
        }
        
        public static string IDS_SETTINGS_TITLE {
            get {
                return ResourceManager.GetString("IDS_SETTINGS_TITLE", resourceCulture);
            }
        }
        
        public static string IDS_TASK {
            get {
                return ResourceManager.GetString("IDS_TASK", resourceCulture);
            }
        }
        
        public static string IDS_TASK_ADVANCED_COMPUTERNAME {
            get {
                return ResourceManager.GetString("IDS_TASK_ADVANCED_COMPUTERNAME", resourceCulture);
            }
        }
        
        public static string IDS_TASK_ADVANCED_DEVICELETTER {
            get {
                return ResourceManager.GetString("IDS_TASK_ADVANCED_DEVICELETTER", resourceCulture);
            }
        }
        
        public static string IDS_TASK_ADVANCED_POSTCOMMANDS {
            get {
                return ResourceManager.GetString("IDS_TASK_ADVANCED_POSTCOMMANDS", resourceCulture);
            }
        }
        
        public static string IDS_TASK_ADVANCED_PRECOMMANDS {
            get {
                return ResourceManager.GetString("IDS_TASK_ADVANCED_PRECOMMANDS", resourceCulture);
            }
        }
        
        public static string IDS_TASK_BACK {
            get {
                return ResourceManager.GetString("IDS_TASK_BACK", resourceCulture);
            }
        }
        
        public static string IDS_TASK_CANCEL {
            get {
                return ResourceManager.GetString("IDS_TASK_CANCEL", resourceCulture);
            }
        }
        
        public static string IDS_TASK_DEFAULTNAME {
            get {
                return ResourceManager.GetString("IDS_TASK_DEFAULTNAME", resourceCulture);
            }
        }
        
        public static string IDS_TASK_DONE {
            get {
                return ResourceManager.GetString("IDS_TASK_DONE", resourceCulture);
            }
        }
        
        public static string IDS_TASK_HISTORY_CANCELLING {
            get {
                return ResourceManager.GetString("IDS_TASK_HISTORY_CANCELLING", resourceCulture);
            }
        }
        
        public static string IDS_TASK_HISTORY_CLEARHISTORY {
            get {
                return ResourceManager.GetString("IDS_TASK_HISTORY_CLEARHISTORY", resourceCulture);
            }
        }
        
        public static string IDS_TASK_HISTORY_OPENERROR {
            get {
                return ResourceManager.GetString("IDS_TASK_HISTORY_OPENERROR", resourceCulture);
            }
        }
        
        public static string IDS_TASK_HISTORY_OPENFOLDER {
            get {
                return ResourceManager.GetString("IDS_TASK_HISTORY_OPENFOLDER", resourceCulture);
            }
        }
        
        public static string IDS_TASK_HOW_ARCHIVE {
            get {
                return ResourceManager.GetString("IDS_TASK_HOW_ARCHIVE", resourceCulture);
            }
        }
        
        public static string IDS_TASK_HOW_INSERT {
            get {
                return ResourceManager.GetString("IDS_TASK_HOW_INSERT", resourceCulture);
            }
        }
        
        public static string IDS_TASK_HOW_SYNC {
            get {
                return ResourceManager.GetString("IDS_TASK_HOW_SYNC", resourceCulture);
            }
        }
        
        public static string IDS_TASK_NEXT {
            get {
                return ResourceManager.GetString("IDS_TASK_NEXT", resourceCulture);
            }
        }
        
        public static string IDS_TASK_START_WHEN_AVAILABLE {
            get {
                return ResourceManager.GetString("IDS_TASK_START_WHEN_AVAILABLE", resourceCulture);
            }
        }
        
        public static string IDS_TASK_STATUS_COPYING {
            get {
                return ResourceManager.GetString("IDS_TASK_STATUS_COPYING", resourceCulture);
            }
        }
        
        public static string IDS_TASK_STATUS_DETERMINE_AMOUNT {
            get {
                return ResourceManager.GetString("IDS_TASK_STATUS_DETERMINE_AMOUNT", resourceCulture);
            }
        }
        
        public static string IDS_TASK_STATUS_DEVICE_PLUGIN {
            get {
                return ResourceManager.GetString("IDS_TASK_STATUS_DEVICE_PLUGIN", resourceCulture);
            }
        }
        
        public static string IDS_TASK_STATUS_LOADING {
            get {
                return ResourceManager.GetString("IDS_TASK_STATUS_LOADING", resourceCulture);
            }
        }
        
        public static string IDS_TASK_STATUS_SAVING {
            get {
                return ResourceManager.GetString("IDS_TASK_STATUS_SAVING", resourceCulture);
            }
        }
        
        public static string IDS_TASK_STATUS_STARTED {
            get {
                return ResourceManager.GetString("IDS_TASK_STATUS_STARTED", resourceCulture);
            }
        }
        
        public static string IDS_TASK_STATUS_SYNCHRONIZING {
            get {
                return ResourceManager.GetString("IDS_TASK_STATUS_SYNCHRONIZING", resourceCulture);
            }
        }
        
        public static string IDS_TASK_STATUS_WAITING_FOR_DATA {
            get {
                return ResourceManager.GetString("IDS_TASK_STATUS_WAITING_FOR_DATA", resourceCulture);
            }
        }
        
        public static string IDS_TASK_STATUS_WAITING_FOR_DEVICE {
            get {
                return ResourceManager.GetString("IDS_TASK_STATUS_WAITING_FOR_DEVICE", resourceCulture);
            }
        }
        
        public static string IDS_TASK_STATUS_WAITING_FOR_NET {
            get {
                return ResourceManager.GetString("IDS_TASK_STATUS_WAITING_FOR_NET", resourceCulture);
            }
        }
        
        public static string IDS_TASK_STATUS_WAITING_FOR_TIME {
            get {
                return ResourceManager.GetString("IDS_TASK_STATUS_WAITING_FOR_TIME", resourceCulture);
            }
        }
        
        public static string IDS_TASK_STATUS_WAITING_FOR_TIME_EXPIRED {
            get {
                return ResourceManager.GetString("IDS_TASK_STATUS_WAITING_FOR_TIME_EXPIRED", resourceCulture);
            }
        }
        
        public static string IDS_TASK_TAB_ADVANCED {
            get {
                return ResourceManager.GetString("IDS_TASK_TAB_ADVANCED", resourceCulture);
            }
        }
        
        public static string IDS_TASK_TAB_HISTORY {
            get {
                return ResourceManager.GetString("IDS_TASK_TAB_HISTORY", resourceCulture);
            }
        }
        
        public static string IDS_TASK_TAB_HOW {
            get {
                return ResourceManager.GetString("IDS_TASK_TAB_HOW", resourceCulture);
            }
        }
        
        public static string IDS_TASK_TAB_WHAT {
            get {
                return ResourceManager.GetString("IDS_TASK_TAB_WHAT", resourceCulture);
            }
        }
        
        public static string IDS_TASK_TAB_WHEN {
            get {
                return ResourceManager.GetString("IDS_TASK_TAB_WHEN", resourceCulture);
            }
        }
        
        public static string IDS_TASK_TAB_WHERETO {
            get {
                return ResourceManager.GetString("IDS_TASK_TAB_WHERETO", resourceCulture);
            }
        }
        
        public static string IDS_TASK_TAB_WHERETO_FREESPACE {
            get {
                return ResourceManager.GetString("IDS_TASK_TAB_WHERETO_FREESPACE", resourceCulture);
            }
        }
        
        public static string IDS_TASK_TAB_WHERETO_FREESPACE_ERROR {
            get {
                return ResourceManager.GetString("IDS_TASK_TAB_WHERETO_FREESPACE_ERROR", resourceCulture);
            }
        }
        
        public static string IDS_TASK_WHAT_ADD_DIR {
            get {
                return ResourceManager.GetString("IDS_TASK_WHAT_ADD_DIR", resourceCulture);
            }
        }
        
        public static string IDS_TASK_WHAT_ADD_FILES {
            get {
                return ResourceManager.GetString("IDS_TASK_WHAT_ADD_FILES", resourceCulture);
            }
        }
        
        public static string IDS_TASK_WHAT_REMOVE_ALL {
            get {
                return ResourceManager.GetString("IDS_TASK_WHAT_REMOVE_ALL", resourceCulture);
            }
        }
        
        public static string IDS_TASK_WHAT_TOOLTIP {
            get {
                return ResourceManager.GetString("IDS_TASK_WHAT_TOOLTIP", resourceCulture);
            }
        }
        
        public static string IDS_TASK_WHEN_ATTIME {
            get {
                return ResourceManager.GetString("IDS_TASK_WHEN_ATTIME", resourceCulture);
            }
        }
        
        public static string IDS_TASK_WHEN_DAILY {
            get {
                return ResourceManager.GetString("IDS_TASK_WHEN_DAILY", resourceCulture);
            }
        }
        
        public static string IDS_TASK_WHEN_DAY {
            get {
                return ResourceManager.GetString("IDS_TASK_WHEN_DAY", resourceCulture);
            }
        }
        
        public static string IDS_TASK_WHEN_DEVICE {
            get {
                return ResourceManager.GetString("IDS_TASK_WHEN_DEVICE", resourceCulture);
            }
        }
        
        public static string IDS_TASK_WHEN_EVERY_DAY {
            get {
                return ResourceManager.GetString("IDS_TASK_WHEN_EVERY_DAY", resourceCulture);
            }
        }
        
        public static string IDS_TASK_WHEN_EVERY_WEEK {
            get {
                return ResourceManager.GetString("IDS_TASK_WHEN_EVERY_WEEK", resourceCulture);
            }
        }
        
        public static string IDS_TASK_WHEN_FRIDAY {
            get {
                return ResourceManager.GetString("IDS_TASK_WHEN_FRIDAY", resourceCulture);
            }
        }
        
        public static string IDS_TASK_WHEN_MONDAY {
            get {
                return ResourceManager.GetString("IDS_TASK_WHEN_MONDAY", resourceCulture);
            }
        }
        
        public static string IDS_TASK_WHEN_NETRESOURCE {
            get {
                return ResourceManager.GetString("IDS_TASK_WHEN_NETRESOURCE", resourceCulture);
            }
        }
        
        public static string IDS_TASK_WHEN_NETSHARE_DELAYED_FORMAT {
            get {
                return ResourceManager.GetString("IDS_TASK_WHEN_NETSHARE_DELAYED_FORMAT", resourceCulture);
            }
        }
        
        public static string IDS_TASK_WHEN_ON {
            get {
                return ResourceManager.GetString("IDS_TASK_WHEN_ON", resourceCulture);
            }
        }
        
        public static string IDS_TASK_WHEN_ONCE {
            get {
                return ResourceManager.GetString("IDS_TASK_WHEN_ONCE", resourceCulture);
            }
        }
        
        public static string IDS_TASK_WHEN_REALTIME {
            get {
                return ResourceManager.GetString("IDS_TASK_WHEN_REALTIME", resourceCulture);
            }
        }
        
        public static string IDS_TASK_WHEN_REALTIME_DELAYED_FORMAT {
            get {
                return ResourceManager.GetString("IDS_TASK_WHEN_REALTIME_DELAYED_FORMAT", resourceCulture);
            }
        }
        
        public static string IDS_TASK_WHEN_REALTIME_DELAYED_FORMAT_S {
            get {
                return ResourceManager.GetString("IDS_TASK_WHEN_REALTIME_DELAYED_FORMAT_S", resourceCulture);
            }
        }
        
        public static string IDS_TASK_WHEN_SATURDAY {
            get {
                return ResourceManager.GetString("IDS_TASK_WHEN_SATURDAY", resourceCulture);
            }
        }
        
        public static string IDS_TASK_WHEN_STARTING {
            get {
                return ResourceManager.GetString("IDS_TASK_WHEN_STARTING", resourceCulture);
            }
        }
        
        public static string IDS_TASK_WHEN_SUNDAY {
            get {
                return ResourceManager.GetString("IDS_TASK_WHEN_SUNDAY", resourceCulture);
            }
        }
        
        public static string IDS_TASK_WHEN_THESE_DAYS {
            get {
                return ResourceManager.GetString("IDS_TASK_WHEN_THESE_DAYS", resourceCulture);
            }
        }
        
        public static string IDS_TASK_WHEN_THURSDAY {
            get {
                return ResourceManager.GetString("IDS_TASK_WHEN_THURSDAY", resourceCulture);
            }
        }
        
        public static string IDS_TASK_WHEN_TUESDAY {
            get {
                return ResourceManager.GetString("IDS_TASK_WHEN_TUESDAY", resourceCulture);
            }
        }
        
        public static string IDS_TASK_WHEN_WEDNESDAY {
            get {
                return ResourceManager.GetString("IDS_TASK_WHEN_WEDNESDAY", resourceCulture);
            }
        }
        
        public static string IDS_TASK_WHEN_WEEK {
            get {
                return ResourceManager.GetString("IDS_TASK_WHEN_WEEK", resourceCulture);
            }
        }
        
        public static string IDS_TASK_WHEN_WEEKLY {
            get {
                return ResourceManager.GetString("IDS_TASK_WHEN_WEEKLY", resourceCulture);
            }
        }
        
        public static string IDS_TASK_WHERETO_SELECT_TARGET {
            get {
                return ResourceManager.GetString("IDS_TASK_WHERETO_SELECT_TARGET", resourceCulture);
            }
        }
        
        public static string IDS_TASKBAR_INFO {
            get {
                return ResourceManager.GetString("IDS_TASKBAR_INFO", resourceCulture);
            }
        }
        
        public static string IDS_TASKPAGE_CRITERIAS_HINT {
            get {
                return ResourceManager.GetString("IDS_TASKPAGE_CRITERIAS_HINT", resourceCulture);
            }
        }
        
        public static string IDS_TASKPAGE_CRITERIAS_HINT_ADMIN {
            get {
                return ResourceManager.GetString("IDS_TASKPAGE_CRITERIAS_HINT_ADMIN", resourceCulture);
            }
        }
        
        public static string IDS_TASKPAGE_TEXTBOX_NAME_HINT {
            get {
                return ResourceManager.GetString("IDS_TASKPAGE_TEXTBOX_NAME_HINT", resourceCulture);
            }
        }
        
        public static string IDS_TASKRUN_ERROR {
            get {
                return ResourceManager.GetString("IDS_TASKRUN_ERROR", resourceCulture);
            }
        }
        
        public static string IDS_TASKRUN_ERROR_WITHMESSAGE {
            get {
                return ResourceManager.GetString("IDS_TASKRUN_ERROR_WITHMESSAGE", resourceCulture);
            }
        }
        
        public static string IDS_TIME_NOW {
            get {
                return ResourceManager.GetString("IDS_TIME_NOW", resourceCulture);
            }
        }
        
        public static string IDS_TRAY_FINISHED {
            get {
                return ResourceManager.GetString("IDS_TRAY_FINISHED", resourceCulture);
            }
        }
        
        public static string IDS_TRAY_FINISHED_ERROR {
            get {
                return ResourceManager.GetString("IDS_TRAY_FINISHED_ERROR", resourceCulture);
            }
        }
        
        public static string IDS_TRAY_MENU_ABOUT {
            get {
                return ResourceManager.GetString("IDS_TRAY_MENU_ABOUT", resourceCulture);
            }
        }
        
        public static string IDS_TRAY_MENU_CLOSE {
            get {
                return ResourceManager.GetString("IDS_TRAY_MENU_CLOSE", resourceCulture);
            }
        }
        
        public static string IDS_TRAY_MENU_NOTIFICATIONS {
            get {
                return ResourceManager.GetString("IDS_TRAY_MENU_NOTIFICATIONS", resourceCulture);
            }
        }
        
        public static string IDS_TRAY_MENU_SETTINGS {
            get {
                return ResourceManager.GetString("IDS_TRAY_MENU_SETTINGS", resourceCulture);
            }
        }
        
        public static string IDS_TRAY_MENU_SHOW {
            get {
                return ResourceManager.GetString("IDS_TRAY_MENU_SHOW", resourceCulture);
            }
        }
        
        public static string IDS_TRAY_MINIMIZED {
            get {
                return ResourceManager.GetString("IDS_TRAY_MINIMIZED", resourceCulture);
            }
        }
        
        public static string IDS_TRAY_STARTED {
            get {
                return ResourceManager.GetString("IDS_TRAY_STARTED", resourceCulture);
            }
        }
        
        public static string IDS_TRAY_STARTED_DEFAULT {
            get {
                return ResourceManager.GetString("IDS_TRAY_STARTED_DEFAULT", resourceCulture);
            }
        }
    }
}
