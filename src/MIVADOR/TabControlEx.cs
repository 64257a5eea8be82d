using System.Windows.Forms;

namespace MIVADOR
{
    /// <summary>
    /// The tab control of the wizard's steps.
    /// </summary>
    public class TabControlEx : TabControl
    {
    }
}
