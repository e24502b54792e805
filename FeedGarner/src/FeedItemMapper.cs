using System;
using System.Collections;

using com.db4o;
using com.db4o.query;

namespace FeedGarner.src
{
	/// <summary>
	/// The FeedItemMapper class
	/// </summary>
	public class FeedItemMapper
	{
		/// <summary>
		/// Find feeditems from a category that are not deleted (or normal feed items)
		/// </summary>
		/// <param name="category">Category of the item</param>
		/// <returns>ArrayList of normal feeditems</returns>
		public static ArrayList Find(FeedCategory category)
		{
			// Excludes items whose Deleted flag is set; all categories when category is null.
			return Find(category, FeedItemStatus.Deleted, false);
		}

		/// <summary>
		/// Find feeditems from a specific category with a specific status
		/// </summary>
		/// <param name="category">Category of the items, null if not specified</param>
		/// <param name="status">Feeditem status</param>
		/// <returns>ArrayList of FeedItem</returns>
		public static ArrayList Find(FeedCategory category, FeedItemStatus status, bool equals)
		{
			// Errors are logged and an empty or partial list is returned, never an exception.
			ArrayList items = new ArrayList();
			try
			{
				ObjectContainer session = DatabaseManager.GetSession();
				Query query = session.query();
				query.constrain(typeof(FeedItem));
				query.constrain(new StatusEvaluation(status, equals));
				if (category != null)
				{
					// Categories are matched by name, so two categories with one name share their
					// items.
					query.descend("feed").descend("category").descend("name").constrain(category.Name);
				}
				query.descend("pubDate").orderDescending();

				ObjectSet objs = query.execute();
				while (objs.hasNext())
				{
					items.Add(objs.next());
				}
			}
			catch (Exception ex)
			{
				if (Settings.GetSettings.UseLog)
					ErrorLog.Log("FeedItemMapper.FindByFeedCategory", ex.Message);
			}

			return items;
		}

		/// <summary>
		/// Find all normal feeditems from a feed
		/// </summary>
		/// <param name="feed">Feed containing these item</param>
		/// <returns>ArrayList of normal FeedItems</returns>
		public static ArrayList Find(Feed feed)
		{
			// Items are tied to their feed through the feed link, not object identity.
			return Find(feed, FeedItemStatus.Deleted, false);
		}

		/// <summary>
		/// Find feeditems from a feed with a specific status
		/// </summary>
		/// <param name="feed">Feed containing these item</param>
		/// <param name="status">Feeditem status</param>
		/// <returns>ArrayList of FeedItem</returns>
		public static ArrayList Find(Feed feed, FeedItemStatus status, bool equals)
		{
			ArrayList items = new ArrayList();
			try
			{
				ObjectContainer session = DatabaseManager.GetSession();
				Query query = session.query();
				query.constrain(typeof(FeedItem));
				query.constrain(new StatusEvaluation(status, equals));
				query.descend("feed").descend("link").constrain(feed.Link);
				query.descend("pubDate").orderDescending();

				ObjectSet objs = query.execute();
				while (objs.hasNext())
				{
					items.Add(objs.next());
				}
			}
			catch (Exception ex)
			{
				if (Settings.GetSettings.UseLog)
					ErrorLog.Log("FeedItemMapper.FindByFeed", ex.Message);
			}

			return items;
		}

		/// <summary>
		/// Find all feeditems with description words, sorted by descending date
		/// </summary>
		/// <param name="words">Words from the search box</param>
		/// <returns>ArrayList of FeedItem</returns>
		public static ArrayList Find(string[] words)
		{
			// Searches the description objects and returns their items, newest first.
			ArrayList items = new ArrayList();
			try
			{
				ObjectContainer session = DatabaseManager.GetSession();
				Query query = session.query();
				query.constrain(typeof(FeedItemDescription));
				query.constrain(new DescriptionEvaluation(words));
				query.descend("item").descend("pubDate").orderDescending();

				ObjectSet objs = query.execute();
				while (objs.hasNext())
				{
					items.Add(((FeedItemDescription)objs.next()).Item);
				}
			}
			catch (Exception ex)
			{
				if (Settings.GetSettings.UseLog)
					ErrorLog.Log("FeedItemMapper.FindByText", ex.Message);
			}

			return items;
		}

