namespace MIVADOR.Resources
{
    /// <summary>
    /// The installation's registry names that LiveUpdate reads to identify the program.
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// Below HKEY_LOCAL_MACHINE, as Version.MIVADOR_REG_BASE_KEY.
        /// </summary>
        public const string IDS_BASE_REGKEY = "SOFTWARE\\ALRITRA\\ALRITRA AutoBackup\\6.0";
        public const string IDS_PRODUCT_GUID = "{7D4B3C21-6A0E-4F1B-9C55-2E8A1D03B6F4}";
        public const string IDS_EDITION_REGKEY = "Edition";
        public const string IDS_PRODUCT_NAME = "MIVADOR";
    }
}
