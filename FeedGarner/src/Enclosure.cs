/*
 * Links a file URI to its feed item and saves that file into a per-feed folder inside the
 * configured download folder. Download streams the URI, using the feed's user name and password,
 * through a 32 KB buffer into the path that GetDownloadPath builds. EnclosureWindow later opens
 * that same path. Download logs failures instead of throwing them, while GetDownloadPath throws
 * when the sanitised title does not name a folder directly inside the download folder.
 */
using System;
using System.IO;

namespace FeedGarner.src
{
    public class Enclosure
    {
        private const int DownloadBufferSize = 32768;

        private FeedItem item;
        private string uri;

        public override string ToString()
        {
            // List boxes show only the file part of the URI.
            return Path.GetFileName(uri);
        }

        public FeedItem Item
        {
            get
            {
                return item;
            }
            set
            {
                item = value;
            }
        }

        public string Uri
        {
            get
            {
                return uri;
            }
            set
            {
                uri = value;
            }
        }

        public void Download()
        {
            // Both item and its Feed are dereferenced here, so both must be set before Download is
            // called.
            Feed f = item.Feed;
            FileStream writer = null;
            WebResource stream = null;
            string path = null;

            try
            {
                stream = new WebResource(uri, f.UserName, f.Password);

                path = GetDownloadPath();
                writer = new FileStream(path, FileMode.Create);
                byte[] buffer = new byte[DownloadBufferSize];

                int count;
                // Read returns 0 at end of stream, which ends the loop; only count bytes are
                // written, because the last read usually fills only part of the buffer.
                while ((count = stream.Stream.Read(buffer, 0, buffer.Length)) > 0)
                    writer.Write(buffer, 0, count);
            }
            catch (Exception e)
            {
                // A download that fails partway leaves no truncated file behind.
                if (writer != null)
                {
                    writer.Close();
                    // Nulling the writer keeps the finally block from closing it a second time.
                    writer = null;
                    File.Delete(path);
                }

                // The exception is not rethrown, so the caller cannot tell a failed download from
                // a finished one.
                if (Settings.GetSettings.UseLog)
                    ErrorLog.Log("Enclosure.Download", e.Message);
            }
            finally
            {
                if (writer != null)
                    writer.Close();

                if (stream != null)
                    stream.Close();
            }
        }

        public string GetDownloadPath()
        {
            string folder = Settings.GetSettings.DownloadFolder;
            string title = item.Feed.Title;

            // Each character listed in FeedGarner.InvalidPathCharacters becomes '_' so the title
            // can serve as a folder name.
            foreach (char c in FeedGarner.InvalidPathCharacters)
                title = title.Replace(c, '_');

            string path = Path.Combine(folder, title);

            // The title names one folder directly inside the download folder; "." and ".." do not.
            if (Path.GetDirectoryName(Path.GetFullPath(path)) != Path.GetFullPath(Path.Combine(folder, ".")))
                throw new IOException("No folder inside the download folder is named " + title);

            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);

            // The file is named after the URI's last segment, so two enclosures of one feed with
            // the same file name map to one path, and FileMode.Create overwrites the earlier file.
            return Path.Combine(path, Path.GetFileName(uri));
        }
    }
}
