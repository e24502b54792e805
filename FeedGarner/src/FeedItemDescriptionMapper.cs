using System;

using com.db4o;
using com.db4o.query;

namespace FeedGarner.src
{
	/// <summary>
	/// The FeedItemDescriptionMapper class
	/// </summary>
	public class FeedItemDescriptionMapper
	{
		/// <summary>
		/// Find the correspondent feeditem description for an item
		/// </summary>
		/// <param name="item">The feeditem in question</param>
		/// <returns>FeedItemDescription if found, null otherwise</returns>
		public static FeedItemDescription Find(FeedItem item)
		{
			ObjectContainer session = null;
			
			FeedItemDescription description = null;
			
			try
			{
				session = DatabaseManager.GetSession();

				Query query = session.query();
				query.constrain(typeof(FeedItemDescription));
				// Matched by feed link and item title, the same key used by FeedItemMapper.Exists.
				query.descend("item").descend("feed").descend("link").constrain(item.Feed.Link);
				query.descend("item").descend("title").constrain(item.Title);
				ObjectSet objs = query.execute();
				// next() on an empty result throws; the catch then leaves description null. With
				// duplicates, the first match is returned.
				description = (FeedItemDescription)objs.next();
			}
			catch (Exception ex)
			{
				if (Settings.GetSettings.UseLog)
					ErrorLog.Log("FeedItemDescriptionMapper.FindByFeedItem", ex.Message);
			}

			return description; 
		}

		/// <summary>
		/// Save the feeditem description
		/// </summary>
		/// <param name="description">FeedItemDescription to be saved</param>
		/// <returns>true if save successfully, false otherwise</returns>
		public static bool Save(FeedItemDescription description)
		{
			bool saved = true;
			ObjectContainer session = null;

			try
			{
				session = DatabaseManager.GetSession();

				// Stores the description and, depending on db4o settings, the item it references.
				session.set(description);
			}
			catch (Exception ex)
			{
				saved = false;
				if (Settings.GetSettings.UseLog)
					ErrorLog.Log("FeedItemDescriptionMapper.Save", ex.Message);
			}

			return saved;
		}

		/// <summary>
		/// Delete a feeditem description
		/// </summary>
		/// <param name="description">FeedItemDescription to be deleted</param>
		/// <returns>true if deleted successfully, false otherwise</returns>
		public static bool Delete(FeedItemDescription description)
		{
			bool deleted = true;
			ObjectContainer session = null;

			try
			{
				session = DatabaseManager.GetSession();

				// Only the description is removed; its item stays stored.
				session.delete(description);
			}
			catch (Exception ex)
			{
				deleted = false;
				if (Settings.GetSettings.UseLog)
					ErrorLog.Log("FeedItemDescriptionMapper.Delete", ex.Message);
			}

			return deleted;
		}
	}
}