		/// <summary>
		/// Find feeditems that have published date older than a particular date
		/// </summary>
		/// <param name="feed">Feed containing these item</param>
		/// <param name="dateTime">Upper limit to search for</param>
		/// <returns>ArrayList of FeedItem</returns>
		public static ArrayList Find(Feed feed, DateTime dateTime)
		{
			ArrayList items = new ArrayList();
			try
			{
				ObjectContainer session = DatabaseManager.GetSession();
				Query query = session.query();
				query.constrain(typeof(FeedItem));
				Constraint linkConstraint = query.descend("feed").descend("link").constrain(feed.Link);
				// Strictly older than dateTime, and only for this feed's link.
				query.descend("pubDate").constrain(dateTime).smaller().and(linkConstraint);
				ObjectSet objs = query.execute();
				while (objs.hasNext())
				{
					items.Add(objs.next());
				}
			}
			catch (Exception ex)
			{
				if (Settings.GetSettings.UseLog)
					ErrorLog.Log("FeedItemMapper.FindByDateTime", ex.Message);
			}

			return items;
		}

		/// <summary>
		/// Check if an item exists in the database
		/// </summary>
		/// <param name="item">Feeditem in question</param>
		/// <returns>true if exists, false otherwise</returns>
		public static bool Exists(FeedItem item)
		{
			// An item is identified by feed link plus title; two items with the same title in one
			// feed count as one.
			bool exists = false;
			try
			{
				ObjectContainer session = DatabaseManager.GetSession();
				Query query = session.query();
				query.constrain(typeof(FeedItem));
				Constraint linkConstraint = query.descend("feed").descend("link").constrain(item.Feed.Link);
				query.descend("title").constrain(item.Title).and(linkConstraint);
				exists = (query.execute().size() > 0);
			}
			catch (Exception ex)
			{
				if (Settings.GetSettings.UseLog)
					ErrorLog.Log("FeedItemMapper.Exists", ex.Message);
			}

			return exists;
		}

		/// <summary>
		/// Save an item to the database
		/// </summary>
		/// <param name="item">Feeditem to be saved</param>
		/// <returns>true if save succesfully, false otherwise</returns>
		public static bool Save(FeedItem item)
		{
			bool saved = true;
			try
			{
				ObjectContainer session = DatabaseManager.GetSession();
				session.set(item);
			}
			catch (Exception ex)
			{
				saved = false;
				if (Settings.GetSettings.UseLog)
					ErrorLog.Log("FeedItemMapper.Save", ex.Message);
			}

			return saved;
		}

		/// <summary>
		/// Delete an item from the database
		/// </summary>
		/// <param name="item">Feeditem to be deleted</param>
		/// <returns>true if deleted succesfully, false otherwise</returns>
		public static bool Delete(FeedItem item)
		{
			bool deleted = true;
			try
			{
				ObjectContainer session = DatabaseManager.GetSession();

				// First delete the enclosures of this item
				ArrayList enclosures = EnclosureMapper.Find(item);
				foreach (Enclosure enclosure in enclosures)
				{
					EnclosureMapper.Delete(enclosure);
				}

				// Then delete description and this item
				FeedItemDescription description = FeedItemDescriptionMapper.Find(item);
				FeedItemDescriptionMapper.Delete(description);
				session.delete(item);
			}
			catch (Exception ex)
			{
				deleted = false;
				if (Settings.GetSettings.UseLog)
					ErrorLog.Log("FeedItemMapper.Delete", ex.Message);
			}

			return deleted;
		}
	}

	/// <summary>
	/// Member class for matching Status
	/// </summary>
	public class StatusEvaluation : Evaluation, j4o.io.Serializable
	{
		private bool equals;
		private FeedItemStatus status;

		public StatusEvaluation(FeedItemStatus status, bool equals)
		{	
			this.status = status;
			this.equals = equals;
		}

		/// <summary>
		/// Runs for each stored item; with equals false it keeps items lacking every given flag.
		/// </summary>
		public void evaluate(Candidate candidate)
		{
			FeedItem item = (FeedItem)candidate.getObject();
			candidate.include(item.IsStatusSet(this.status) == equals);
		}
	}

	/// <summary>
	/// Member class for matching words inside a text
	/// </summary>
	public class DescriptionEvaluation : Evaluation, j4o.io.Serializable
	{
		private Array words;

		/// <summary>
		/// Words are lowercased once here; the text is lowercased per candidate so matching ignores
		/// case.
		/// </summary>
		public DescriptionEvaluation(string[] words)
		{	
			this.words = Array.CreateInstance(typeof(string), words.Length);
			for (int j = 0; j < words.Length; j++)
			{
				this.words.SetValue(words[j].ToLower(), j);
			}
		}

		/// <summary>
		/// Every word must appear in either the title or the description; an empty word list
		/// matches all.
		/// </summary>
		public void evaluate(Candidate candidate)
		{
			bool allWordsMatched = true;

			FeedItemDescription itemDescription = (FeedItemDescription)candidate.getObject();
			foreach (string word in words)
			{
				if ((itemDescription.Item.Title.ToLower().IndexOf(word) < 0) &&
					(itemDescription.Description.ToLower().IndexOf(word) < 0))
				{
					allWordsMatched = false;
					break;
				}
			}

			candidate.include(allWordsMatched);
		}
	}
}
