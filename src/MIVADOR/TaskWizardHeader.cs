/*
 * A picture box that shows the image of the selected wizard step at its left edge and paints the
 * numbered texts of all steps beside it, the selected one in bold. Callers fill StepsText and
 * StepsImages, which pair up by index, then call SelectedIndexChanged to switch the step and
 * repaint.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace MIVADOR
{
    /// <summary>
    /// The wizard's header: the image of the current step and the texts of all steps, the current
    /// one in bold.
    /// </summary>
    public class TaskWizardHeader : PictureBox
    {
        private int _selectedIndex;

        public List<string> StepsText { get; } = new List<string>();

        public List<Image> StepsImages { get; } = new List<Image>();

        public void SelectedIndexChanged(int selectedIndex)
        {
            _selectedIndex = selectedIndex;
            // An index outside StepsImages clears the image but is still stored, so a step with
            // text and no image is still drawn in bold.
            Image = selectedIndex >= 0 && selectedIndex < StepsImages.Count ? StepsImages[selectedIndex] : null;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);

            int x = (Image == null ? 0 : Image.Width) + 10;
            using (Font bold = new Font(Font, FontStyle.Bold))
            {
                for (int i = 0; i < StepsText.Count; i++)
                {
                    Font font = i == _selectedIndex ? bold : Font;
                    string text = (i + 1) + ". " + StepsText[i];
                    Size size = TextRenderer.MeasureText(text, font);
                    TextRenderer.DrawText(pe.Graphics, text, font, new Point(x, (Height - size.Height) / 2), ForeColor);
                    // Each text is measured in its own font; e.g. x = 10 and a text 90 pixels wide
                    // put the next step at 120.
                    x += size.Width + 20;
                }
            }
        }
    }
}
