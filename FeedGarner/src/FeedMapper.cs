/*
 * Finds, checks, saves and deletes Feed objects through the shared container. Find returns a
 * category's feeds sorted by title, and Exists tests whether a feed with the same link is stored.
 * Delete removes a feed's items through FeedItemMapper before removing the feed itself. Errors are
 * logged and turned into an empty list or a false return.
 */
using System;
using System.Collections;

namespace FeedGarner.src
{
    public class FeedMapper
    {
        public static ArrayList Find(FeedCategory category)
        {
            com.db4o.ObjectContainer session = null;
            ArrayList feeds = new ArrayList();

            try
            {
                session = DatabaseManager.GetSession();

                com.db4o.query.Query query = session.query();
                query.constrain(typeof(Feed));

                // A null category applies no filter and returns every feed.
                if (category != null)
                    query.descend("category").descend("name").constrain(category.Name);
                
                // Results come back in ascending title order, which is the order the list boxes
                // receive.
                query.descend("title").orderAscending();

                com.db4o.ObjectSet result = query.execute();
                while (result.hasNext())
                    feeds.Add(result.next());
            }
            catch (Exception e)
            {
                if (Settings.GetSettings.UseLog)
                    ErrorLog.Log("FeedMapper.FindByFeedCategory", e.Message);
            }

            return feeds;
        }

        public static bool Exists(Feed feed)
        {
            bool retVal = false;
            
            try
            {
                com.db4o.ObjectContainer session = DatabaseManager.GetSession();
                com.db4o.query.Query query = session.query();
                query.constrain(typeof(Feed));
                // Duplicates are detected by link value alone, so a different object with the same
                // link counts as existing.
                query.descend("link").constrain(feed.Link);
  
                // After an error Exists returns false, the same as when no match is found.
                retVal = query.execute().size() > 0;
            }
            catch (Exception e)
            {
                if (Settings.GetSettings.UseLog)
                    ErrorLog.Log("FeedMapper.Exists", e.Message);
            }

            return retVal;
        }

        public static bool Save(Feed feed)
        {
            bool retVal = true;
            com.db4o.ObjectContainer session = null;

            try
            {
                session = DatabaseManager.GetSession();
                // The feed is stored or updated, but not committed.
                session.set(feed);
            }
            catch (Exception e)
            {
                retVal = false;

                if (Settings.GetSettings.UseLog)
                    ErrorLog.Log("FeedMapper.Save", e.Message);
            }

            return retVal;
        }

        public static bool Delete(Feed feed)
        {
            bool retVal = true;
            com.db4o.ObjectContainer session = null;

            try
            {
                session = DatabaseManager.GetSession();

                // Items are removed before the feed so none is left pointing at a deleted feed;
                // FeedItemMapper.Delete's result is ignored, so a failed item delete does not stop
                // the feed delete.
                ArrayList itemArrayList = FeedItemMapper.Find(feed);
                foreach (FeedItem item in itemArrayList)
                    FeedItemMapper.Delete(item);

                session.delete(feed);
            }
            catch (Exception e)
            {
                retVal = false;

                if (Settings.GetSettings.UseLog)
                    ErrorLog.Log("FeedMapper.Delete", e.Message);
            }

            return retVal;
        }
    }
}
