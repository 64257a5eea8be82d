namespace MIVADOR.Resources {
    /// <summary>
    /// Texts of the service's result codes, named IDS_ERROR_ and the code in eight hex digits.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class ErrorCodes {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal ErrorCodes() {
        }
        
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("MIVADOR.Resources.ErrorCodes", typeof(ErrorCodes).Assembly);
                }
                return resourceMan;
            }
        }
        
        public static string IDS_ERROR_C0000240_2 {
            get {
                return ResourceManager.GetString("IDS_ERROR_C0000240_2");
            }
        }
    }
}
