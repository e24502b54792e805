/*
 * Copies the Settings object returned by Settings.GetSettings into the controls when built. On OK
 * it checks the update interval, writes every control back into that object, saves it through
 * SettingsMapper and commits the database. Cancel carries DialogResult.Cancel and closes the form
 * without touching Settings, because values are written only in OnOK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Qios.DevSuite.Components;


namespace FeedGarner.src
{
    /// <summary>
    /// Edits every setting of <see cref="Settings"/>; OK stores them, Cancel changes nothing.
    /// </summary>
    public class SettingsForm : Form
    {
        private GroupBox      generalGroupBox;
        private Label         intervalLabel;
        private TextBox       intervalTextBox;
        private CheckBox      updateOnStartupCheckBox;
        private CheckBox      cleanupOnExitCheckBox;
        private CheckBox      autodiscoverCheckBox;
        private CheckBox      useLogCheckBox;
        private GroupBox      podcastGroupBox;
        private CheckBox      podCatchCheckBox;
        private Label         downloadFolderLabel;
        private TextBox       downloadFolderTextBox;
        private GroupBox      proxyGroupBox;
        private CheckBox      useProxyCheckBox;
        private CheckBox      useIEProxyCheckBox;
        private Label         proxyUriLabel;
        private TextBox       proxyUriTextBox;
        private Label         proxyUserNameLabel;
        private TextBox       proxyUserNameTextBox;
        private Label         proxyPasswordLabel;
        private TextBox       proxyPasswordTextBox;
        private Button        okButton;
        private Button        cancelButton;
        /// <summary>
        /// {0} is filled with FeedGarner.MinimunUpdateInterval.
        /// </summary>
        private const string  IntervalError = "The update interval must be a number of minutes, at least {0}";
        private ErrorProvider errorProvider;
        private QPanel        panel;
        private Container     components = null;


        public SettingsForm()
        {
            this.InitializeComponent();

            this.PopulateComponents();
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
            this.panel                   = new QPanel();
            this.generalGroupBox         = new GroupBox();
            this.intervalLabel           = new Label();
            this.intervalTextBox         = new TextBox();
            this.updateOnStartupCheckBox = new CheckBox();
            this.cleanupOnExitCheckBox   = new CheckBox();
            this.autodiscoverCheckBox    = new CheckBox();
            this.useLogCheckBox          = new CheckBox();
            this.podcastGroupBox         = new GroupBox();
            this.podCatchCheckBox        = new CheckBox();
            this.downloadFolderLabel     = new Label();
            this.downloadFolderTextBox   = new TextBox();
            this.proxyGroupBox           = new GroupBox();
            this.useProxyCheckBox        = new CheckBox();
            this.useIEProxyCheckBox      = new CheckBox();
            this.proxyUriLabel           = new Label();
            this.proxyUriTextBox         = new TextBox();
            this.proxyUserNameLabel      = new Label();
            this.proxyUserNameTextBox    = new TextBox();
            this.proxyPasswordLabel      = new Label();
            this.proxyPasswordTextBox    = new TextBox();
            this.okButton                = new Button();
            this.cancelButton            = new Button();
            this.errorProvider           = new ErrorProvider();

            this.panel.SuspendLayout();
            this.generalGroupBox.SuspendLayout();
            this.podcastGroupBox.SuspendLayout();
            this.proxyGroupBox.SuspendLayout();
            this.SuspendLayout();

            // panel
            this.panel.Controls.Add(this.generalGroupBox);
            this.panel.Controls.Add(this.podcastGroupBox);
            this.panel.Controls.Add(this.proxyGroupBox);
            this.panel.Controls.Add(this.okButton);
            this.panel.Controls.Add(this.cancelButton);
            this.panel.Dock     = DockStyle.Fill;
            this.panel.Location = new Point(0, 0);
            this.panel.Name     = "panel";
            this.panel.Size     = new Size(322, 450);
            this.panel.TabIndex = 0;

            // generalGroupBox
            this.generalGroupBox.BackColor = Color.Transparent;
            this.generalGroupBox.Controls.Add(this.intervalLabel);
            this.generalGroupBox.Controls.Add(this.intervalTextBox);
            this.generalGroupBox.Controls.Add(this.updateOnStartupCheckBox);
            this.generalGroupBox.Controls.Add(this.cleanupOnExitCheckBox);
            this.generalGroupBox.Controls.Add(this.autodiscoverCheckBox);
            this.generalGroupBox.Controls.Add(this.useLogCheckBox);
            this.generalGroupBox.Location  = new Point(8, 4);
            this.generalGroupBox.Name      = "generalGroupBox";
            this.generalGroupBox.Size      = new Size(304, 136);
            this.generalGroupBox.TabIndex  = 1;
            this.generalGroupBox.TabStop   = false;
            this.generalGroupBox.Text      = "General";

            // intervalLabel
            this.intervalLabel.Location = new Point(9, 22);
            this.intervalLabel.Name     = "intervalLabel";
            this.intervalLabel.Size     = new Size(200, 16);
            this.intervalLabel.Text     = "Update interval (minutes)";

            // intervalTextBox
            this.intervalTextBox.Location = new Point(215, 19);
            this.intervalTextBox.Name     = "intervalTextBox";
            this.intervalTextBox.Size     = new Size(80, 21);
            this.intervalTextBox.TabIndex = 2;

            // updateOnStartupCheckBox
            this.updateOnStartupCheckBox.Location = new Point(9, 46);
            this.updateOnStartupCheckBox.Name     = "updateOnStartupCheckBox";
            this.updateOnStartupCheckBox.Size     = new Size(286, 20);
            this.updateOnStartupCheckBox.TabIndex = 3;
            this.updateOnStartupCheckBox.Text     = "Update all feeds on start-up";

            // cleanupOnExitCheckBox
            this.cleanupOnExitCheckBox.Location = new Point(9, 66);
            this.cleanupOnExitCheckBox.Name     = "cleanupOnExitCheckBox";
            this.cleanupOnExitCheckBox.Size     = new Size(286, 20);
            this.cleanupOnExitCheckBox.TabIndex = 4;
            this.cleanupOnExitCheckBox.Text     = "Clean up the database on exit";

            // autodiscoverCheckBox
            this.autodiscoverCheckBox.Location = new Point(9, 86);
            this.autodiscoverCheckBox.Name     = "autodiscoverCheckBox";
            this.autodiscoverCheckBox.Size     = new Size(286, 20);
            this.autodiscoverCheckBox.TabIndex = 5;
            this.autodiscoverCheckBox.Text     = "Discover the feeds of a web page";

            // useLogCheckBox
            this.useLogCheckBox.Location = new Point(9, 106);
            this.useLogCheckBox.Name     = "useLogCheckBox";
            this.useLogCheckBox.Size     = new Size(286, 20);
            this.useLogCheckBox.TabIndex = 6;
            this.useLogCheckBox.Text     = "Log errors to Errors.log";

            // podcastGroupBox
            this.podcastGroupBox.BackColor = Color.Transparent;
            this.podcastGroupBox.Controls.Add(this.podCatchCheckBox);
            this.podcastGroupBox.Controls.Add(this.downloadFolderLabel);
            this.podcastGroupBox.Controls.Add(this.downloadFolderTextBox);
            this.podcastGroupBox.Location  = new Point(8, 144);
            this.podcastGroupBox.Name      = "podcastGroupBox";
            this.podcastGroupBox.Size      = new Size(304, 92);
            this.podcastGroupBox.TabIndex  = 7;
            this.podcastGroupBox.TabStop   = false;
            this.podcastGroupBox.Text      = "Podcasts";

            // podCatchCheckBox
            this.podCatchCheckBox.Location = new Point(9, 19);
            this.podCatchCheckBox.Name     = "podCatchCheckBox";
            this.podCatchCheckBox.Size     = new Size(286, 20);
            this.podCatchCheckBox.TabIndex = 8;
            this.podCatchCheckBox.Text     = "Download enclosures";

            // downloadFolderLabel
            this.downloadFolderLabel.Location = new Point(9, 42);
            this.downloadFolderLabel.Name     = "downloadFolderLabel";
            this.downloadFolderLabel.Size     = new Size(286, 16);
            this.downloadFolderLabel.Text     = "Download folder";

            // downloadFolderTextBox
            this.downloadFolderTextBox.Location = new Point(9, 60);
            this.downloadFolderTextBox.Name     = "downloadFolderTextBox";
            this.downloadFolderTextBox.Size     = new Size(286, 21);
            this.downloadFolderTextBox.TabIndex = 9;

            // proxyGroupBox
            this.proxyGroupBox.BackColor = Color.Transparent;
            this.proxyGroupBox.Controls.Add(this.useProxyCheckBox);
            this.proxyGroupBox.Controls.Add(this.useIEProxyCheckBox);
            this.proxyGroupBox.Controls.Add(this.proxyUriLabel);
            this.proxyGroupBox.Controls.Add(this.proxyUriTextBox);
            this.proxyGroupBox.Controls.Add(this.proxyUserNameLabel);
            this.proxyGroupBox.Controls.Add(this.proxyUserNameTextBox);
            this.proxyGroupBox.Controls.Add(this.proxyPasswordLabel);
            this.proxyGroupBox.Controls.Add(this.proxyPasswordTextBox);
            this.proxyGroupBox.Location  = new Point(8, 240);
            this.proxyGroupBox.Name      = "proxyGroupBox";
            this.proxyGroupBox.Size      = new Size(304, 172);
            this.proxyGroupBox.TabIndex  = 10;
            this.proxyGroupBox.TabStop   = false;
            this.proxyGroupBox.Text      = "Proxy";

            // useProxyCheckBox
            this.useProxyCheckBox.Location = new Point(9, 19);
            this.useProxyCheckBox.Name     = "useProxyCheckBox";
            this.useProxyCheckBox.Size     = new Size(286, 20);
            this.useProxyCheckBox.TabIndex = 11;
            this.useProxyCheckBox.Text     = "Use a proxy";

            // useIEProxyCheckBox
            this.useIEProxyCheckBox.Location = new Point(9, 39);
            this.useIEProxyCheckBox.Name     = "useIEProxyCheckBox";
            this.useIEProxyCheckBox.Size     = new Size(286, 20);
            this.useIEProxyCheckBox.TabIndex = 12;
            this.useIEProxyCheckBox.Text     = "Use the system's (IE) proxy";

            // proxyUriLabel
            this.proxyUriLabel.Location = new Point(9, 66);
            this.proxyUriLabel.Name     = "proxyUriLabel";
            this.proxyUriLabel.Size     = new Size(90, 16);
            this.proxyUriLabel.Text     = "Address";

            // proxyUriTextBox
            this.proxyUriTextBox.Location = new Point(105, 63);
            this.proxyUriTextBox.Name     = "proxyUriTextBox";
            this.proxyUriTextBox.Size     = new Size(190, 21);
            this.proxyUriTextBox.TabIndex = 13;

            // proxyUserNameLabel
            this.proxyUserNameLabel.Location = new Point(9, 96);
            this.proxyUserNameLabel.Name     = "proxyUserNameLabel";
            this.proxyUserNameLabel.Size     = new Size(90, 16);
            this.proxyUserNameLabel.Text     = "User name";

            // proxyUserNameTextBox
            this.proxyUserNameTextBox.Location = new Point(105, 93);
            this.proxyUserNameTextBox.Name     = "proxyUserNameTextBox";
            this.proxyUserNameTextBox.Size     = new Size(190, 21);
            this.proxyUserNameTextBox.TabIndex = 14;

            // proxyPasswordLabel
            this.proxyPasswordLabel.Location = new Point(9, 126);
            this.proxyPasswordLabel.Name     = "proxyPasswordLabel";
            this.proxyPasswordLabel.Size     = new Size(90, 16);
            this.proxyPasswordLabel.Text     = "Password";

            // proxyPasswordTextBox
            this.proxyPasswordTextBox.Location     = new Point(105, 123);
            this.proxyPasswordTextBox.Name         = "proxyPasswordTextBox";
            this.proxyPasswordTextBox.PasswordChar = '*';
            this.proxyPasswordTextBox.Size         = new Size(190, 21);
            this.proxyPasswordTextBox.TabIndex     = 15;

            // okButton
            this.okButton.BackColor = SystemColors.Control;
            this.okButton.FlatStyle = FlatStyle.System;
            this.okButton.Location  = new Point(159, 420);
            this.okButton.Name      = "okButton";
            this.okButton.TabIndex  = 16;
            this.okButton.Text      = "OK";
            this.okButton.Click    += new System.EventHandler(this.OnOK);

            // cancelButton
            this.cancelButton.BackColor    = SystemColors.Control;
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.FlatStyle    = FlatStyle.System;
            this.cancelButton.Location     = new Point(236, 420);
            this.cancelButton.Name         = "cancelButton";
            this.cancelButton.TabIndex     = 17;
            this.cancelButton.Text         = "Cancel";

            // errorProvider
            this.errorProvider.ContainerControl = this;
            this.errorProvider.BlinkStyle       = ErrorBlinkStyle.NeverBlink;

            // SettingsForm
            this.AcceptButton      = this.okButton;
            this.AutoScaleBaseSize = new Size(6, 14);
            this.BackColor         = System.Drawing.SystemColors.Control;
            this.CancelButton      = this.cancelButton;
            this.ClientSize        = new Size(322, 450);
            this.ControlBox        = false;
            this.Controls.Add(this.panel);
            this.Font              = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, (byte) 0);
            this.FormBorderStyle   = FormBorderStyle.FixedDialog;
            this.MaximizeBox       = false;
            this.MinimizeBox       = false;
            this.Name              = "SettingsForm";
            this.ShowInTaskbar     = false;
            this.StartPosition     = FormStartPosition.CenterScreen;
            this.Text              = "Settings";

            this.panel.ResumeLayout(false);
            this.generalGroupBox.ResumeLayout(false);
            this.podcastGroupBox.ResumeLayout(false);
            this.proxyGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
        }


        private void OnOK(object sender, EventArgs e)
        {
            int interval;

            // TryParse fails on "", "abc" or a number too large for int. The minimum is compared
            // only after a successful parse, so interval is never read unset.
            if(!int.TryParse(this.intervalTextBox.Text, out interval) || interval < FeedGarner.MinimunUpdateInterval)
            {
                this.errorProvider.SetIconAlignment(this.intervalTextBox, ErrorIconAlignment.MiddleLeft);
                // The icon is not cleared on success because the form closes then.
                this.errorProvider.SetError(this.intervalTextBox, string.Format(SettingsForm.IntervalError, FeedGarner.MinimunUpdateInterval));

                // keep the dialog open so the user can correct the input
                this.DialogResult = DialogResult.None;
                return;
            }

            // The returned object is changed in place, field by field, before it is stored.
            Settings settings = Settings.GetSettings;
            settings.UpdateInterval  = interval;
            settings.UpdateOnStartup = this.updateOnStartupCheckBox.Checked;
            settings.CleanupOnExit   = this.cleanupOnExitCheckBox.Checked;
            settings.Autodiscover    = this.autodiscoverCheckBox.Checked;
            settings.UseLog          = this.useLogCheckBox.Checked;
            settings.PodCatch        = this.podCatchCheckBox.Checked;
            // Text fields are stored as typed, untrimmed and unchecked, so empty values are
            // allowed.
            settings.DownloadFolder  = this.downloadFolderTextBox.Text;
            settings.UseProxy        = this.useProxyCheckBox.Checked;
            settings.UseIEProxy      = this.useIEProxyCheckBox.Checked;
            settings.ProxyUri        = this.proxyUriTextBox.Text;
            settings.ProxyUserName   = this.proxyUserNameTextBox.Text;
            settings.ProxyPassword   = this.proxyPasswordTextBox.Text;

            // Saving and committing happen only after the interval passed the check above.
            SettingsMapper.Save(settings);
            DatabaseManager.Commit();

            // Set explicitly because the OK button carries no DialogResult.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }


        /// <summary>
        /// Each setting goes to its control. The interval is shown with ToString so OnOK's
        /// int.TryParse reads it back unchanged. A null string shows as an empty box.
        /// </summary>
        private void PopulateComponents()
        {
            Settings settings = Settings.GetSettings;

            this.intervalTextBox.Text            = settings.UpdateInterval.ToString();
            this.updateOnStartupCheckBox.Checked = settings.UpdateOnStartup;
            this.cleanupOnExitCheckBox.Checked   = settings.CleanupOnExit;
            this.autodiscoverCheckBox.Checked    = settings.Autodiscover;
            this.useLogCheckBox.Checked          = settings.UseLog;
            this.podCatchCheckBox.Checked        = settings.PodCatch;
            this.downloadFolderTextBox.Text      = settings.DownloadFolder;
            this.useProxyCheckBox.Checked        = settings.UseProxy;
            this.useIEProxyCheckBox.Checked      = settings.UseIEProxy;
            this.proxyUriTextBox.Text            = settings.ProxyUri;
            this.proxyUserNameTextBox.Text       = settings.ProxyUserName;
            this.proxyPasswordTextBox.Text       = settings.ProxyPassword;
        }
    }
}
