/*
 * A fixed-size modal dialog showing a message and two buttons whose texts the caller chooses. The
 * first button closes it with DialogResult.OK and answers Enter. The second closes it with Cancel
 * and answers Escape, and closing the window also yields Cancel.
 */
using BelviLix.Plugins.Updater.Properties;
using System.Drawing;
using System.Windows.Forms;

namespace BelviLix.Plugins.Updater.Forms
{
    public class PromptDialog : Form
    {
        public PromptDialog(string message, string okText, string cancelText)
        {
            this.Text = Resources.PromptTitle;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ClientSize = new Size(380, 130);

            var label = new Label { Text = message, Location = new Point(12, 12), Size = new Size(356, 70) };
            // PluginUpdater.Check treats any result other than OK as a refusal, so only this
            // button lets an update go ahead.
            var okButton = new Button { Text = okText, DialogResult = DialogResult.OK, Location = new Point(212, 92), Size = new Size(75, 26) };
            var cancelButton = new Button { Text = cancelText, DialogResult = DialogResult.Cancel, Location = new Point(293, 92), Size = new Size(75, 26) };
            this.Controls.AddRange(new Control[] { label, okButton, cancelButton });
            this.AcceptButton = okButton;
            this.CancelButton = cancelButton;
        }
    }
}
