/*
 * A window that shows a caption above a marquee progress bar, for waits of unknown length. It has
 * no control box and no buttons, so the code that shows it must also close it.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BelviLix.Plugins.Updater.Forms
{
    public class ProgressBar : Form
    {
        public ProgressBar(string windowTitle, string caption)
        {
            this.Text = windowTitle;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ControlBox = false;
            this.ClientSize = new Size(360, 80);

            var label = new Label { Text = caption, Location = new Point(12, 12), Size = new Size(336, 20) };
            // Written out in full because this form's own class name, ProgressBar, hides the
            // Windows Forms control of that name.
            var bar = new System.Windows.Forms.ProgressBar { Style = ProgressBarStyle.Marquee, Location = new Point(12, 40), Size = new Size(336, 22) };
            this.Controls.AddRange(new Control[] { label, bar });
        }
    }
}
