/*
 * Queries and stores Enclosure objects through the shared container from DatabaseManager, with one
 * Find overload each for a category, a feed or a single item. Each Find follows the enclosure's
 * item reference down to the field it filters on and copies the matches into a new ArrayList.
 * Every method catches its own exceptions and logs them when logging is on, so a failed query
 * looks like an empty or partial result and a failed write returns false. Save and Delete do not
 * commit; DatabaseManager.Commit does that.
 */
using System;
using System.Collections;

namespace FeedGarner.src
{
    public class EnclosureMapper
    {
        /// <summary>
        /// A null category applies no filter and returns enclosures from every category.
        /// </summary>
        public static ArrayList Find(FeedCategory category)
        {
            com.db4o.ObjectContainer session = null;
            ArrayList enclosures = new ArrayList();

            try
            {
                session = DatabaseManager.GetSession();

                com.db4o.query.Query query = session.query();
                query.constrain(typeof(Enclosure));

                if (category != null)
                    query.descend("item").descend("feed").descend("category").descend("name").constrain(category.Name);

                com.db4o.ObjectSet result = query.execute();
                // Matches are copied into a plain list that callers may keep or clear, as Vacuum
                // does.
                while (result.hasNext())
                    enclosures.Add(result.next());
            }
            catch (Exception e)
            {
                if (Settings.GetSettings.UseLog)
                    ErrorLog.Log("EnclosureMapper.FindByFeedCategory", e.Message);
            }

            // After an error the list holds whatever was added before the throw.
            return enclosures;
        }

        public static ArrayList Find(Feed feed)
        {
            com.db4o.ObjectContainer session = null;
            ArrayList enclosures = new ArrayList();

            try
            {
                session = DatabaseManager.GetSession();

                com.db4o.query.Query query = session.query();
                query.constrain(typeof(Enclosure));
                // The constraint is the stored feed object itself, not one of its field values.
                query.descend("item").descend("feed").constrain(feed);

                com.db4o.ObjectSet result = query.execute();
                while (result.hasNext())
                    enclosures.Add(result.next());
            }
            catch (Exception e)
            {
                if (Settings.GetSettings.UseLog)
                    ErrorLog.Log("EnclosureMapper.FindByFeed", e.Message);
            }

            return enclosures;
        }

        public static ArrayList Find(FeedItem item)
        {
            com.db4o.ObjectContainer session = null;
            ArrayList enclosures = new ArrayList();

            try
            {
                session = DatabaseManager.GetSession();

                com.db4o.query.Query query = session.query();
                query.constrain(typeof(Enclosure));
                // Only enclosures whose item field refers to this item are returned.
                query.descend("item").constrain(item);

                com.db4o.ObjectSet result = query.execute();
                while (result.hasNext())
                    enclosures.Add(result.next());
            }
            catch (Exception e)
            {
                if (Settings.GetSettings.UseLog)
                    ErrorLog.Log("EnclosureMapper.FindByFeedItem", e.Message);
            }

            return enclosures;
        }

        public static bool Save(Enclosure enclosure)
        {
            bool retVal = true;
            com.db4o.ObjectContainer session = null;

            try
            {
                session = DatabaseManager.GetSession();
                // The call stores a new enclosure or updates one already stored; nothing reaches
                // the file until a commit.
                session.set(enclosure);
            }
            catch (Exception e)
            {
                retVal = false;

                if (Settings.GetSettings.UseLog)
                    ErrorLog.Log("EnclosureMapper.Save", e.Message);
            }

            return retVal;
        }

        public static bool Delete(Enclosure enclosure)
        {
            bool retVal = true;
            com.db4o.ObjectContainer session = null;

            try
            {
                session = DatabaseManager.GetSession();
                // Only the enclosure record is removed; its item and any downloaded file stay.
                session.delete(enclosure);
            }
            catch (Exception e)
            {
                retVal = false;

                if (Settings.GetSettings.UseLog)
                    ErrorLog.Log("EnclosureMapper.Delete", e.Message);
            }

            return retVal;
        }
    }
}
