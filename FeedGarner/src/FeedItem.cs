using System;

namespace FeedGarner.src
{
	/// <summary>
	/// The FeedItem class
	/// </summary>
	public class FeedItem
	{
		private Feed feed;
		private string title;
		private string link;
		private DateTime pubDate;
		private FeedItemStatus status;

		/// <summary>
		/// Used by the list box to draw each row, so a null title draws an empty row.
		/// </summary>
		public override string ToString()
		{
			return title;
		}

		#region Properties

		/// <summary>
		/// Feed that this item belongs to
		/// </summary>
		public Feed Feed
		{
			get { return feed; }
			set { feed = value; }
		}

		/// <summary>
		/// Title of this item
		/// </summary>
		public string Title
		{
			get { return title; }
			set { title = value; }
		}

		/// <summary>
		/// URL of this item
		/// </summary>
		public string Link
		{
			get { return link; }
			set { link = value; }
		}

		/// <summary>
		/// Published date
		/// </summary>
		public DateTime PubDate
		{
			get { return pubDate; }
			set { pubDate = value; }
		}

		/// <summary>
		/// Status of this item
		/// </summary>
		public FeedItemStatus Status
		{
			get { return status; }
			set { status = value; }
		}

		#endregion

		#region Status related functions

		/// <summary>
		/// Check if this item has a particular status
		/// </summary>
		/// <param name="status">Status in question</param>
		/// <returns>true if this item has the status</returns>
		public bool IsStatusSet(FeedItemStatus status)
		{
			// True only when every bit of the given status is set; a combined value needs all of
			// its flags.
			return (this.status & status) == status;
		}

		/// <summary>
		/// Set or toggle the status of this item
		/// </summary>
		/// <param name="status">New status of this item</param>
		/// <returns>true if status modified successfully, false otherwise</returns>
		public bool SetStatus(FeedItemStatus status)
		{
			// Protected items refuse deletion; nothing changes and callers must treat false as
			// "skip".
			if (status == FeedItemStatus.Deleted && IsStatusSet(FeedItemStatus.Protected))
				return false;

			// changeUnread = +1 if flagging this item Unread causes a net increase in this.feed.Unread, -1 for decrease, 0 for no change
			int changeUnread = 0;
			bool isUnread = IsStatusSet(FeedItemStatus.Unread);
			if (!isUnread && (status == FeedItemStatus.Unread))
			{
				changeUnread = +1;
			}
			else if (isUnread)
			{
				// An unread item loses its unread count when it is marked read (Unread toggled
				// off) or deleted, and gets it back when its deletion is toggled off.
				if ((status == FeedItemStatus.Deleted) && IsStatusSet(FeedItemStatus.Deleted))
				{
					changeUnread = +1;
				}
				else if ((status == FeedItemStatus.Unread) || (status == FeedItemStatus.Deleted))
				{
					changeUnread = -1;
				}
			}

			// increment or decrement unread counter for parent feed & category
			if (changeUnread != 0)
			{
				// Feed and category counters are saved before the item; a failure after this point
				// leaves counters and item out of step.
				this.feed.Unread += changeUnread;
				FeedMapper.Save(this.feed);
				this.feed.Category.Unread += changeUnread;
				FeedCategoryMapper.Save(this.feed.Category);
			}

			// toggle status of this item
			if (IsStatusSet(status))
				this.Status &= ~status;
			else
				this.status |= status;

			// Toggles: calling twice with the same flag restores the old status, e.g. Unread twice
			// leaves the counters unchanged overall.
			FeedItemMapper.Save(this);
			return true;
		}

		#endregion
	}
}
