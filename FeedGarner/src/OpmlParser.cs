using System;
using System.IO;
using System.Xml;
using System.Collections;

namespace FeedGarner.src
{
	/// <summary>
	/// A simple reader for parsing a OPML file.
	/// </summary>
	public class OpmlParser
	{
		private XmlTextReader reader;
		private bool bodyElement;
		private ArrayList feedList;

		public OpmlParser()
		{
			feedList = new ArrayList();
		}

		/// <summary>
		/// Gets the list of feeds parsed from a OPML file.
		/// </summary>
		public ArrayList Feeds
		{
			get { return feedList; }
		}

		/// <summary>
		/// Parses the given file.
		/// </summary>
		/// <param name="fileName">The file to parse.</param>
		public void Parse(string fileName)
		{
			FileStream fileStream = null;
			reader = null;
			feedList.Clear();

			try
			{
				fileStream = File.OpenRead(fileName);
				reader = new XmlTextReader(fileStream);
				// With no resolver, external DTDs and entities are never fetched while the file is
				// read.
				reader.XmlResolver = null;
				DoParse();
			}
			catch (Exception e)
			{
				// Failures are logged, not thrown, so Feeds holds only the outlines read before
				// the error, or nothing.
				if (Settings.GetSettings.UseLog) ErrorLog.Log("OpmlParser.Parse", e.Message);
			}
			finally
			{
				if (reader != null) reader.Close();
				if (fileStream != null) fileStream.Close();
			}
		}

		/// <summary>
		/// Processes the elements in the OPML file.
		/// </summary>
		private void DoParse()
		{
			bool go = reader.Read();
			bodyElement = false;

			while (go)
			{
				reader.MoveToContent();
				switch (reader.LocalName)
				{
					case FeedGarner.OpmlOpmlElement:
						go = ProcessOpmlElement();
						break;
					case FeedGarner.OpmlOutlineElement:
						go = ProcessOutlineElement();
						break;
					case FeedGarner.OpmlBodyElement:
						go = ProcessBodyElement();
						break;
					default:
						// Skip passes over the element and all its children, so outlines are only
						// reached inside opml, body or outline. Any other root ends at end of file.
						reader.Skip();
						go = !reader.EOF;
						break;
				}
			}
		}

		/// <summary>
		/// Calls <see cref="XmlTextReader.Read"/>.
		/// </summary>
		/// <returns></returns>
		private bool ProcessOpmlElement()
		{
			// The closing opml tag returns false and ends the loop.
			return (reader.NodeType == XmlNodeType.Element) ? reader.Read() : false;
		}

		/// <summary>
		/// Processes the outline element in the OPML file.
		/// </summary>
		/// <returns></returns>
		private bool ProcessOutlineElement()
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				bool isFeed = false;
				Feed feed = new Feed();

				while (reader.MoveToNextAttribute())
				{
					switch (reader.Name)
					{
						case FeedGarner.OpmlOutlineTypeAttribute:
							// Only an outline whose type is exactly "rss" is kept. Folder outlines
							// are still entered because Read does not skip children.
							isFeed = (reader.Value == FeedGarner.OpmlOutlineTypeValue);
							break;
						case FeedGarner.OpmlOutlineTitleAttribute:
							feed.Title = reader.Value;
							break;
						case FeedGarner.OpmlOutlineXmlUrlAttribute:
							feed.Link = reader.Value.Trim();
							break;
					}
				}

				if (isFeed) feedList.Add(feed);
			}

			return reader.Read();
		}

		/// <summary>
		/// Sets whether a body element has been read.
		/// </summary>
		/// <returns></returns>
		private bool ProcessBodyElement()
		{
			bodyElement = (reader.NodeType == XmlNodeType.Element);
			return reader.Read();
		}
	}
}
