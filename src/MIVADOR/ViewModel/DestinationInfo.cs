/*
 * Holds a backup target and fills it in through one of two asynchronous evaluations: from a full
 * path the user typed, split into device root and extension path, or from a stored extension path
 * when Model already names the device. Both ask the engine whether the device is removable and
 * whether it needs credentials. The second answer goes into a private flag that only IsValid
 * reads, which is why each evaluation raises the IsValid change itself.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using WPFFramework;

namespace MIVADOR.ViewModel
{
    /// <summary>
    /// The backup target of a task: its device, the path below the device's root and whether the
    /// device is removable or needs credentials.
    /// </summary>
    public class DestinationInfo : ModelBase
    {
        private Model.Task.DeviceInformation _model;
        private string _fullPath;
        private string _extensionPath;
        private string _cryptedCredentials;
        private bool _credentialsRequired;
        /// <summary>
        /// Starts as an empty instance so bindings have an object before any evaluation has run.
        /// </summary>
        private Model.Task.HotPlugDeviceInfo _pluggableDeviceInfo = new Model.Task.HotPlugDeviceInfo();

        public DestinationInfo()
        {
        }

        /// <summary>
        /// The stored-target evaluation needs this model; without a device id in it, that
        /// evaluation only stores its arguments.
        /// </summary>
        public DestinationInfo(Model.Task.DeviceInformation model)
        {
            _model = model;
        }

        public Model.Task.DeviceInformation Model
        {
            get { return _model; }
            set { SetProperty(ref _model, value); }
        }

        public string FullPath
        {
            get { return _fullPath; }
            set { SetProperty(ref _fullPath, value); }
        }

        public string ExtensionPath
        {
            get { return _extensionPath; }
            set { SetProperty(ref _extensionPath, value); }
        }

        public string CryptedCredentials
        {
            get { return _cryptedCredentials; }
            set { SetProperty(ref _cryptedCredentials, value); }
        }

        public Model.Task.HotPlugDeviceInfo PluggableDeviceInfo
        {
            get { return _pluggableDeviceInfo; }
            set { SetProperty(ref _pluggableDeviceInfo, value); }
        }

        /// <summary>
        /// The device is known, and where it needs credentials they are there.
        /// </summary>
        public bool IsValid
        {
            get
            {
                // True with a device id and either no credential requirement or stored crypted
                // credentials; a new instance without a model is invalid.
                return _model != null && !string.IsNullOrEmpty(_model.strDeviceId)
                    && (!_credentialsRequired || !string.IsNullOrEmpty(_cryptedCredentials));
            }
        }

        /// <summary>
        /// Evaluates a target path typed by the user: its device root and the rest as extension
        /// path, as TaskWizard splits a target.
        /// </summary>
        public async Task<DestinationInfo> EvaluateFrom(string fullPath, CancellationToken cancelToken)
        {
            FullPath = fullPath;
            // For example, a typed D:\backup\daily gives the root D:\ and the extension path
            // backup\daily; a relative path has an empty root, so Model is cleared and no engine
            // call is made.
            string root = string.IsNullOrEmpty(fullPath) ? string.Empty : Path.GetPathRoot(fullPath);
            ExtensionPath = string.IsNullOrEmpty(fullPath) ? string.Empty : fullPath.Substring(root.Length);
            if (root.Length == 0)
            {
                Model = null;
                return this;
            }

            Model = await MIVADOREngine.Instance.GetDeviceInformationAsync(root);
            // A cancellation leaves the values already awaited, such as Model, assigned.
            cancelToken.ThrowIfCancellationRequested();
            PluggableDeviceInfo = await MIVADOREngine.Instance.IsRemovableDeviceAsync(root);
            cancelToken.ThrowIfCancellationRequested();
            // The credentials question is asked for the full path, not only for its root.
            _credentialsRequired = await MIVADOREngine.Instance.CredentialsRequiredForThisDeviceAsync(fullPath, (int)MIVADOREngine.FALSE);
            cancelToken.ThrowIfCancellationRequested();
            OnPropertyChanged("IsValid");
            return this;
        }

        /// <summary>
        /// Evaluates a stored target: the device's current root with the extension path.
        /// </summary>
        public async Task<DestinationInfo> EvaluateFrom(string extensionPath, string cryptedCredentials, CancellationToken cancelToken)
        {
            ExtensionPath = extensionPath;
            CryptedCredentials = cryptedCredentials;
            if (_model == null || string.IsNullOrEmpty(_model.strDeviceId))
                return this;

            string root = await MIVADOREngine.Instance.GetDeviceNameAsync(_model.strDeviceId, _model.ullDeviceOffset, cancelToken);
            // An empty name means the device was not found; FullPath, removability and the
            // credentials flag then keep their earlier values.
            if (!string.IsNullOrEmpty(root))
            {
                FullPath = Path.Combine(root, extensionPath ?? string.Empty);
                PluggableDeviceInfo = await MIVADOREngine.Instance.IsRemovableDeviceAsync(root);
                _credentialsRequired = await MIVADOREngine.Instance.CredentialsRequiredForThisDeviceAsync(FullPath, (int)MIVADOREngine.FALSE);
            }
            // Apart from the token passed to GetDeviceNameAsync, cancellation is checked only
            // once, after all engine calls.
            cancelToken.ThrowIfCancellationRequested();
            OnPropertyChanged("IsValid");
            return this;
        }
    }
}
