using MIVADOR.Resources;
using WPFFramework;

namespace MIVADOR.ViewModel
{    
    /// <summary>
    /// Holds the readable size and file count shown for one backup source.
    /// </summary>
    public class CriteriaInfo : ModelBase
    {
        public struct PathInfo
        {
            public bool Exists
            {
                get;
                set;
            }

            public long Bytes
            {
                get;
                set;
            }

            public long Files
            {
                get;
                set;
            }
        }

        private PathInfo    _pathInfo;

        private bool        _valid              = false;
        private bool        _credentialsRequired= false;
        private string      _criteriaSizeInfo;


        public bool CredentialsRequired
        {
            get { return _credentialsRequired; }
            set { SetProperty(ref _credentialsRequired, value, "CredentialsRequired"); }
        }

        public string Info
        {
            get
            {
                // While not valid, the stored size text is hidden and the not-found text shows
                // instead.
                if (!Valid) return Strings.IDS_CRITERIA_NOTFOUND;
                return _criteriaSizeInfo;
            }
        }

        public bool Valid
        {
            get { return _valid; }
            set 
            { 
                SetProperty(ref _valid, value, "Valid");
                // Info depends on Valid, so its change is raised too, or the view keeps the old
                // text.
                OnPropertyChanged("Info");
            }
        }

        public void SetInfo(long bytes, long files)
        {
            // Zero or negative sizes show the size-unknown text; the file count may still follow.
            if (bytes > 0)
            {
                ulong symbolsCount = (ulong)bytes;
                _criteriaSizeInfo = "";

                // Units are binary, 1024 per step, checked from largest down.
                if (symbolsCount >= (1024UL * 1024 * 1024 * 1024))
                {
                    ulong exp = symbolsCount / (1024UL * 1024 * 1024 * 1024);
                    ulong rest = (symbolsCount - (exp * (1024UL * 1024 * 1024 * 1024)));
                    // Whole and fractional parts are split so the division stays exact, e.g. 1.5
                    // TB gives exp 1 and rest 2^39, so 1.5.
                    double val5 = ((double)exp + ((double)rest / (1024.0 * 1024 * 1024 * 1024)));

                    // "##.##" drops trailing zeros, so an exact 2 TB shows "2 TB".
                    string txt1 = val5.ToString("##.##") + " TB";
                    _criteriaSizeInfo = txt1;
                }
                else
                    if (symbolsCount >= (1024 * 1024 * 1024))
                    {
                        ulong gb = symbolsCount / (1024 * 1024 * 1024);
                        ulong rest = (symbolsCount - (gb * (1024 * 1024 * 1024)));
                        double val3 = ((double)gb + ((double)rest / (1024 * 1024 * 1024)));

                        string txt1 = val3.ToString("##.##") + " GB";
                        _criteriaSizeInfo = txt1;
                    }
                    else
                        if (symbolsCount >= (1024 * 1024))
                        {
                            // MB and KB are truncated, e.g. 1,572,864 bytes shows "1 MB" not 1.5.
                            ulong mb = symbolsCount / (1024 * 1024);

                            string txt1 = mb.ToString() + " MB";
                            _criteriaSizeInfo = txt1;
                        }
                        else
                            if (symbolsCount >= 1024)
                            {
                                ulong kb = symbolsCount / 1024;

                                string txt1 = kb.ToString() + " KB";
                                _criteriaSizeInfo = txt1;
                            }
                            else
                            {
                                string txt1 = symbolsCount.ToString() + " Bytes";
                                _criteriaSizeInfo = txt1;
                            }
              }
            else
            {
                _criteriaSizeInfo = Strings.IDS_CRITERIA_SIZEUNKNOWN;
            }

            if (files > 0)
            {
                // Thousands separators follow the current culture; the singular text is used only
                // for exactly one file, and zero adds nothing.
                _criteriaSizeInfo += string.Format(", {0:n0} ", files) + ((files == 1) ? Strings.IDS_FILE_SG : Strings.IDS_FILE_PL);
            }
            
            // Always raised, since SetInfo updates the field directly rather than through
            // SetProperty.
            OnPropertyChanged("Info");
        }
    }
}
