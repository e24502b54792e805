using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using Qios.DevSuite.Components;
using FormAction = FeedGarner.src.FeedGarner.FormAction;

namespace FeedGarner.src
{
	/// <summary>
	/// List of the feeds in the chosen category. Index 0 always holds a summary string, not a Feed,
	/// so every cast of an item to Feed must skip index 0.
	/// </summary>
	public class FeedBox : SelectionListBox
	{
		private const string AllFeedsFormat = "All ({0} Feeds)";

		private SolidBrush unreadBrush = new SolidBrush(Color.Green);
		private SolidBrush noItemBrush = new SolidBrush(Color.Black);

		private Font font = new Font("Verdana", 8.0f, FontStyle.Regular);

		private MainForm mainForm;

		private QContextMenu contextMenu;
		private QMenuItem addMenuItem;
		private QMenuItem separator1MenuItem;
		private QMenuItem editMenuItem;
		private QMenuItem updateMenuItem;
		private QMenuItem deleteMenuItem;

		public FeedBox()
		{
			// This will ensure proper redraws when the control is resized.
			this.ResizeRedraw = true;
			// This property must be set if we are doing owner drawing.
			this.DrawMode = DrawMode.OwnerDrawFixed;
			// Add the DrawItem event handler.
			this.DrawItem += new DrawItemEventHandler(OnDrawItem);
		}

		public void Initialise()
		{
			// Assumes the box sits inside a container placed directly on MainForm; any other
			// nesting makes this cast fail.
			mainForm = (MainForm)this.Parent.Parent;

			// GUI initialisation
			addMenuItem = new QMenuItem("Add", "Add a feed");
			separator1MenuItem = new QMenuItem(true);
			editMenuItem = new QMenuItem("Edit", "");
			updateMenuItem = new QMenuItem("Update", "");
			deleteMenuItem = new QMenuItem("Delete", "");
			contextMenu = new QContextMenu();
			contextMenu.MenuItems.AddRange(new QMenuItem[] {addMenuItem, separator1MenuItem, editMenuItem, updateMenuItem, deleteMenuItem});
			contextMenu.MenuItemActivated += new QMenuEventHandler(OnMenuItemActivated);
			contextMenu.SuppressDefaultContextMenu = true;
			contextMenu.Configuration.AnimateMenu = false;
			contextMenu.Configuration.InheritWindowsSettings = true;
			contextMenu.AddListener(this);
		}
		
		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Popup context menu
			if (e.Button == MouseButtons.Right)
			{
				int index = this.IndexFromPoint(e.X, e.Y);
				if (index >= 0)
				{
					// Selecting the row under the cursor first lets the context menu act on the
					// clicked feed rather than on the old selection.
					this.SetSelected(index, true);
				}			
			}
			base.OnMouseDown(e);
		}

		private void OnDrawItem(object sender, DrawItemEventArgs e)
		{
			// Validate index
			if (e.Index < 0)
			{
				return;
			}

			// Draw the background
			e.DrawBackground();
			// Draw the focus rectangle if necessary
			e.DrawFocusRectangle();
			// Set the appropriate brush colour
			SolidBrush brush;
			// Index 0 is the summary string and is checked first so the Feed cast never runs on
			// it.
			if (e.Index == 0 || ((Feed)this.Items[e.Index]).Unread == 0)
			{
				brush = noItemBrush;
			}	
			else
			{
				brush = unreadBrush;
			}
			// Draw the item
			e.Graphics.DrawString(this.Items[e.Index].ToString(), font, brush, e.Bounds);
		}
		
		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			// Validate index
			if (this.SelectedIndex < 0)
			{
				return;
			}

