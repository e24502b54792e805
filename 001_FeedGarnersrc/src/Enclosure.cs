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
            Feed f = item.Feed;
            FileStream writer = null;
            WebResource stream = null;

            try
            {
                stream = new WebResource(uri, f.UserName, f.Password);

                writer = new FileStream(GetDownloadPath(), FileMode.Create);
                byte[] buffer = new byte[DownloadBufferSize];

                int count;
                while ((count = stream.Stream.Read(buffer, 0, buffer.Length)) > 0)
                    writer.Write(buffer, 0, count);
            }
            catch (Exception e)
            {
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
            string path = Path.Combine(Settings.GetSettings.DownloadFolder, item.Feed.Title);

            foreach (char c in FeedGarner.InvalidPathCharacters)
                path = path.Replace(c, '_');

            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);

            return Path.Combine(path, Path.GetFileName(uri));
        }
    }
}
