/*
 * Shows a fixed dialog whose title and centred bold label both hold the product name and the
 * assembly's major and minor version numbers, filled into FeedGarner.AboutFormTextFormat. Its
 * single OK button is both the accept and the cancel button, so Enter and Escape close it too.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Qios.DevSuite.Components;


namespace FeedGarner.src
{
    /// <summary>
    /// Shows the product name with the major and minor numbers of the program's version.
    /// </summary>
    public class AboutForm : Form
    {
        private Label     aboutLabel;
        private Button    okButton;
        private QPanel    panel;
        private Container components = null;


        public AboutForm()
        {
            this.InitializeComponent();

            Version version = typeof(AboutForm).Assembly.GetName().Version;
            this.Text = string.Format(FeedGarner.AboutFormTextFormat, Application.ProductName, version.Major, version.Minor);
            // The label copies the finished title, so both show the same text.
            this.aboutLabel.Text = this.Text;
        }


        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.panel      = new QPanel();
            this.aboutLabel = new Label();
            this.okButton   = new Button();

            this.panel.SuspendLayout();
            this.SuspendLayout();

            // panel
            this.panel.Controls.Add(this.aboutLabel);
            this.panel.Controls.Add(this.okButton);
            this.panel.Dock     = DockStyle.Fill;
            this.panel.Location = new Point(0, 0);
            this.panel.Name     = "panel";
            this.panel.Size     = new Size(282, 106);
            this.panel.TabIndex = 0;

            // aboutLabel
            this.aboutLabel.BackColor = Color.Transparent;
            this.aboutLabel.Font      = new Font("Verdana", 9.75F, FontStyle.Bold, GraphicsUnit.Point, (byte) 0);
            this.aboutLabel.Location  = new Point(8, 16);
            this.aboutLabel.Name      = "aboutLabel";
            this.aboutLabel.Size      = new Size(266, 40);
            this.aboutLabel.TextAlign = ContentAlignment.MiddleCenter;

            // okButton
            this.okButton.BackColor    = SystemColors.Control;
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.FlatStyle    = FlatStyle.System;
            this.okButton.Location     = new Point(104, 72);
            this.okButton.Name         = "okButton";
            this.okButton.TabIndex     = 1;
            this.okButton.Text         = "OK";

            // AboutForm
            this.AcceptButton      = this.okButton;
            this.AutoScaleBaseSize = new Size(6, 14);
            this.BackColor         = System.Drawing.SystemColors.Control;
            this.CancelButton      = this.okButton;
            this.ClientSize        = new Size(282, 106);
            this.Controls.Add(this.panel);
            this.Font              = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, (byte) 0);
            this.FormBorderStyle   = FormBorderStyle.FixedDialog;
            this.MaximizeBox       = false;
            this.MinimizeBox       = false;
            this.Name              = "AboutForm";
            this.ShowInTaskbar     = false;
            this.StartPosition     = FormStartPosition.CenterScreen;

            this.panel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
