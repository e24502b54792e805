using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Qios.DevSuite.Components;

namespace FeedGarner.src
{
	/// <summary>
	/// The FeedItemBox class
	/// </summary>
	public class FeedItemBox : SelectionListBox
	{
		/// <summary>
		/// Row 0 always holds this count string, not a FeedItem.
		/// </summary>
		private const string AllItemsFormat = "({0} Items)";

		private MainForm mainForm;
		private QContextMenu contextMenu;
		private QMenuItem readMenuItem;
		private QMenuItem protectedMenuItem;
		private QMenuItem deletedMenuItem;
		private SolidBrush readItemBrush = new SolidBrush(Color.Black);
		private SolidBrush unreadItemBrush = new SolidBrush(Color.Green);
		private SolidBrush protectedItemBrush = new SolidBrush(Color.DarkBlue);
		private Font font = new Font("Verdana", 8, FontStyle.Regular);

		public FeedItemBox()
		{
			this.ResizeRedraw = true;
			DrawMode = DrawMode.OwnerDrawFixed;
			DrawItem += new DrawItemEventHandler(this.OnDrawItem);
		}

		public void Initialise()
		{
			// Assumes the list box sits inside a container placed directly on MainForm; call after
			// the control is parented.
			mainForm = (MainForm)this.Parent.Parent;

			// create context menu
			readMenuItem = new QMenuItem("Toggle Read/Unread", "");
			protectedMenuItem = new QMenuItem("Toggle Protected/Unprotected", "");
			deletedMenuItem = new QMenuItem("Delete", "");
			contextMenu = new QContextMenu();
			contextMenu.MenuItems.AddRange(new QMenuItem[]{readMenuItem, protectedMenuItem, deletedMenuItem});
			contextMenu.MenuItemActivated += new QMenuEventHandler(this.OnMenuItemActivated);
			contextMenu.SuppressDefaultContextMenu = true;
			contextMenu.Configuration.AnimateMenu = false;
			contextMenu.Configuration.InheritWindowsSettings = true;
			contextMenu.AddListener(this);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// select the item under the cursor before the context menu appears
			if (e.Button == System.Windows.Forms.MouseButtons.Right)
			{
				// IndexFromPoint returns a negative value when no row is under the cursor.
				int index = this.IndexFromPoint(e.X, e.Y);
				if (index >= 0)
				{
					SetSelected(index, true);
				}
			}

			base.OnMouseDown (e);
		}

		private void OnDrawItem(object sender, DrawItemEventArgs e)
		{
			if (e.Index < 0)
				return;

			// default to read brush
			SolidBrush brush = readItemBrush;

			// Row 0 is the count header and is drawn with the read brush.
			if (e.Index != 0)
			{
				// normal mode, we have to do this check 'coz Items[0] isn't a FeedItem
				FeedItem item = (FeedItem)this.Items[e.Index];
				
				if (item.IsStatusSet(FeedItemStatus.Unread))
				{
					brush = unreadItemBrush;
				}
				else if (item.IsStatusSet(FeedItemStatus.Protected))
				{
					brush = protectedItemBrush;
				}
			}

			e.DrawBackground();
			e.DrawFocusRectangle();
			e.Graphics.DrawString(this.Items[e.Index].ToString(), font, brush, e.Bounds);
		}

		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			if (SelectedIndex < 0)
				return;
		
			// Selecting the header row shows no description but still refreshes the enclosure
			// list.
			if (SelectedIndex > 0)
			{
				FeedItem item = (FeedItem)SelectedItem;
				mainForm.RenderDescription(item, FeedItemDescriptionMapper.Find(item));
				if (item.IsStatusSet(FeedItemStatus.Unread))
				{
					// Opening an unread item toggles its Unread flag off.
					SetStatus(FeedItemStatus.Unread);
				}
			}

			mainForm.EnclosureWindow.Populate();
		}

		private void OnMenuItemActivated(Object sender, QMenuEventArgs e)
		{
			// We need to check if SelectedIndex is valid, since in multi-select mode, 
			// the SelectedIndex <= 0, even if we have many items selected
			if (SelectedIndex < 0)
				return;

			if (e.MenuItem == readMenuItem)
			{
				SetStatus(FeedItemStatus.Unread);
			}
			else if (e.MenuItem == protectedMenuItem)
			{
				SetStatus(FeedItemStatus.Protected);
			}
			else if (e.MenuItem == deletedMenuItem)
			{
				SetStatus(FeedItemStatus.Deleted);
			}
		}

		private void SetStatus(FeedItemStatus status)
		{
			// Start block repainting until end of update
			BeginUpdate();

			// Since we have a multi-select listbox now, use this instead
			int startIndex;
			int endIndex;
			// Selecting the header row applies the action to every item in the list.
			if (SelectedIndex != 0)
			{
				startIndex = endIndex = SelectedIndex;
			}
			else
			{
				// We ignore first item, it's no use
				startIndex = 1;
				endIndex = Items.Count - 1;
			}

			// Iterate from endIndex downto startIndex for removal
			// Else, if Deleted, and remove from startIndex upto endIndex we can't see the last deleted item(s)
			for (int i = endIndex; i >= startIndex; i--)
			{
				FeedItem item = (FeedItem)this.Items[i];

				// go to next item if flag didn't set
				if (!item.SetStatus(status)) 
					continue;

				// remove selected item from listbox for certain actions
				if (status == FeedItemStatus.Deleted)
				{
					Items.Remove(item);
				}
			}

			if (status == FeedItemStatus.Deleted)
			{
				// The header is rebuilt so its count excludes itself: Items.Count is taken after
				// removing it.
				Items.RemoveAt(0);
				Items.Insert(0, string.Format(AllItemsFormat, Items.Count));
				// Selects the row that took the deleted one's place, or the one before it if the
				// last was removed.
				SetSelected(startIndex < Items.Count ? startIndex : startIndex - 1, true);
			}

			EndUpdate();

			// Counters in the category and feed boxes change with the status, so they are redrawn.
			mainForm.CategoryBox.Refresh();
			mainForm.FeedBox.Refresh();
			this.Refresh();
		}

		public void Populate()
		{
			ArrayList items = null;

			// Start block repainting until end of update
			BeginUpdate();

			// retrieve items
			Items.Clear();
			Feed feed = null;
			// Index 0 in the feed and category boxes means no specific selection; a feed wins over
			// a category.
			if (mainForm.FeedBox.SelectedIndex > 0)
			{
				feed = (Feed)mainForm.FeedBox.SelectedItem;
			}

			if (feed != null)
			{
				items = FeedItemMapper.Find(feed);
			}
			else
			{
				FeedCategory category = null;
				if (mainForm.CategoryBox.SelectedIndex > 0)
				{
					category = (FeedCategory)mainForm.CategoryBox.SelectedItem;
				}

				items = FeedItemMapper.Find(category);
			}

			foreach(FeedItem item in items)
			{
				Items.Add(item);
			}

			// update counter
			mainForm.CategoryBox.Refresh();
			mainForm.FeedBox.Refresh();
			// Header is inserted last so its count covers only items.
			Items.Insert(0, string.Format(AllItemsFormat, Items.Count));

			EndUpdate();
		}
	}
}
