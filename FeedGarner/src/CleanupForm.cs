/*
 * Opens a small window with no control box, vacuums the database from the Shown handler, then
 * closes itself. The work runs on the UI thread, so the dialog stays up until
 * DatabaseManager.Vacuum returns.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Qios.DevSuite.Components;


namespace FeedGarner.src
{
    /// <summary>
    /// Says that the database is being cleaned up, runs <see cref="DatabaseManager.Vacuum"/> once
    /// it is shown, then closes itself.
    /// </summary>
    public class CleanupForm : Form
    {
        private Label     messageLabel;
        private QPanel    panel;
        private Container components = null;


        public CleanupForm()
        {
            this.InitializeComponent();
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
            this.panel        = new QPanel();
            this.messageLabel = new Label();

            this.panel.SuspendLayout();
            this.SuspendLayout();

            // panel
            this.panel.Controls.Add(this.messageLabel);
            this.panel.Dock     = DockStyle.Fill;
            this.panel.Location = new Point(0, 0);
            this.panel.Name     = "panel";
            this.panel.Size     = new Size(282, 66);
            this.panel.TabIndex = 0;

            // messageLabel
            this.messageLabel.BackColor = Color.Transparent;
            this.messageLabel.Dock      = DockStyle.Fill;
            this.messageLabel.Name      = "messageLabel";
            this.messageLabel.Text      = "Cleaning up the database, please wait...";
            this.messageLabel.TextAlign = ContentAlignment.MiddleCenter;

            // CleanupForm
            this.AutoScaleBaseSize = new Size(6, 14);
            this.BackColor         = System.Drawing.SystemColors.Control;
            this.ClientSize        = new Size(282, 66);
            this.ControlBox        = false;
            this.Controls.Add(this.panel);
            this.Font              = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, (byte) 0);
            this.FormBorderStyle   = FormBorderStyle.FixedDialog;
            this.Name              = "CleanupForm";
            this.ShowInTaskbar     = false;
            this.StartPosition     = FormStartPosition.CenterScreen;
            this.Text              = "Cleanup";
            this.Shown            += new System.EventHandler(this.OnShown);

            this.panel.ResumeLayout(false);
            this.ResumeLayout(false);
        }


        /// <summary>
        /// Shown fires after the form first appears, so the message is on screen before the vacuum
        /// starts.
        /// </summary>
        private void OnShown(object sender, EventArgs e)
        {
            // Paint the message before the work blocks the window.
            this.Refresh();
            // ControlBox is false, so the user cannot close the window while this runs.
            DatabaseManager.Vacuum();
            // Reached only after Vacuum returns, which ends ShowDialog for the caller.
            this.Close();
        }
    }
}
