using System;
using System.Windows.Forms;
using System.Drawing;
using Qios.DevSuite.Components;
using FormAction = FeedGarner.src.FeedGarner.FormAction;

namespace FeedGarner.src
{
	/// <summary>
	/// List of feed categories. Index 0 always holds a summary string, not a FeedCategory, so casts
	/// must skip it.
	/// </summary>
	public class FeedCategoryBox : SelectionListBox
	{
		private const string AllCategoriesFormat = "All ({0} Categories)";

		private SolidBrush unreadBrush = new SolidBrush(Color.Green);
		private SolidBrush noItemBrush = new SolidBrush(Color.Black);

		private Font font = new Font("Verdana", 8.0f, FontStyle.Regular);

		private MainForm mainForm;

		private QContextMenu contextMenu;
		private QMenuItem addMenuItem;
		private QMenuItem separator1MenuItem;
		private QMenuItem editMenuItem;
		private QMenuItem deleteMenuItem;

		public FeedCategoryBox()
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
			// Assumes the box sits inside a container placed directly on MainForm.
			mainForm = (MainForm)this.Parent.Parent;

			// GUI initialisation
			addMenuItem = new QMenuItem("Add", "");
			separator1MenuItem = new QMenuItem(true);
			editMenuItem = new QMenuItem("Edit", "");
			deleteMenuItem = new QMenuItem("Delete", "");
			contextMenu = new QContextMenu();
			contextMenu.MenuItems.AddRange(new QMenuItem[] {addMenuItem, separator1MenuItem, editMenuItem, deleteMenuItem});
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
					// Selects the right-clicked row so the menu acts on it.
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
			// Index 0 is tested first so the summary string is never cast.
			if (e.Index == 0 || ((FeedCategory)this.Items[e.Index]).Unread == 0)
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

			// Picking a category rebuilds the feed list for it and selects its "All" row.
			mainForm.FeedBox.Populate();
			mainForm.FeedBox.SetSelected(0, true);
		}

		private void OnMenuItemActivated(object sender, QMenuEventArgs e)
		{
			// Retrieve the menu item selection
			int index = this.SelectedIndex;

			// Edit and Delete need index 1 or more since index 0 is the summary row; Add only
			// needs any selection.
			if (e.MenuItem == addMenuItem && index >= 0)
			{
				this.OnAddFeedCategory();
			}
			else if (e.MenuItem == editMenuItem && index > 0)
			{
				this.OnEditFeedCategory();
			}
			else if (e.MenuItem == deleteMenuItem && index > 0)
			{
				this.OnDeleteFeedCategory();
			}
		}

		public void OnAddFeedCategory()
		{
			FeedCategory category = new FeedCategory();
			// Invoke feed category modal form to save a new feed category
			FeedCategoryForm feedCategoryForm = new FeedCategoryForm(FormAction.Add, category);
			if (feedCategoryForm.ShowDialog(this) == DialogResult.OK)
			{
				// The new category is appended, then Sort places it in order and refreshes the
				// count. The selection stays at the old index, not on the new row.
				this.Items.Add(category);
				Sort(this.SelectedIndex);
			}
			feedCategoryForm.Dispose();
		}

		private void OnEditFeedCategory()
		{
			// Retrieve the currently selected item
			FeedCategory category = (FeedCategory)this.SelectedItem;

			// Invoke feed category modal form to save an edited feed category
			FeedCategoryForm feedCategoryForm = new FeedCategoryForm(FormAction.Edit, category);
			if (feedCategoryForm.ShowDialog(this) == DialogResult.OK)
			{
				// Writing the item back makes the list redraw its text after the form changes the
				// name.
				this.Items[this.SelectedIndex] = category;
				Sort(this.SelectedIndex);
			}
			feedCategoryForm.Dispose();
		}

		private void OnDeleteFeedCategory()
		{
			// Retrieve the currently selected item
			int index = this.SelectedIndex;
			FeedCategory category = (FeedCategory)this.SelectedItem;

			// Invoke feed category confirmation modal form to delete a feed category
			FeedCategoryForm feedCategoryForm = new FeedCategoryForm(FormAction.Delete, category);
			if (feedCategoryForm.ShowDialog(this) == DialogResult.OK)
			{
				// Remove the category from the items collection
				this.Items.Remove(category);
				Sort(index);
				// The scheduler is rebuilt so it no longer updates, and so stores again, deleted feeds.
				mainForm.Scheduler.Initialise();
			}
			feedCategoryForm.Dispose();
		}

		public void Sort(int index)
		{
			this.BeginUpdate();
			// The summary row is taken out so it stays at the top and not in sorted order.
			this.Items.RemoveAt(0);
			// Sorted is set then cleared to sort once; while it stays true, inserting the summary
			// at index 0 would not keep it there.
			this.Sorted = true;
			this.Sorted = false;
			this.Items.Insert(0, string.Format(FeedCategoryBox.AllCategoriesFormat, this.Items.Count));
			// If the removed row was last, the row above it is selected.
			this.SetSelected(index < this.Items.Count ? index : index - 1, true);
			this.EndUpdate();
		}

		public void Populate()
		{
			// Refresh the category box
			this.BeginUpdate();
			this.Items.Clear();

			// Find existing categories
			System.Collections.ArrayList categories = FeedCategoryMapper.Find(null);
			if (categories.Count > 0)
			{
				// Populate the category box with existing categories
				foreach (FeedCategory category in categories)
				{
					this.Items.Add(category);
				}
			}
			else
			{
				// Create a default category
				FeedCategory category = FeedCategoryMapper.Create(FeedGarner.SubscribedCategoryName);
				this.Items.Add(category);
			}
			// The count excludes the summary row itself.
			this.Items.Insert(0, string.Format(FeedCategoryBox.AllCategoriesFormat, this.Items.Count));
			this.EndUpdate();
		}
	}
}
