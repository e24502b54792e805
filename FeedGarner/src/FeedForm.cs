/*
 * A single dialog adds, edits or deletes one Feed, chosen by the FormAction passed in. The
 * constructor builds the controls, stores the action and the feed, then fills the category list
 * and the title. For Edit and Delete it also copies the feed into the fields. OK checks that an
 * address was given, then dispatches to AddFeed, SaveFeed or the delete steps. These write the
 * fields back into the same Feed object and persist it through FeedMapper. If a step reports
 * failure, an error icon is placed on the OK button and the dialog stays open.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Qios.DevSuite.Components;
using FormAction = FeedGarner.src.FeedGarner.FormAction;


namespace FeedGarner.src
{
    public class FeedForm : Form
    {
        /// <summary>
        /// The caller's own Feed object; ReadComponents overwrites its properties even when the
        /// later save is refused.
        /// </summary>
        private Feed          feed;
        private ComboBox      categoryComboBox;
        private Button        okButton;
        private GroupBox      propertiesGroupBox;
        private GroupBox      authenticationGroupBox;
        private Label         linkLabel;
        private TextBox       linkTextBox;
        private Label         titleLabel;
        private TextBox       titleTextBox;
        private Label         categoryLabel;
        private Label         userNameLabel;
        private TextBox       userNameTextBox;
        private Label         passwordLabel;
        private TextBox       passwordTextBox;
        /// <summary>
        /// Shown when the address is empty after trimming.
        /// </summary>
        private const string  BlankFieldError = "This field cannot be left blank";
        private Button        cancelButton;
        private ErrorProvider errorProvider;
        /// <summary>
        /// Shown whenever the chosen action returns false, e.g. when the address is already stored.
        /// </summary>
        private const string  OperationCompletionError = "The operation could not be completed";
        private QPanel        panel;
        /// <summary>
        /// Decides the title, which fields are read-only and what OK does.
        /// </summary>
        private FormAction    action;
        private Container     components = null;


        /// <summary>
        /// Feed must not be null, even for Add: the fields are read from and written to it.
        /// </summary>
        public FeedForm(FormAction action, Feed feed)
        {
            this.InitializeComponent();

            this.action = action;
            this.feed   = feed;

            // Runs after action and feed are set, because it reads both.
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
            this.panel                  = new QPanel();
            this.okButton               = new Button();
            this.cancelButton           = new Button();
            this.propertiesGroupBox     = new GroupBox();
            this.authenticationGroupBox = new GroupBox();
            this.linkLabel              = new Label();
            this.linkTextBox            = new TextBox();
            this.titleLabel             = new Label();
            this.titleTextBox           = new TextBox();
            this.categoryLabel          = new Label();
            this.categoryComboBox       = new ComboBox();
            this.userNameLabel          = new Label();
            this.userNameTextBox        = new TextBox();
            this.passwordLabel          = new Label();
            this.passwordTextBox        = new TextBox();
            this.errorProvider          = new ErrorProvider();

            this.panel.SuspendLayout();
            this.propertiesGroupBox.SuspendLayout();
            this.authenticationGroupBox.SuspendLayout();
            this.SuspendLayout();

            // panel
            this.panel.Controls.Add(this.okButton);
            this.panel.Controls.Add(this.propertiesGroupBox);
            this.panel.Controls.Add(this.authenticationGroupBox);
            this.panel.Controls.Add(this.cancelButton);
            this.panel.Dock     = DockStyle.Fill;
            this.panel.Location = new Point(0, 0);
            this.panel.Name     = "panel";
            this.panel.Size     = new Size(322, 296);
            this.panel.TabIndex = 0;

            // propertiesGroupBox
            this.propertiesGroupBox.BackColor = Color.Transparent;
            this.propertiesGroupBox.Controls.Add(this.linkLabel);
            this.propertiesGroupBox.Controls.Add(this.linkTextBox);
            this.propertiesGroupBox.Controls.Add(this.titleLabel);
            this.propertiesGroupBox.Controls.Add(this.titleTextBox);
            this.propertiesGroupBox.Controls.Add(this.categoryLabel);
            this.propertiesGroupBox.Controls.Add(this.categoryComboBox);
            this.propertiesGroupBox.Location  = new Point(8, 4);
            this.propertiesGroupBox.Name      = "propertiesGroupBox";
            this.propertiesGroupBox.Size      = new Size(304, 148);
            this.propertiesGroupBox.TabIndex  = 1;
            this.propertiesGroupBox.TabStop   = false;
            this.propertiesGroupBox.Text      = "Properties";

            // linkLabel
            this.linkLabel.Location = new Point(9, 19);
            this.linkLabel.Name     = "linkLabel";
            this.linkLabel.Size     = new Size(277, 16);
            this.linkLabel.Text     = "Address";

            // linkTextBox
            this.linkTextBox.Location = new Point(9, 35);
            this.linkTextBox.Name     = "linkTextBox";
            this.linkTextBox.Size     = new Size(286, 21);
            this.linkTextBox.TabIndex = 2;

            // titleLabel
            this.titleLabel.Location = new Point(9, 60);
            this.titleLabel.Name     = "titleLabel";
            this.titleLabel.Size     = new Size(277, 16);
            this.titleLabel.Text     = "Title";

            // titleTextBox
            this.titleTextBox.Location = new Point(9, 76);
            this.titleTextBox.Name     = "titleTextBox";
            this.titleTextBox.Size     = new Size(286, 21);
            this.titleTextBox.TabIndex = 3;

            // categoryLabel
            this.categoryLabel.Location = new Point(9, 101);
            this.categoryLabel.Name     = "categoryLabel";
            this.categoryLabel.Size     = new Size(277, 16);
            this.categoryLabel.Text     = "Category";

            // categoryComboBox
            this.categoryComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.categoryComboBox.Location      = new Point(9, 117);
            this.categoryComboBox.Name          = "categoryComboBox";
            this.categoryComboBox.Size          = new Size(286, 21);
            this.categoryComboBox.TabIndex      = 4;

            // authenticationGroupBox
            this.authenticationGroupBox.BackColor = Color.Transparent;
            this.authenticationGroupBox.Controls.Add(this.userNameLabel);
            this.authenticationGroupBox.Controls.Add(this.userNameTextBox);
            this.authenticationGroupBox.Controls.Add(this.passwordLabel);
            this.authenticationGroupBox.Controls.Add(this.passwordTextBox);
            this.authenticationGroupBox.Location  = new Point(8, 156);
            this.authenticationGroupBox.Name      = "authenticationGroupBox";
            this.authenticationGroupBox.Size      = new Size(304, 104);
            this.authenticationGroupBox.TabIndex  = 5;
            this.authenticationGroupBox.TabStop   = false;
            this.authenticationGroupBox.Text      = "Authentication";

            // userNameLabel
            this.userNameLabel.Location = new Point(9, 19);
            this.userNameLabel.Name     = "userNameLabel";
            this.userNameLabel.Size     = new Size(277, 16);
            this.userNameLabel.Text     = "User name";

            // userNameTextBox
            this.userNameTextBox.Location = new Point(9, 35);
            this.userNameTextBox.Name     = "userNameTextBox";
            this.userNameTextBox.Size     = new Size(286, 21);
            this.userNameTextBox.TabIndex = 6;

            // passwordLabel
            this.passwordLabel.Location = new Point(9, 60);
            this.passwordLabel.Name     = "passwordLabel";
            this.passwordLabel.Size     = new Size(277, 16);
            this.passwordLabel.Text     = "Password";

            // passwordTextBox
            this.passwordTextBox.Location     = new Point(9, 76);
            this.passwordTextBox.Name         = "passwordTextBox";
            this.passwordTextBox.PasswordChar = '*';
            this.passwordTextBox.Size         = new Size(286, 21);
            this.passwordTextBox.TabIndex     = 7;

            // okButton
            this.okButton.BackColor = SystemColors.Control;
            this.okButton.FlatStyle = FlatStyle.System;
            this.okButton.Location  = new Point(159, 266);
            this.okButton.Name      = "okButton";
            this.okButton.TabIndex  = 8;
            this.okButton.Text      = "OK";
            this.okButton.Click    += new System.EventHandler(this.OnOK);

            // cancelButton
            this.cancelButton.BackColor    = SystemColors.Control;
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.FlatStyle    = FlatStyle.System;
            this.cancelButton.Location     = new Point(236, 266);
            this.cancelButton.Name         = "cancelButton";
            this.cancelButton.TabIndex     = 9;
            this.cancelButton.Text         = "Cancel";

            // errorProvider
            this.errorProvider.ContainerControl = this;
            this.errorProvider.BlinkStyle       = ErrorBlinkStyle.NeverBlink;

            // FeedForm
            this.AcceptButton      = this.okButton;
            this.AutoScaleBaseSize = new Size(6, 14);
            this.BackColor         = System.Drawing.SystemColors.Control;
            this.CancelButton      = this.cancelButton;
            this.ClientSize        = new Size(322, 296);
            this.ControlBox        = false;
            this.Controls.Add(this.panel);
            this.Font              = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, (byte) 0);
            this.FormBorderStyle   = FormBorderStyle.FixedDialog;
            this.MaximizeBox       = false;
            this.MinimizeBox       = false;
            this.Name              = "FeedForm";
            this.ShowInTaskbar     = false;
            this.StartPosition     = FormStartPosition.CenterScreen;
            this.Text              = "<Action> Feed";

            this.panel.ResumeLayout(false);
            this.propertiesGroupBox.ResumeLayout(false);
            this.authenticationGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
        }


        /// <summary>
        /// The OK button has no DialogResult of its own, so this handler decides whether the dialog
        /// closes.
        /// </summary>
        private void OnOK(object sender, EventArgs e)
        {
            string error;
            bool   valid = true;

            // The text is trimmed, so an address of only spaces counts as blank; the title is not
            // checked.
            if(this.linkTextBox.Text.Trim().Length == 0)
            {
                error = FeedForm.BlankFieldError;
                valid = false;
            }
            else
            {
                // Preset so that any false result from the switch reports this message.
                error = FeedForm.OperationCompletionError;

                switch(this.action)
                {
                    case FormAction.Add:
                        valid = this.AddFeed();
                        break;
                    case FormAction.Edit:
                        valid = this.SaveFeed();
                        break;
                    case FormAction.Delete:
                        // Its items go with it; the category loses the feed's unread count.
                        this.feed.Category.Unread -= this.feed.Unread;
                        FeedCategoryMapper.Save(this.feed.Category);
                        // Only the result of FeedMapper.Delete decides whether the dialog closes.
                        valid = FeedMapper.Delete(this.feed);
                        break;
                }
            }

            // close/report back to user
            if(valid)
            {
                // Lets the caller of ShowDialog see success.
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            else
            {
                // The icon sits left of the OK button; the message text appears as its tooltip.
                this.errorProvider.SetIconAlignment(this.okButton, ErrorIconAlignment.MiddleLeft);
                this.errorProvider.SetError(this.okButton, error);

                // keep the dialog open so the user can correct the input
                this.DialogResult = DialogResult.None;
            }
        }


        /// <summary>
        /// Copies every field into the feed. The category is whatever row is selected, so it is
        /// null when the list is empty. An empty user name or password box becomes null.
        /// </summary>
        private void ReadComponents()
        {
            this.feed.Link     = this.linkTextBox.Text.Trim();
            this.feed.Title    = this.titleTextBox.Text;
            this.feed.Category = (FeedCategory) this.categoryComboBox.SelectedItem;
            // WebResource sends credentials only when both are given.
            this.feed.UserName = this.userNameTextBox.Text.Length > 0 ? this.userNameTextBox.Text : null;
            this.feed.Password = this.passwordTextBox.Text.Length > 0 ? this.passwordTextBox.Text : null;
        }


        /// <summary>
        /// Returns false without saving when the address is already stored. With autodiscovery on,
        /// the address is parsed as a page. If the page names feeds, the typed feed itself is never
        /// saved and the result is whether the discovery dialog was confirmed. Each discovered feed
        /// is given this feed's category and credentials, and any already stored is skipped. If no
        /// feeds are found, the typed address is saved as a feed.
        /// </summary>
        private bool AddFeed()
        {
            this.ReadComponents();

            if(FeedMapper.Exists(this.feed))
            {
                return false;
            }

            if(Settings.GetSettings.Autodiscover)
            {
                HtmlRssLinkParser parser = new HtmlRssLinkParser();
                parser.Parse(this.feed.Link, this.feed.UserName, this.feed.Password);

                if(parser.Feeds.Count > 0)
                {
                    // The address is a page naming its feeds: the checked ones not yet stored are
                    // subscribed to instead of the page.
                    RssAutodiscoveryForm discoveryForm = new RssAutodiscoveryForm(parser.Feeds);
                    bool chosen = discoveryForm.ShowDialog(this) == DialogResult.OK;

                    if(chosen)
                    {
                        foreach(Feed discovered in discoveryForm.Feeds)
                        {
                            discovered.Category = this.feed.Category;
                            discovered.UserName = this.feed.UserName;
                            discovered.Password = this.feed.Password;

                            if(!FeedMapper.Exists(discovered))
                            {
                                FeedMapper.Save(discovered);
                            }
                        }
                    }
                    // A form shown with ShowDialog is not disposed when it closes, so it is
                    // disposed here after its Feeds have been read.
                    discoveryForm.Dispose();

                    return chosen;
                }
            }

            return FeedMapper.Save(this.feed);
        }


        /// <summary>
        /// The old category is captured before ReadComponents replaces it. Example: a feed with 5
        /// unread moved from A (12 unread) to B (3) leaves A at 7 and B at 8. The comparison is by
        /// reference, so reselecting the same category object changes no counts.
        /// </summary>
        private bool SaveFeed()
        {
            FeedCategory fromCategory = this.feed.Category;

            this.ReadComponents();

            if(fromCategory != this.feed.Category)
            {
                // The feed's unread count moves with it, as when a category's feeds are moved.
                fromCategory.Unread -= this.feed.Unread;
                FeedCategoryMapper.Save(fromCategory);
                this.feed.Category.Unread += this.feed.Unread;
                FeedCategoryMapper.Save(this.feed.Category);
            }

            return FeedMapper.Save(this.feed);
        }


        /// <summary>
        /// Loads all categories and selects the first as a default, so a new feed gets a category
        /// without the user choosing one. Add returns early, leaving the other fields blank. Edit
        /// and Delete then copy the feed's values, and its category is matched against the list
        /// loaded above.
        /// </summary>
        private void PopulateComponents()
        {
            // get a list of all available categories
            ArrayList categories = FeedCategoryMapper.Find(null);

            foreach(FeedCategory category in categories)
            {
                this.categoryComboBox.Items.Add(category);
            }

            if(this.categoryComboBox.Items.Count > 0)
            {
                this.categoryComboBox.SelectedIndex = 0;
            }

            switch(this.action)
            {
                case FormAction.Add:
                    this.Text = "Add Feed";
                    return;
                case FormAction.Edit:
                    this.Text = "Edit Feed";
                    break;
                case FormAction.Delete:
                    this.Text = "Delete Feed";

                    // show what is about to be deleted
                    this.linkTextBox.ReadOnly     = true;
                    this.titleTextBox.ReadOnly    = true;
                    this.categoryComboBox.Enabled = false;
                    this.userNameTextBox.ReadOnly = true;
                    this.passwordTextBox.ReadOnly = true;
                    break;
            }

            this.linkTextBox.Text              = this.feed.Link;
            this.titleTextBox.Text             = this.feed.Title;
            this.categoryComboBox.SelectedItem = this.feed.Category;
            this.userNameTextBox.Text          = this.feed.UserName;
            this.passwordTextBox.Text          = this.feed.Password;
        }
    }
}
