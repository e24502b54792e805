/*
 * Reads and writes FeedCategory objects in the db4o object container returned by
 * DatabaseManager.GetSession. Every method catches any exception, logs its message only when
 * logging is enabled in settings, and returns a fallback instead of throwing: an empty list,
 * false, or null. Create builds on Find and Save, so an existing category is returned rather than
 * stored twice.
 */
using System;
using System.Collections;
using com.db4o;
using com.db4o.query;

namespace FeedGarner.src
{
	public class FeedCategoryMapper
	{
		public static ArrayList Find(string name)
		{
			ArrayList categories = new ArrayList();
			try
			{
				ObjectContainer session = DatabaseManager.GetSession();
				Query query = session.query();
				query.constrain(typeof(FeedCategory));
				if (name != null)
				{
					// A null name returns every stored category; otherwise only those whose name
					// field equals it.
					query.descend("name").constrain(name);
				}
				// Ordering by the name field means callers receive categories alphabetically.
				query.descend("name").orderAscending();
				ObjectSet result = query.execute();
				while (result.hasNext())
				{
					categories.Add(result.next());
				}
			}
			catch (Exception ex)
			{
				if(Settings.GetSettings.UseLog)
				{
					ErrorLog.Log("FeedCategoryMapper.Find", ex.Message);
				}
			}
			return categories;
		}

		public static bool Exists(FeedCategory category)
		{
			bool exists = false;
			try
			{
				ObjectContainer session = DatabaseManager.GetSession();
				Query query = session.query();
				query.constrain(typeof(FeedCategory));
				query.descend("name").constrain(category.Name);
				// If the query throws, exists stays false, which looks the same as "not stored".
				exists = query.execute().size() > 0;
			}
			catch (Exception ex)
			{
				if(Settings.GetSettings.UseLog)
				{
					ErrorLog.Log("FeedCategoryMapper.Exists", ex.Message);
				}
			}
			return exists;
		}

		public static FeedCategory Create(string name)
		{
			FeedCategory category = null;
			try
			{
				ArrayList items = FeedCategoryMapper.Find(name);
				// The first match by name is reused; only when none exists is a new category
				// saved.
				if (items.Count > 0)
				{
					category = (FeedCategory)items[0];
				}
				else
				{
					category = new FeedCategory();
					category.Name = name;
					FeedCategoryMapper.Save(category);
				}
			}
			catch (Exception ex)
			{
				if(Settings.GetSettings.UseLog)
				{
					ErrorLog.Log("FeedCategoryMapper.Create", ex.Message);
				}
			}
			return category;
		}
		
		public static bool Save(FeedCategory category)
		{
			bool result = true;
			try
			{
				ObjectContainer session = DatabaseManager.GetSession();
				// db4o set stores an object the container has not seen, or updates one it already
				// holds.
				session.set(category);
			}
			catch (Exception ex)
			{
				result = false;
				if(Settings.GetSettings.UseLog)
				{
					ErrorLog.Log("FeedCategoryMapper.Save", ex.Message);
				}
			}
			return result;
		}

		public static bool Delete(FeedCategory category)
		{
			bool result = true;
			try
			{
				ObjectContainer session = DatabaseManager.GetSession();
				session.delete(category);
			}
			catch (Exception ex)
			{
				result = false;
				if(Settings.GetSettings.UseLog)
				{
					ErrorLog.Log("FeedCategoryMapper.Delete", ex.Message);
				}
			}
			return result;
		}
	}
}
