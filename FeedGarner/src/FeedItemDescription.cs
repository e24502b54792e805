namespace FeedGarner.src
{
	/// <summary>
	/// The FeedItemDescription class
	/// </summary>
	public class FeedItemDescription
	{
		/// <summary>
		/// Kept apart from FeedItem so item lists load without the description text.
		/// </summary>
		private FeedItem item;
		private string description;

		#region Properties

		/// <summary>
		/// Item assoiciated with this description
		/// </summary>
		public FeedItem Item
		{
			get { return item; }
			set { item = value; }
		}

		/// <summary>
		/// HTML description of associated item
		/// </summary>
		public string Description
		{
			get { return description; }
			set { description = value; }
		}

		#endregion
	}
}
