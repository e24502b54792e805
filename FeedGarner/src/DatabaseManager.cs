/*
 * Keeps one shared db4o object container for the whole program: GetSession opens it on first use,
 * and every mapper reuses it until CloseSession or Shutdown drops it. Initialise sets activation
 * depth and field indexes, and these settings apply to files opened after it runs, so it belongs
 * before the first GetSession. Vacuum rebuilds the database. It copies the settings, categories,
 * feeds, selected items and their descriptions and enclosures into a temporary file, recounting
 * unread totals on the way. It swaps the files only if no step threw.
 */
using System;
using System.IO;
using System.Collections;

using com.db4o;

namespace FeedGarner.src
{
    public class DatabaseManager
    {
        /// <summary>
        /// Shared container, where null means no file is open; because every mapper goes through
        /// GetSession, they all see the same stored objects and the same pending transaction.
        /// </summary>
        private static ObjectContainer session;

        public static void Initialise()
        {
            // Depth 1 activates a fetched object's own fields but leaves the objects it references
            // unactivated.
            com.db4o.Db4o.configure().activationDepth(1);

            // These indexes cover the fields the mappers constrain on: category name, feed link,
            // and item title and status.
            com.db4o.Db4o.configure().objectClass(typeof(FeedCategory)).objectField("name").indexed(true);
            com.db4o.Db4o.configure().objectClass(typeof(Feed)).objectField("link").indexed(true);
            com.db4o.Db4o.configure().objectClass(typeof(FeedItem)).objectField("title").indexed(true);
            com.db4o.Db4o.configure().objectClass(typeof(FeedItem)).objectField("status").indexed(true);
        }

        public static ObjectContainer GetSession()
        {
            // The file is opened only once; later calls return the same container rather than
            // opening the file a second time.
            if (session == null)
            {
                session = com.db4o.Db4o.openFile(FeedGarner.YapFileName);
            }

            return session;
        }

        public static void CloseSession()
        {
            if (session != null)
            {
                session.close();
                // Clearing the field makes the next GetSession reopen the file instead of handing
                // out a closed container.
                session = null;
            }
        }

        public static void Commit()
        {
            // With no open container there is nothing pending, so the call does nothing.
            if (session != null)
                session.commit();
        }

        public static void Shutdown()
        {
            CloseSession();
        }

        public static void Vacuum()
        {
            ArrayList enclosures, items, feeds;
            bool success = true;
            // This local shadows the static field and holds the temporary target file, while the
            // mappers keep reading from the shared source container.
            ObjectContainer session = null;

            try
            {
                // Leftovers from an earlier run are removed so the final File.Move calls do not
                // meet an existing target.
                File.Delete(FeedGarner.TempYapFileName);
                File.Delete(FeedGarner.BackupYapFileName);

                // A database that cannot be opened fails the vacuum, so no empty copy replaces it.
                GetSession();
                session = com.db4o.Db4o.openFile(FeedGarner.TempYapFileName);
                
                Settings s = SettingsMapper.Find();
                session.set(s);

                ArrayList categories = FeedCategoryMapper.Find(null);

                foreach (FeedCategory c in categories)
                {
                    c.Unread = 0;

                    feeds = FeedMapper.Find(c);

                    foreach (Feed f in feeds)
                    {
                        f.Unread = 0;

                        // Items are fetched by the combined Unread, Protected and Deleted flags;
                        // any item this query leaves out is not copied and is gone from the
                        // rebuilt file.
                        items = FeedItemMapper.Find(f, FeedItemStatus.Unread | FeedItemStatus.Protected | FeedItemStatus.Deleted, false);

                        foreach (FeedItem i in items)
                        {
                            // Deleted items are copied too, but they neither count as unread nor
                            // keep their description or enclosures.
                            session.set(i);

                            // Example: items flagged Unread, Unread|Deleted and Protected give
                            // f.Unread = 1.
                            if (i.IsStatusSet(FeedItemStatus.Unread) && !i.IsStatusSet(FeedItemStatus.Deleted))
                                f.Unread++;

                            if (!i.IsStatusSet(FeedItemStatus.Deleted))
                            {
                                FeedItemDescription d = FeedItemDescriptionMapper.Find(i);
                                if (d != null)
                                    session.set(d);

                                enclosures = EnclosureMapper.Find(i);
                                foreach (Enclosure e in enclosures)
                                    session.set(e);

                                enclosures.Clear();
                            }
                        }

                        items.Clear();
                        // The category total becomes the sum of its feeds' recounted totals, which
                        // replaces any stale stored count.
                        c.Unread += f.Unread;
                        session.set(f);
                    }

                    feeds.Clear();
                    session.set(c);
                    // Committing per category keeps each transaction on the temporary file limited
                    // to one category's objects.
                    session.commit();
                }

                categories.Clear();
            }
            catch (Exception e)
            {
                // On failure the original file stays in place, and the half-built temporary file
                // is deleted at the start of the next vacuum.
                success = false;
                
                if (Settings.GetSettings.UseLog)
                    ErrorLog.Log("DatabaseManager.Vacuum", e.Message);
            }
            finally
            {
                // Both containers are closed before the moves, so neither rename runs against an
                // open file.
                CloseSession();
                if (session != null)
                    session.close();
                
                if (success)
                {
                    // The old file becomes the backup and the rebuilt one takes its name; the next
                    // GetSession opens the new file.
                    File.Move(FeedGarner.YapFileName, FeedGarner.BackupYapFileName);
                    File.Move(FeedGarner.TempYapFileName, FeedGarner.YapFileName);
                }
            }
        }
    }
}