			// Picking a feed repopulates the item list and selects its first row; an empty item
			// list would make SetSelected(0) throw.
			mainForm.ItemBox.Populate();
			mainForm.ItemBox.SetSelected(0, true);
		}

		private void OnMenuItemActivated(object sender, QMenuEventArgs e)
		{
			// Retrieve the menu item selection
			int index = this.SelectedIndex;

			// Add and Update only need some row selected, the summary included; Edit and Delete
			// need index 1 or more because the summary row is not a Feed.
			if (e.MenuItem == addMenuItem && index >= 0)
			{
				this.OnAddFeed();
			}
			else if (e.MenuItem == editMenuItem && index > 0)
			{
				this.OnEditFeed();
			}
			else if (e.MenuItem == updateMenuItem && index >= 0)
			{
				this.OnUpdateFeed();
			}
			else if (e.MenuItem == deleteMenuItem && index > 0)
			{
				this.OnDeleteFeed();
			}
		}

		public void OnAddFeed()
		{
			Feed feed = new Feed();

			// Invoke feed modal form to save a new feed
			FeedForm feedForm = new FeedForm(FormAction.Add, feed);
			if (feedForm.ShowDialog(this) == DialogResult.OK)
			{
				// The scheduler is rebuilt so it sees the new or changed feed; reselecting the
				// current category then rebuilds this list through its selection handler.
				mainForm.Scheduler.Initialise();
				mainForm.CategoryBox.SetSelected(mainForm.CategoryBox.SelectedIndex, true);
			}
			feedForm.Dispose();
		}

		private void OnEditFeed()
		{
			// Retrieve the currently selected item
			Feed feed = (Feed)this.SelectedItem;

			// Invoke feed modal form to save an edited feed
			FeedForm feedForm = new FeedForm(FormAction.Edit, feed);
			if (feedForm.ShowDialog(this) == DialogResult.OK)
			{
				mainForm.Scheduler.Initialise();
				mainForm.CategoryBox.SetSelected(mainForm.CategoryBox.SelectedIndex, true);
			}
			feedForm.Dispose();
		}

		private void OnDeleteFeed()
		{
			// Retrieve the currently selected item
			int index = this.SelectedIndex;
			Feed feed = (Feed)this.SelectedItem;

			// Invoke feed confirmation modal form to delete a feed
			FeedForm feedForm = new FeedForm(FormAction.Delete, feed);
			if (feedForm.ShowDialog(this) == DialogResult.OK)
			{
				// Remove the feed from the items collection
				this.Items.Remove(feed);
				// Sort runs before the category is reselected, which repopulates this list anyway.
				Sort(index);

				mainForm.Scheduler.Initialise();
				mainForm.CategoryBox.SetSelected(mainForm.CategoryBox.SelectedIndex, true);
			}
			feedForm.Dispose();
		}

		private void OnUpdateFeed()
		{
			// Update the currently selected feed
			mainForm.OnEditUpdateFeed();
		}

		public void Sort(int index)
		{
			// Refresh the item box
			this.BeginUpdate();
			// The summary row is taken out first so it is not sorted among the feeds, and is added
			// back with the new count.
			this.Items.RemoveAt(0);
			// Switching Sorted on sorts the current items once; switching it off again keeps later
			// inserts, such as the summary at index 0, where they are put.
			this.Sorted = true;
			this.Sorted = false;
			this.Items.Insert(0, string.Format(FeedBox.AllFeedsFormat, this.Items.Count));
			// After removing the last row the old index is past the end, so the row above is
			// selected instead. With 3 feeds plus summary, deleting index 3 leaves 3 rows and
			// selects index 2.
			this.SetSelected(index < this.Items.Count ? index : index - 1, true);
			this.EndUpdate();
		}

		public void Populate()
		{
			this.BeginUpdate();
			this.Items.Clear();

			// Retrieve the currently selected item
			FeedCategory category = null;
			// Index 0 means the "All" summary row, so category stays null and FeedMapper.Find is
			// called with null.
			if (mainForm.CategoryBox.SelectedIndex > 0)
			{
				category = (FeedCategory)mainForm.CategoryBox.SelectedItem;
			}

			// Populate the feed box with feeds
			ArrayList items = FeedMapper.Find(category);
			foreach (Feed item in items)
			{
				this.Items.Add(item);
			}
			// The summary counts only the feeds, because it is inserted after they are added.
			this.Items.Insert(0, string.Format(FeedBox.AllFeedsFormat, this.Items.Count));
			this.EndUpdate();
		}
	}
}
