/*
 * A fixed-size modal dialog, built in code, that offers either installing an update now or
 * downloading its installer, with install now preselected. The caller shows it and then reads
 * IsInstallNow. Enter presses OK and Escape presses Cancel, and each closes the dialog with its
 * own result.
 */
using BelviLix.Plugins.Updater.Properties;
using System.Drawing;
using System.Windows.Forms;

namespace BelviLix.Plugins.Updater.Forms
{
    public class McrUpdateDialog : Form
    {
        /// <summary>
        /// Held as a field because IsInstallNow reads it after the dialog closes. Both radio
        /// buttons share the form as their container, so choosing download clears this one.
        /// </summary>
        private readonly RadioButton installNowButton;

        public McrUpdateDialog()
        {
            this.Text = Resources.PromptTitle;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ClientSize = new Size(380, 170);

            var label = new Label { Text = Resources.McrUpdateMessage, Location = new Point(12, 12), Size = new Size(356, 50) };
            this.installNowButton = new RadioButton { Text = Resources.InstallNow, Checked = true, Location = new Point(24, 66), Size = new Size(330, 22) };
            var downloadButton = new RadioButton { Text = Resources.DownloadInstaller, Location = new Point(24, 92), Size = new Size(330, 22) };
            var okButton = new Button { Text = Resources.Ok, DialogResult = DialogResult.OK, Location = new Point(212, 132), Size = new Size(75, 26) };
            var cancelButton = new Button { Text = Resources.Cancel, DialogResult = DialogResult.Cancel, Location = new Point(293, 132), Size = new Size(75, 26) };
            this.Controls.AddRange(new Control[] { label, this.installNowButton, downloadButton, okButton, cancelButton });
            this.AcceptButton = okButton;
            this.CancelButton = cancelButton;
        }

        public bool IsInstallNow
        {
            // Still answers after Cancel, so the dialog result has to be checked before this
            // choice means anything.
            get { return this.installNowButton.Checked; }
        }
    }
}
