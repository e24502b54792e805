/*
 * Runs a fixed-size dialog that adds, edits or deletes one feed category, depending on the action
 * passed to the constructor. The constructor builds the controls, then PopulateComponents sets the
 * title and fills the combo box with the other categories, enabling the move/delete options only
 * where they apply. Pressing OK first rejects an empty name, then hands off to SaveFeedCategory or
 * DeleteFeedCategory, which write through FeedCategoryMapper and FeedMapper. On failure the error
 * icon appears beside OK and the dialog stays open; on success it closes with DialogResult.OK. The
 * Cancel button closes it through its own DialogResult.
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
    public class FeedCategoryForm : Form
    {
        /// <summary>
        /// Must not be null in any mode, because PopulateComponents reads its Name for every
        /// action. For Add, it is the new object that receives the typed name.
        /// </summary>
        private FeedCategory  category;
        private ComboBox      categoryComboBox;
        private RadioButton   deleteRadioButton;
        private RadioButton   moveRadioButton;
        private Button        okButton;
        private GroupBox      optionsGroupBox;
        private GroupBox      propertiesGroupBox;
        private Label         categoryLabel;
        private TextBox       nameTextBox;
        private const string  BlankFieldError = "This field cannot be left blank";
        private Button        cancelButton;
        private ErrorProvider errorProvider;
        private const string  OperationCompletionError = "The operation could not be completed";
        private QPanel        panel;
        private FormAction    action;
        private Container     components = null;


        public FeedCategoryForm(FormAction action, FeedCategory category)
        {
            // Controls must exist, and action and category must be set, before PopulateComponents
            // runs, since it reads both fields and changes the controls.
            this.InitializeComponent();

            this.action   = action;
            this.category = category;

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
            this.panel              = new QPanel();
            this.deleteRadioButton  = new RadioButton();
            this.moveRadioButton    = new RadioButton();
            this.okButton           = new Button();
            this.optionsGroupBox    = new GroupBox();
            this.propertiesGroupBox = new GroupBox();
            this.categoryLabel      = new Label();
            this.nameTextBox        = new TextBox();
            this.cancelButton       = new Button();
            this.categoryComboBox   = new ComboBox();
            this.errorProvider      = new ErrorProvider();

            this.panel.SuspendLayout();
            this.optionsGroupBox.SuspendLayout();
            this.propertiesGroupBox.SuspendLayout();
            this.SuspendLayout();

            // panel
            this.panel.Controls.Add(this.deleteRadioButton);
            this.panel.Controls.Add(this.moveRadioButton);
            this.panel.Controls.Add(this.okButton);
            this.panel.Controls.Add(this.optionsGroupBox);
            this.panel.Controls.Add(this.propertiesGroupBox);
            this.panel.Controls.Add(this.cancelButton);
            this.panel.Dock = DockStyle.Fill;
            this.panel.Location = new Point(0, 0);
            this.panel.Name     = "panel";
            this.panel.Size     = new Size(322, 460);
            this.panel.TabIndex = 0;

            // deleteRadioButton
            this.deleteRadioButton.BackColor = Color.Transparent;
            this.deleteRadioButton.Font      = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, (byte) 0);
            this.deleteRadioButton.Location  = new Point(14, 119);
            this.deleteRadioButton.Name      = "deleteRadioButton";
            this.deleteRadioButton.Size      = new Size(280, 16);
            this.deleteRadioButton.TabIndex  = 6;
            this.deleteRadioButton.Text      = "Delete associated feeds too";

            // moveRadioButton
            this.moveRadioButton.BackColor = Color.Transparent;
            this.moveRadioButton.Font      = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, (byte) 0);
            this.moveRadioButton.Location  = new Point(14, 95);
            this.moveRadioButton.Name      = "moveRadioButton";
            this.moveRadioButton.Size      = new Size(167, 16);
            this.moveRadioButton.TabIndex  = 5;
            this.moveRadioButton.Text      = "Move associated feeds to";

            // okButton
            this.okButton.BackColor    = SystemColors.Control;
            this.okButton.FlatStyle    = FlatStyle.System;
            this.okButton.Font         = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, (byte) 0);
            this.okButton.Location     = new Point(159, 148);
            this.okButton.Name         = "okButton";
            this.okButton.TabIndex     = 8;
            this.okButton.Text         = "OK";
            this.okButton.Click       += new System.EventHandler(this.OnOK);

            // optionsGroupBox
            this.optionsGroupBox.BackColor = Color.Transparent;
            this.optionsGroupBox.Controls.Add(this.categoryComboBox);
            this.optionsGroupBox.Font      = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, (byte) 0);
            this.optionsGroupBox.Location  = new Point(8, 76);
            this.optionsGroupBox.Name      = "optionsGroupBox";
            this.optionsGroupBox.Size      = new Size(304, 68);
            this.optionsGroupBox.TabIndex  = 4;
            this.optionsGroupBox.TabStop   = false;
            this.optionsGroupBox.Text      = "Options";

            // propertiesGroupBox
            this.propertiesGroupBox.BackColor = Color.Transparent;
            this.propertiesGroupBox.Controls.Add(this.categoryLabel);
            this.propertiesGroupBox.Controls.Add(this.nameTextBox);
            this.propertiesGroupBox.Font      = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, (byte) 0);
            this.propertiesGroupBox.Location  = new Point(8, 4);
            this.propertiesGroupBox.Name      = "propertiesGroupBox";
            this.propertiesGroupBox.Size      = new Size(304, 64);
            this.propertiesGroupBox.TabIndex  = 1;
            this.propertiesGroupBox.TabStop   =  false;
            this.propertiesGroupBox.Text      = "Properties";

            // categoryLabel
            this.categoryLabel.Location = new Point(9, 19);
            this.categoryLabel.Name     = "categoryLabel";
            this.categoryLabel.Size     = new Size(277, 16);
            this.categoryLabel.TabIndex = 2;
            this.categoryLabel.Text     = "Category";

            // nameTextBox
            this.nameTextBox.Location  = new Point(9, 35);
            this.nameTextBox.MaxLength = 50;
            this.nameTextBox.Name      = "nameTextBox";
            this.nameTextBox.Size      = new Size(277, 21);
            this.nameTextBox.TabIndex  = 3;
            this.nameTextBox.Text      = "";

            // cancelButton
            this.cancelButton.BackColor    = SystemColors.Control;
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.FlatStyle    = FlatStyle.System;
            this.cancelButton.Font         = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, (byte) 0);
            this.cancelButton.Location     = new Point(236, 148);
            this.cancelButton.Name         = "cancelButton";
            this.cancelButton.TabIndex     = 9;
            this.cancelButton.Text         = "Cancel";

            // categoryComboBox
            this.categoryComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.categoryComboBox.Font          = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, (byte) 0);
            this.categoryComboBox.Location      = new Point(176, 16);
            this.categoryComboBox.Name          = "categoryComboBox";
            this.categoryComboBox.Size          = new Size(120, 21);
            this.categoryComboBox.TabIndex      = 7;

            // errorProvider
            this.errorProvider.ContainerControl = this;
            this.errorProvider.BlinkStyle       = ErrorBlinkStyle.NeverBlink;

            // FeedCategoryForm
            this.AcceptButton     = this.okButton;
            this.AutoScaleBaseSize = new Size(6, 14);
            this.BackColor         = System.Drawing.SystemColors.Control;
            this.CancelButton      = this.cancelButton;
            this.ClientSize        = new Size(322, 176);
            this.ControlBox        = false;
            this.Controls.Add(this.panel);
            this.Font              = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, (byte) 0);
            this.FormBorderStyle   = FormBorderStyle.FixedDialog;
            this.MaximizeBox       = false;
            this.MinimizeBox       = false;
            this.Name              = "FeedCategoryForm";
            this.ShowInTaskbar     = false;
            this.StartPosition     = FormStartPosition.CenterScreen;
            this.Text              = "<Action> Category";

            this.panel.ResumeLayout(false);
            this.optionsGroupBox.ResumeLayout(false);
            this.propertiesGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
        }


        private void OnCancel(object sender, EventArgs e)
        {
            this.Close();
        }


        private void OnOK(object sender, EventArgs e)
        {
            string error;
            bool   valid = true;

            // Only a zero-length name is refused, so whitespace-only names pass. In Delete mode
            // the box is read-only and holds the category's own name, so this check applies to
            // that name too.
            if(this.nameTextBox.Text.Length == 0)
            {
                error = FeedCategoryForm.BlankFieldError;
                valid = false;
            }
            else
            {
                // Preset so that a false result from either handler is reported with this message.
                error = FeedCategoryForm.OperationCompletionError;

                // An action other than these three leaves valid true, so the dialog closes with OK
                // and nothing is saved.
                switch(this.action)
                {
                    case FormAction.Add:
                    case FormAction.Edit:
                        valid = this.SaveFeedCategory();
                        break;
                    case FormAction.Delete:
                        valid = this.DeleteFeedCategory();
                        break;
                }
            }


            // close/report back to user
            if(valid)
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            else
            {
                // alert user to error
                this.errorProvider.SetIconAlignment(this.okButton, ErrorIconAlignment.MiddleLeft);
                // Both errors are shown on the OK button, not on the name box.
                this.errorProvider.SetError(this.okButton, error);

                // keep the dialog open so the user can correct the input
                this.DialogResult = DialogResult.None;
            }
        }


        private bool SaveFeedCategory()
        {
            bool valid = true;


            // A name that another category holds is refused for Add and Edit alike. The name is
            // assigned only once accepted, so a refused Edit leaves the category as it was.
            ArrayList named = FeedCategoryMapper.Find(this.nameTextBox.Text);
            // Dropping the category itself lets an Edit keep its own name. For example, renaming
            // "News" to "News" finds [News], removes it, leaves a count of 0 and saves.
            // ArrayList.Remove matches by Equals.
            named.Remove(this.category);

            if(named.Count > 0)
            {
                // don't allow the user to insert this value
                valid = false;
            }
            else
            {
                this.category.Name = this.nameTextBox.Text;
                FeedCategoryMapper.Save(this.category);
            }

            return valid;
        }


        private bool DeleteFeedCategory()
        {
            // The Enabled check matters because PopulateComponents disables this button when no
            // other category exists, even though it was never checked.
            if(this.moveRadioButton.Enabled && this.moveRadioButton.Checked)
            {
                FeedCategory tocategory = (FeedCategory) this.categoryComboBox.SelectedItem;
                ArrayList    associatedFeeds = FeedMapper.Find(this.category);

                foreach(Feed feed in associatedFeeds)
                {
                    feed.Category = tocategory;
                    FeedMapper.Save(feed);
                }

                // The target's unread total grows by the deleted category's count. For example, 3
                // + 5 gives 8.
                tocategory.Unread += this.category.Unread;
                FeedCategoryMapper.Save(tocategory);
            }
            else
            {
                // "Delete associated feeds too": each feed goes with its items.
                foreach(Feed feed in FeedMapper.Find(this.category))
                {
                    FeedMapper.Delete(feed);
                }
            }

            // Runs in both branches, after any feeds have been moved or deleted.
            FeedCategoryMapper.Delete(this.category);

            // Delete always reports success, so the completion error is never shown for it.
            return true;
        }


        private void PopulateComponents()
        {
            switch(this.action)
            {
                case FormAction.Add:
                    this.Text = "Add Category";

                    // category options are not available
                    // for adding new categories
                    this.moveRadioButton.Enabled = false;
                    this.deleteRadioButton.Enabled = false;
                    this.categoryComboBox.Enabled = false;
                    break;
                case FormAction.Edit:
                    this.Text = "Edit Category";

                    // category options are not available
                    // for editing categories
                    this.moveRadioButton.Enabled = false;
                    this.deleteRadioButton.Enabled = false;
                    this.categoryComboBox.Enabled = false;

                    // show the name it needs to be changed
                    // from
                    this.nameTextBox.Text = this.category.Name;
                    break;
                case FormAction.Delete:
                    this.Text = "Delete Category";

                    // provide indirect feedback on what
                    // is about to be deleted before any more
                    // actions are done
                    this.nameTextBox.ReadOnly = true;
                    this.nameTextBox.Text     = this.category.Name;
                    break;
            }

            // get a list of all available categories
            ArrayList categories = FeedCategoryMapper.Find(null);

            // Matching is by name, so the category being worked on, and any other with the same
            // name, is left out of the choices. The list is filled for every action but is only
            // enabled for Delete.
            foreach(FeedCategory category in categories)
            {
                if(category.Name != this.category.Name)
                {
                    this.categoryComboBox.Items.Add(category);
                }
            }

            // configure rest of options
            if(this.categoryComboBox.Items.Count > 0)
            {
                // if there are more categories to choose besides the one being
                // deleted, then provide the option to move associated feeds
                this.moveRadioButton.Checked      = true;
                // Selecting the first entry ensures SelectedItem is not null when
                // DeleteFeedCategory moves feeds.
                this.categoryComboBox.SelectedIndex = 0;
            }
            else
            {
                // nope, this is absolute. they must be deleted too
                this.deleteRadioButton.Checked     = true;
                // With no other category to move to, the move branch is closed off, and deleting
                // also removes the feeds.
                this.moveRadioButton.Enabled        = false;
                this.categoryComboBox.Enabled       = false;
            }
        }
    }
}
