/*
 * A docked list pane that shows enclosures for the most specific selection in the main form: the
 * item if one is selected, otherwise the feed, otherwise the category, otherwise all of them.
 * Populate reads the owner's three list boxes and queries EnclosureMapper. A double-click opens
 * the chosen enclosure's download path.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Collections;
using Qios.DevSuite.Components;

namespace FeedGarner.src
{
    public class EnclosureWindow : QDockingWindow 
    {
        private ListBox enclosureBox;

        /// <summary>
        /// Owner must be a MainForm, because Populate casts it to one.
        /// </summary>
        public EnclosureWindow(MainForm owner, QDockBar dockBar)
        {
            InitializeComponent();

            Owner = owner;
            DockWindow(dockBar);
        }

        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(EnclosureWindow));
            this.enclosureBox = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // enclosureBox
            // 
            this.enclosureBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.enclosureBox.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.enclosureBox.IntegralHeight = false;
            this.enclosureBox.Location = new System.Drawing.Point(0, 0);
            this.enclosureBox.Name = "enclosureBox";
            this.enclosureBox.Size = new System.Drawing.Size(170, 80);
            this.enclosureBox.TabIndex = 0;
            this.enclosureBox.DoubleClick += new System.EventHandler(OnEnclosureBoxDoubleClick);
            // 
            // EnclosureWindow
            // 
            this.CanClose = false;
            this.ColorScheme.DockingWindowBackground1.SetColor("LunaOlive", System.Drawing.SystemColors.Control, false);
            this.Controls.Add(this.enclosureBox);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.LocalFont = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.Name = "EnclosureWindow";
            this.Size = new System.Drawing.Size(170, 100);
            this.SlidingTime = 300;
            this.Text = "Enclosures";
            this.ResumeLayout(false);

        }

        private void OnEnclosureBoxDoubleClick(object sender, EventArgs e)
        {
            if (enclosureBox.Items.Count > 0)
            {
                try
                {
                    Enclosure enclosure = (Enclosure) enclosureBox.SelectedItem;
                    // Process.Start hands the path to the shell to open; GetDownloadPath also
                    // creates the feed folder if it is missing.
                    Process.Start(enclosure.GetDownloadPath());
                }
                catch (Exception ex)
                {
                    if (Settings.GetSettings.UseLog)
                        ErrorLog.Log("EnclosureWindow.OnEnclosureBoxDoubleClick", ex.Message);
                }
            }
        }

        public void Populate()
        {
            ArrayList arrayList = null;

            MainForm form = (MainForm) Owner;
             
            // BeginUpdate and EndUpdate stop the box from redrawing after each added entry.
            enclosureBox.BeginUpdate();
            enclosureBox.Items.Clear();
            
            FeedItem item = null;
            // Only an index above 0 counts as a selection; index 0 or -1 falls through to the
            // wider scope.
            if (form.ItemBox.SelectedIndex > 0)
                item = (FeedItem) form.ItemBox.SelectedItem;

            if (item != null)
                arrayList = EnclosureMapper.Find(item);
            else
            {
                Feed feed = null;
                if (form.FeedBox.SelectedIndex > 0)
                    feed = (Feed) form.FeedBox.SelectedItem;
                
                if (feed != null)
                    arrayList = EnclosureMapper.Find(feed);
                else
                {
                    FeedCategory category = null;
                    if (form.CategoryBox.SelectedIndex > 0)
                        category = (FeedCategory) form.CategoryBox.SelectedItem;

                    // A null category reaches Find(null), which lists every enclosure.
                    arrayList = EnclosureMapper.Find(category);
                }
            }

            foreach (Enclosure enclosure in arrayList)
                enclosureBox.Items.Add(enclosure);

            enclosureBox.EndUpdate();
        }
    }
}
