/*
 * Holds a category's name and unread count for display in a list.
 */
namespace FeedGarner.src
{
	public class FeedCategory
	{
		private string name;
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		private int unread;
		public int Unread
		{
			get { return unread; }
			set { unread = value; }
		}

		public FeedCategory()
		{
		}

		public override string ToString()
		{
			// For example, Name "News" with Unread 3 gives "News (3)", and with Unread 0 gives
			// "News".
			return this.Name + (this.Unread == 0 ? "" : " (" + this.Unread + ")");
		}
	}
}
