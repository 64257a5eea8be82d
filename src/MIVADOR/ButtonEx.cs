using System.Drawing;
using System.Windows.Forms;

namespace MIVADOR
{
    /// <summary>
    /// A button that paints its text in DisabledForeColor while it is disabled.
    /// </summary>
    public class ButtonEx : Button
    {
        public Color DisabledForeColor { get; set; } = SystemColors.GrayText;

        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);
            if (!Enabled)
            {
                pevent.Graphics.Clear(BackColor);
                TextRenderer.DrawText(pevent.Graphics, Text, Font, ClientRectangle, DisabledForeColor,
                                      TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
        }
    }
}
