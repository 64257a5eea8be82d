/*
 * Holds the program's version number, given both as long values and as strings, plus a registry
 * key path and the names of the values read from under it.
 */
using System;

namespace MIVADOR
{
	internal static class Version
	{
		public const long VER_MIVADOR_MAJOR_NUM = 6L;
		public const long VER_MIVADOR_MINOR_NUM = 1L;
		public const long VER_MIVADOR_BUILD_NUM = 135L;
		public const string VER_MIVADOR_MAJOR_STR = "6";
		public const string VER_MIVADOR_MINOR_STR = "1";
		public const string VER_MIVADOR_BUILD_STR = "135";
		/// <summary>
		/// Unlike the separate part strings, the full file version ends in a null character.
		/// </summary>
		public const string VER_MIVADOR_FILEVERSION_STR = "6.1.135\0";

		public const string MIVADOR_REG_BASE_KEY = "HKEY_LOCAL_MACHINE\\SOFTWARE\\ALRITRA\\ALRITRA AutoBackup\\6.0";
		public const string MIVADOR_REG_TASKPATH_STRING_VALUE_NAME = "TaskPath";
		public const string MIVADOR_REG_REPORTPATH_STRING_VALUE_NAME = "ReportPath";
		public const string MIVADOR_REG_PUBLIC_KEY_STRING_VALUE_NAME = "PublicKey";
		public const string MIVADOR_REG_LANGUAGE_STRING_VALUE_NAME = "Language";
	}
}
