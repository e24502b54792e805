/*
 * A stored feed record: db4o persists its private fields directly, and the mappers query by field
 * names such as "category", "title" and "link". Renaming a field therefore breaks those queries
 * and the index DatabaseManager sets on "link". Unread is a cached count that Vacuum recomputes
 * and ToString shows in list boxes.
 */
using System;

namespace FeedGarner.src
{
    public class Feed
    {
        private FeedCategory category;
        private string title;
        private string link;
        private string description;
        private DateTime pubDate;
        private DateTime lastRead;
        private string userName;
        private string password;
        /// <summary>
        /// Cached unread count, not computed live from the items.
        /// </summary>
        private int unread;

        public override string ToString()
        {
            // Example: title "News" with unread 3 shows "News (3)", and with unread 0 shows
            // "News".
            return title + (unread == 0 ? "" : " (" + unread + ")");
        }

        public FeedCategory Category
        {
            get
            {
                return category;
            }
            set
            {
                category = value;
            }
        }

        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
            }
        }

        public string Link
        {
            get
            {
                return link;
            }
            set
            {
                link = value;
            }
        }
        
        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
            }
        }

        public DateTime PubDate
        {
            get
            {
                return pubDate;
            }
            set
            {
                pubDate = value;
            }
        }

        public DateTime LastRead
        {
            get
            {
                return lastRead;
            }
            set
            {
                lastRead = value;
            }
        }

        public string UserName
        {
            get
            {
                return userName;
            }
            set
            {
                userName = value;
            }
        }

        public string Password
        {
            get
            {
                return password;
            }
            set
            {
                password = value;
            }
        }

        public int Unread
        {
            get
            {
                return unread;
            }
            set
            {
                unread = value;
            }
        }

        public bool IsOlder(DateTime time)
        {
            // A feed whose LastRead was never set holds DateTime.MinValue, so it is older than any
            // later time.
            return lastRead < time;
        }
    }
}
