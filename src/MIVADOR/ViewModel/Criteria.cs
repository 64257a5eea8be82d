using System;
using System.Linq;
using System.Threading.Tasks;
using System.IO;
using WPFFramework;
using NetworkResources;
using System.Security;
using System.Runtime.InteropServices;

namespace MIVADOR.ViewModel
{
    public class Criteria :ModelBase, ICloneable
    {
        private ObservableTask<CriteriaInfo> _evaluatingPathInfo = new ObservableTask<CriteriaInfo>();
        public ObservableTask<CriteriaInfo> EvaluatingPathInfo { get { return _evaluatingPathInfo; } }
        private string _path;
        private SecureString _credentialsPassword = new SecureString();
        private string _pathUNC;
        private string _credentialsUserName;
        private static long GetDirectorySize(string path, out long files) {
            long dirSize = -1;
            path = path.Trim();
            try
            {
                string searchPattern = "*.*";
                // A wildcard is only honoured in the last segment: "C:\data\*.log" searches
                // "C:\data\" recursively for "*.log".
                if (path.Contains("*"))
                {
                    int l = path.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
                    searchPattern = path.Substring(l + 1);
                    path = path.Substring(0, l) + System.IO.Path.DirectorySeparatorChar;
                }
                string[] filePaths = Directory.GetFiles(path, searchPattern, SearchOption.AllDirectories);
                files = filePaths.Length;
                dirSize = 0;
                FileInfo fi;
                foreach (string filename in filePaths)
                {
                    fi = new FileInfo(filename);
                    dirSize += fi.Length;
                }

            }
            catch (Exception e)
            {
                Logger.Error(e);
                // Access denial yields size -1 with zero files; any other error is rethrown to the
                // caller.
                if (e is UnauthorizedAccessException)
                    files = 0;
                else
                    throw;
            }
            return dirSize;
        }

        #region ModelProperties
        public string CredentialsUserName { get { return _credentialsUserName; } set { SetProperty(ref _credentialsUserName, value); OnPropertyChanged("IsValid"); } }
        public SecureString CredentialsPassword { get { return _credentialsPassword; } set { SetProperty(ref _credentialsPassword, value); OnPropertyChanged("IsValid"); } }

        /// <summary>
        /// Blocks until path evaluation has finished; the result is null when the evaluated path
        /// needs no credentials.
        /// </summary>
        public string CryptedCredentials { get { string ret = null; this._evaluatingPathInfo.ResultAsync.Wait(); if (_evaluatingPathInfo.Result.CredentialsRequired) {
                MIVADOREngine.Instance.CryptCredentials(_credentialsUserName, SecureStringToString(_credentialsPassword), out ret); } return ret; } }
        #endregion
        private static string SecureStringToString(SecureString value)
        {
            IntPtr text = Marshal.SecureStringToGlobalAllocUnicode(value);
            try
            {
                return Marshal.PtrToStringUni(text);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(text);
            }
        }
        #region Constructors
        /// <summary>
        /// Used only by Clone, which fills the fields directly without starting an evaluation.
        /// </summary>
        private Criteria() { }
        public Criteria(string path)
        {
            Path = path;
        }

        #endregion
        #region Properties
        public string Path
        {
            get { return _path; }
            set {
                SetProperty(ref _path, value);
                // A new path drops the stored user name and password at once, so credentials
                // must be set after Path, not before.
                _credentialsUserName = string.Empty;
                _credentialsPassword.Clear();
                // Each assignment starts a new background evaluation; a running one is not
                // cancelled, but only the evaluation of the current path sets PathUNC.
                _evaluatingPathInfo.ResultAsync = Task.Run<CriteriaInfo>(() => { return EvaluatePath(value); });
            }
        }
        public string PathUNC
        {
            get { return _pathUNC; }
            private set { SetProperty(ref _pathUNC, value);
            }
        }

        #endregion
        #region Evaluator
        /// <summary>
        /// May rewrite path; the caller continues with the normalised value.
        /// </summary>
        private CriteriaInfo.PathInfo GetPathInfo(ref string path)
        {
            CriteriaInfo.PathInfo ret = new CriteriaInfo.PathInfo();
            long bytes = 0, files = 0;
            ret.Exists = true;
            try
            {
                if (path.Contains("*"))
                {
                    //La cuenta total es de la ruta completa
                    bytes = GetDirectorySize(path, out files);
                }
                else
                {
                    FileAttributes attrs = File.GetAttributes(path);
                    //detect whether its a directory or file
                    if (attrs.HasFlag(FileAttributes.Directory))//Directorio
                    {
                        // Directories get a trailing separator so GetDirectorySize and the root
                        // split below see a directory path.
                        path = path.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()) ? path : path + System.IO.Path.DirectorySeparatorChar;
                        bytes = GetDirectorySize(path, out files);
                    }
                    else//File
                    {
                        FileInfo fi = new FileInfo(path);
                        bytes = fi.Length;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error(e);
                // Only a missing file or folder marks the path as absent; other failures leave
                // Exists true with zero bytes.
                if (!String.IsNullOrEmpty(path) && (e is FileNotFoundException || e is DirectoryNotFoundException))
                    ret.Exists = false;
            }
            ret.Bytes = bytes;
            ret.Files = files;
            return ret;
        }

        private CriteriaInfo EvaluatePath(string path)
        {
            CriteriaInfo ret = new CriteriaInfo();
            string evaluatedPath = path;
            CriteriaInfo.PathInfo pathInfo = GetPathInfo(ref path);
            string root = string.Empty;
            string rest = string.Empty;
            if (path.Length > 0)
            {
                try
                {
                    root = System.IO.Path.GetPathRoot(path);
                    rest = path.Substring(root.Length);
                }
                catch { };
                string drive = root;
                drive = drive.Replace(@"\", "");
                //Si path es una ruta de red, o es una unidad de red mapeada se le pone la ruta completa en correspondiente
                EnumResources enumResources = new EnumResources();
                // Mapped drives are looked up by letter without backslash, for example "Z:"; the
                // mapped share replaces the root and the rest of the path is appended.
                if (enumResources.Data.TryGetValue(drive, out string pathUNC))
                {
                    path = pathUNC;
                    if (path[path.Length - 1] != '\\') path += '\\';
                    path += rest;
                }
            }
            ret.SetInfo(pathInfo.Bytes, pathInfo.Files);
            // An older evaluation that finishes after a newer one leaves PathUNC to the newer.
            if (evaluatedPath == _path)
                PathUNC = path;
            ret.Valid = pathInfo.Exists;
            return ret;
        }
        #endregion
        #region Implementación ICloneable
        public object Clone()
        {
            // The clone gets its own copy of the password, so clearing one leaves the other.
            return new Criteria() { _path = this._path, _pathUNC = this._pathUNC,
                _evaluatingPathInfo = (ObservableTask<CriteriaInfo>)(this._evaluatingPathInfo.Clone()), _credentialsUserName = this._credentialsUserName,
                _credentialsPassword = this._credentialsPassword.Copy() };
        }
        #endregion
    }
}
