/*
 * Holds the display state for one backup source: whether it was found, whether credentials are
 * needed, and a size text built by SetInfo. Info is computed, so both the Valid setter and SetInfo
 * raise its change notification by hand; without that, bound views would keep showing stale text.
 * While Valid is false, Info shows the not-found string whatever SetInfo stored.
 */
using MIVADOR.Resources;
using WPFFramework;

namespace MIVADOR.ViewModel
{    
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
                OnPropertyChanged("Info");
            }
        }

        /// <summary>
        /// Picks the largest unit the byte count reaches, in 1024-based steps: terabytes and
        /// gigabytes keep up to two decimals, while megabytes and kilobytes are truncated to whole
        /// numbers, e.g. 1,572,864 bytes gives "1 MB" rather than 1.5.
        /// </summary>
        public void SetInfo(long bytes, long files)
        {
            if (bytes > 0)
            {
                ulong byteCount = (ulong)bytes;

                if (byteCount >= (1024UL * 1024 * 1024 * 1024))
                {
                    ulong tb = byteCount / (1024UL * 1024 * 1024 * 1024);
                    ulong rest = (byteCount - (tb * (1024UL * 1024 * 1024 * 1024)));
                    // Whole and fractional parts are split so the division stays exact, e.g. 1.5
                    // TB gives tb 1 and rest 2^39, so 1.5.
                    double terabytes = tb + rest / (1024.0 * 1024 * 1024 * 1024);

                    // The ## format drops trailing zeros and a bare decimal point, so exactly 2 TB
                    // prints as "2 TB" and 1.5 TB as "1.5 TB".
                    _criteriaSizeInfo = terabytes.ToString("##.##") + " TB";
                }
                else
                    if (byteCount >= (1024 * 1024 * 1024))
                    {
                        ulong gb = byteCount / (1024 * 1024 * 1024);
                        ulong rest = (byteCount - (gb * (1024 * 1024 * 1024)));
                        double gigabytes = ((double)gb + ((double)rest / (1024 * 1024 * 1024)));

                        _criteriaSizeInfo = gigabytes.ToString("##.##") + " GB";
                    }
                    else
                        if (byteCount >= (1024 * 1024))
                        {
                            ulong mb = byteCount / (1024 * 1024);

                            _criteriaSizeInfo = mb.ToString() + " MB";
                        }
                        else
                            if (byteCount >= 1024)
                            {
                                ulong kb = byteCount / 1024;

                                _criteriaSizeInfo = kb.ToString() + " KB";
                            }
                            else
                            {
                                _criteriaSizeInfo = byteCount.ToString() + " Bytes";
                            }
              }
            else
            {
                // Zero or negative byte counts show the size-unknown text instead of a number; a
                // file count can still be appended after it.
                _criteriaSizeInfo = Strings.IDS_CRITERIA_SIZEUNKNOWN;
            }

            if (files > 0)
            {
                // The file count gets culture-specific group separators from n0, e.g. 1234 becomes
                // "1,234" in an English culture, followed by the singular word only when the count
                // is exactly one.
                _criteriaSizeInfo += string.Format(", {0:n0} ", files) + ((files == 1) ? Strings.IDS_FILE_SG : Strings.IDS_FILE_PL);
            }
            
            OnPropertyChanged("Info");
        }
    }
}
