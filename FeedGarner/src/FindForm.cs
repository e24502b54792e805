/*
 * Searches stored items by words and lists the matches, leaving out those marked deleted.
 * Selecting a row renders that item and its stored description in the MainForm given to the
 * constructor. The form keeps no state between searches except the list contents.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Qios.DevSuite.Components;


namespace FeedGarner.src
{
    /// <summary>
    /// Lists the stored items whose title or description holds every word; choosing one shows it
    /// in the main window.
    /// </summary>
    public class FindForm : Form
    {
        /// <summary>
        /// The window where a chosen item is rendered.
        /// </summary>
        private MainForm      mainForm;
        private TextBox       wordsTextBox;
        private Button        findButton;
        private ListBox       itemBox;
        private Label         resultLabel;
        private const string  BlankFieldError = "This field cannot be left blank";
        private ErrorProvider errorProvider;
        private QPanel        panel;
        private Container     components = null;


        public FindForm(MainForm mainForm)
        {
            this.InitializeComponent();

            this.mainForm = mainForm;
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
            this.panel         = new QPanel();
            this.wordsTextBox  = new TextBox();
            this.findButton    = new Button();
            this.itemBox       = new ListBox();
            this.resultLabel   = new Label();
            this.errorProvider = new ErrorProvider();

            this.panel.SuspendLayout();
            this.SuspendLayout();

            // panel
            this.panel.Controls.Add(this.wordsTextBox);
            this.panel.Controls.Add(this.findButton);
            this.panel.Controls.Add(this.itemBox);
            this.panel.Controls.Add(this.resultLabel);
            this.panel.Dock     = DockStyle.Fill;
            this.panel.Location = new Point(0, 0);
            this.panel.Name     = "panel";
            this.panel.Size     = new Size(402, 300);
            this.panel.TabIndex = 0;

            // wordsTextBox
            this.wordsTextBox.Location = new Point(8, 9);
            this.wordsTextBox.Name     = "wordsTextBox";
            this.wordsTextBox.Size     = new Size(300, 21);
            this.wordsTextBox.TabIndex = 1;

            // findButton
            this.findButton.BackColor = SystemColors.Control;
            this.findButton.FlatStyle = FlatStyle.System;
            this.findButton.Location  = new Point(319, 8);
            this.findButton.Name      = "findButton";
            this.findButton.TabIndex  = 2;
            this.findButton.Text      = "Find";
            this.findButton.Click    += new System.EventHandler(this.OnFind);

            // itemBox
            this.itemBox.IntegralHeight        = false;
            this.itemBox.Location              = new Point(8, 38);
            this.itemBox.Name                  = "itemBox";
            this.itemBox.Size                  = new Size(386, 230);
            this.itemBox.TabIndex              = 3;
            this.itemBox.SelectedIndexChanged += new System.EventHandler(this.OnItemSelected);

            // resultLabel
            this.resultLabel.BackColor = Color.Transparent;
            this.resultLabel.Location  = new Point(8, 276);
            this.resultLabel.Name      = "resultLabel";
            this.resultLabel.Size      = new Size(386, 16);
            this.resultLabel.TabIndex  = 4;

            // errorProvider
            this.errorProvider.ContainerControl = this;
            this.errorProvider.BlinkStyle       = ErrorBlinkStyle.NeverBlink;

            // FindForm
            this.AcceptButton      = this.findButton;
            this.AutoScaleBaseSize = new Size(6, 14);
            this.BackColor         = System.Drawing.SystemColors.Control;
            this.ClientSize        = new Size(402, 300);
            this.Controls.Add(this.panel);
            this.Font              = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, (byte) 0);
            this.FormBorderStyle   = FormBorderStyle.FixedDialog;
            this.MaximizeBox       = false;
            this.MinimizeBox       = false;
            this.Name              = "FindForm";
            this.ShowInTaskbar     = false;
            this.StartPosition     = FormStartPosition.CenterScreen;
            this.Text              = "Find";

            this.panel.ResumeLayout(false);
            this.ResumeLayout(false);
        }


        private void OnFind(object sender, EventArgs e)
        {
            // A null separator splits on white space, and empty entries are dropped; "  rss  feed
            // " gives ["rss", "feed"].
            string[] words = this.wordsTextBox.Text.Split((char[]) null, StringSplitOptions.RemoveEmptyEntries);

            // Input of only spaces lands here too; the previous results stay in the list.
            if(words.Length == 0)
            {
                this.errorProvider.SetIconAlignment(this.findButton, ErrorIconAlignment.MiddleLeft);
                this.errorProvider.SetError(this.findButton, BlankFieldError);
                return;
            }

            // An empty string clears the icon left by an earlier blank search.
            this.errorProvider.SetError(this.findButton, "");

            ArrayList items = FeedItemMapper.Find(words);

            // Clearing and refilling the list inside Begin/EndUpdate redraws it once.
            this.itemBox.BeginUpdate();
            this.itemBox.Items.Clear();
            foreach(FeedItem item in items)
            {
                // Deleted items stay stored until the cleanup, but no list shows them.
                if(!item.IsStatusSet(FeedItemStatus.Deleted))
                {
                    this.itemBox.Items.Add(item);
                }
            }
            this.itemBox.EndUpdate();

            // The count is of rows shown after deleted items are filtered out, not of
            // FeedItemMapper's results.
            this.resultLabel.Text = string.Format(FeedGarner.FindResultFormat, this.itemBox.Items.Count);
        }


        private void OnItemSelected(object sender, EventArgs e)
        {
            // SelectedItem is null when the list is cleared or nothing is selected, hence the
            // check below.
            FeedItem item = (FeedItem) this.itemBox.SelectedItem;

            if(item != null)
            {
                // The description is fetched separately from the item and passed along for
                // rendering.
                this.mainForm.RenderDescription(item, FeedItemDescriptionMapper.Find(item));
            }
        }
    }
}
