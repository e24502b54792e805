/*
 * Dialog that lists the given feeds as checkboxes, all checked at the start, and exposes the
 * checked ones through Feeds. OK and Cancel close it with their DialogResult, and the control box
 * is hidden, so those buttons are the way out. Select All and Unselect All set every box.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using Qios.DevSuite.Components;

namespace FeedGarner.src
{
	/// <summary>
	/// Lets the user choose which of the discovered feeds to subscribe to.
	/// </summary>
	public class RssAutodiscoveryForm : Form
	{
		private System.Windows.Forms.GroupBox feedGroupBox;
		private Qios.DevSuite.Components.QPanel panel;
		private System.Windows.Forms.Label updateLabel;
		private System.Windows.Forms.CheckedListBox feedBox;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button selectButton;
		private System.Windows.Forms.Button unselectButton;
		private System.Windows.Forms.Button cancelButton;

		public RssAutodiscoveryForm(ArrayList feedList)
		{
			InitializeComponent();

			for (int i = 0; i < feedList.Count; ++i)
			{
				feedBox.Items.Add((Feed) feedList[i]);
				// Index i matches the item just added, because the list starts empty and items are
				// appended in order.
				feedBox.SetItemChecked(i, true);
			}
		}

		/// <summary>
		/// This is the live collection of checked items, so it reflects the state at the moment it
		/// is read.
		/// </summary>
		public CheckedListBox.CheckedItemCollection Feeds
		{
			get { return feedBox.CheckedItems; }
		}

		private void InitializeComponent()
		{
			this.panel = new Qios.DevSuite.Components.QPanel();
			this.cancelButton = new System.Windows.Forms.Button();
			this.okButton = new System.Windows.Forms.Button();
			this.feedGroupBox = new System.Windows.Forms.GroupBox();
			this.unselectButton = new System.Windows.Forms.Button();
			this.feedBox = new System.Windows.Forms.CheckedListBox();
			this.updateLabel = new System.Windows.Forms.Label();
			this.selectButton = new System.Windows.Forms.Button();
			this.panel.SuspendLayout();
			this.feedGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel
			// 
			this.panel.Controls.Add(this.cancelButton);
			this.panel.Controls.Add(this.okButton);
			this.panel.Controls.Add(this.feedGroupBox);
			this.panel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel.Location = new System.Drawing.Point(0, 0);
			this.panel.Name = "panel";
			this.panel.Size = new System.Drawing.Size(314, 284);
			this.panel.TabIndex = 0;
			// 
			// cancelButton
			// 
			this.cancelButton.BackColor = System.Drawing.SystemColors.Control;
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.cancelButton.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.cancelButton.Location = new System.Drawing.Point(231, 254);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.TabIndex = 5;
			this.cancelButton.Text = "Cancel";
			// 
			// okButton
			// 
			this.okButton.BackColor = System.Drawing.SystemColors.Control;
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.okButton.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.okButton.Location = new System.Drawing.Point(153, 254);
			this.okButton.Name = "okButton";
			this.okButton.TabIndex = 4;
			this.okButton.Text = "OK";
			this.okButton.Click += new System.EventHandler(this.OnOK);
			// 
			// feedGroupBox
			// 
			this.feedGroupBox.BackColor = System.Drawing.Color.Transparent;
			this.feedGroupBox.Controls.Add(this.unselectButton);
			this.feedGroupBox.Controls.Add(this.feedBox);
			this.feedGroupBox.Controls.Add(this.updateLabel);
			this.feedGroupBox.Controls.Add(this.selectButton);
			this.feedGroupBox.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.feedGroupBox.Location = new System.Drawing.Point(6, 0);
			this.feedGroupBox.Name = "feedGroupBox";
			this.feedGroupBox.Size = new System.Drawing.Size(300, 250);
			this.feedGroupBox.TabIndex = 1;
			this.feedGroupBox.TabStop = false;
			// 
			// unselectButton
			// 
			this.unselectButton.BackColor = System.Drawing.SystemColors.Control;
			this.unselectButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.unselectButton.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.unselectButton.Location = new System.Drawing.Point(169, 220);
			this.unselectButton.Name = "unselectButton";
			this.unselectButton.Size = new System.Drawing.Size(90, 23);
			this.unselectButton.TabIndex = 3;
			this.unselectButton.Text = "&Unselect All";
			this.unselectButton.Click += new System.EventHandler(this.OnUnselectAll);
			// 
			// feedBox
			// 
			this.feedBox.IntegralHeight = false;
			this.feedBox.Location = new System.Drawing.Point(5, 44);
			this.feedBox.Name = "feedBox";
			this.feedBox.Size = new System.Drawing.Size(290, 170);
			this.feedBox.TabIndex = 1;
			// 
			// updateLabel
			// 
			this.updateLabel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.updateLabel.Location = new System.Drawing.Point(5, 13);
			this.updateLabel.Name = "updateLabel";
			this.updateLabel.Size = new System.Drawing.Size(290, 33);
			this.updateLabel.TabIndex = 0;
			this.updateLabel.Text = "FeedGarner has found the following feeds. Please select the one(s) you wish to su" +
				"bscribe to.";
			// 
			// selectButton
			// 
			this.selectButton.BackColor = System.Drawing.SystemColors.Control;
			this.selectButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.selectButton.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.selectButton.Location = new System.Drawing.Point(41, 220);
			this.selectButton.Name = "selectButton";
			this.selectButton.Size = new System.Drawing.Size(90, 23);
			this.selectButton.TabIndex = 2;
			this.selectButton.Text = "&Select All";
			this.selectButton.Click += new System.EventHandler(this.OnSelectAll);
			// 
			// RssAutodiscoveryForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(314, 284);
			this.ControlBox = false;
			this.Controls.Add(this.panel);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "RssAutodiscoveryForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Feeds Discovered";
			this.panel.ResumeLayout(false);
			this.feedGroupBox.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		private void OnOK(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
			Close();
		}

		private void OnSelectAll(object sender, EventArgs e)
		{
			// The checking is done in the loop's increment step, which also advances i.
			for (int i = 0; i < feedBox.Items.Count; feedBox.SetItemChecked(i++, true))
				;
		}

		private void OnUnselectAll(object sender, EventArgs e)
		{
			for (int i = 0; i < feedBox.Items.Count; feedBox.SetItemChecked(i++, false))
				;
		}
	}
}
