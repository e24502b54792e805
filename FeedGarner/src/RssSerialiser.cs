using System;
using System.Xml;
using System.Collections;

namespace FeedGarner.src
{
	/// <summary>
	/// A simple reader for parsing a RSS feed.
	/// </summary>
	public class RssSerialiser
	{
		private Feed feed;
		private FeedItem item;
		private ArrayList enclosureList;
		private FeedItemDescription description;
		private bool itemElement;
		private XmlTextReader reader;

		/// <summary>
		/// Serialise the given feed.
		/// </summary>
		/// <param name="feed">The feed to serialise.</param>
		public void Serialise(Feed feed)
		{
			WebResource webResource = null;
			reader = null;
			this.feed = feed;

			try
			{
				webResource = new WebResource(feed.Link, feed.UserName, feed.Password);
				reader = new XmlTextReader(webResource.Stream);
				// External DTDs and entities are never fetched from the feed.
				reader.XmlResolver = null;
				reader.MoveToContent();

				if (reader.NodeType == XmlNodeType.Element)
				{
					// Only these root names are parsed. Any other root leaves the feed unsaved and
					// LastRead unchanged.
					switch (reader.LocalName)
					{
						case FeedGarner.RssOutermostElement:
						case FeedGarner.Rss1_0OutermostElement:
						case FeedGarner.Rss1_1OutermostElement:
						case FeedGarner.AtomOutermostElement:
							DoSerialise();
							break;
						default:
							break;
					}
				}
			}
			catch (Exception e)
			{
				if (Settings.GetSettings.UseLog) ErrorLog.Log(feed.Link, e.Message);
			}
			finally
			{
				if (reader != null) reader.Close();
				if (webResource != null) webResource.Close();
			}
		}

		/// <summary>
		/// Processes the elements in the RSS feed.
		/// </summary>
		private void DoSerialise()
		{
			// Reading past the root start tag means the outermost case is reached only at the
			// closing root tag.
			bool go = reader.Read();
			itemElement = false;
			enclosureList = new ArrayList();

			while (go)
			{
				reader.MoveToContent();
				switch (reader.LocalName)
				{
					case FeedGarner.RssChannelElement:
						go = ProcessRssChannelElement();
						break;
					case FeedGarner.RssOutermostElement: case FeedGarner.Rss1_0OutermostElement: case FeedGarner.Rss1_1OutermostElement: case FeedGarner.AtomOutermostElement:
						go = ProcessOutermostElement();
						break;
					case FeedGarner.RssItemElement: case FeedGarner.AtomItemElement:
						go = ProcessItemElement();
						break;
					case FeedGarner.Rss1_0ItemsElement:
						go = ProcessItemsElement();
						break;
					case FeedGarner.RssChannelTitleElement:
						go = ProcessTitleElement();
						break;
					case FeedGarner.RssItemLinkElement:
						go = ProcessLinkElement();
						break;
					case FeedGarner.RssChannelDescriptionElement: case FeedGarner.AtomChannelDescriptionElement: case FeedGarner.AtomItemContentElement: case FeedGarner.AtomItemContentEncodedElement:
						go = ProcessDescriptionElement();
						break;
					case FeedGarner.RssChannelPubDateElement: case FeedGarner.RssChannelLastBuildDateElement: case FeedGarner.AtomItemPubDateElement: case FeedGarner.RssDublinCoreDateElement:
						go = ProcessDateElement();
						break;
					case FeedGarner.RssEnclosureElement:
						go = ProcessEnclosureElement();
						break;
					default:
						reader.Skip();
						break;
				}
			}
		}

		/// <summary>
		/// Calls <see cref="XmlTextReader.Read"/>.
		/// </summary>
		/// <returns></returns>
		private bool ProcessRssChannelElement()
		{
			return reader.Read();
		}

		/// <summary>
		/// Sets when the feed was last read and saves feed details to the database.
		/// </summary>
		/// <returns></returns>
		private bool ProcessOutermostElement()
		{
			// Reached at the closing root tag. The feed and category are saved and the parse ends.
			feed.LastRead = DateTime.Now;
			FeedMapper.Save(feed);
			FeedCategoryMapper.Save(feed.Category);
			return false;
		}

		/// <summary>
		/// Saves feed item details to the DB.
		/// </summary>
		/// <returns></returns>
		private bool ProcessItemElement()
		{
			// A start tag opens a new item and drops the last item's description and enclosures.
			// At the closing tag, an item not yet stored is marked unread and its description and
			// enclosures are saved.
			if (reader.NodeType == XmlNodeType.Element)
			{
				itemElement = true;
				item = new FeedItem();
				item.Feed = feed;
				description = null;
				enclosureList.Clear();
			}
			else if (!FeedItemMapper.Exists(item))
			{
				item.SetStatus(FeedItemStatus.Unread);
				if (description != null) FeedItemDescriptionMapper.Save(description);

				foreach (Enclosure enclosure in enclosureList)
				{
					EnclosureMapper.Save(enclosure);
					// Each enclosure is saved before its download is started.
					enclosure.Download();
				}
			}

			// Past the closing tag, channel elements are the feed's again.
			if (reader.NodeType == XmlNodeType.EndElement) itemElement = false;
			return reader.Read();
		}

		/// <summary>
		/// Calls <see cref="XmlTextReader.Read"/>.
		/// </summary>
		/// <returns></returns>
		private bool ProcessItemsElement()
		{
			return reader.Read();
		}

		/// <summary>
		/// Processes Atom and RSS title elements.
		/// </summary>
		/// <returns></returns>
		private bool ProcessTitleElement()
		{
			// ReadElementString moves past the end tag, so no Read follows. It throws on child
			// elements, which ends the whole parse through the catch in Serialise.
			string title = reader.ReadElementString().Trim();

			if (itemElement) item.Title = title;
			else feed.Title = title;

			return true;
		}

		/// <summary>
		/// Processes Atom and RSS link elements.
		/// </summary>
		/// <returns></returns>
		private bool ProcessLinkElement()
		{
			// An Atom link names its address in href; an RSS link holds it as text.
			string href = reader.GetAttribute("href");
			string link = reader.ReadElementString().Trim();
			if (itemElement) item.Link = (href != null) ? href : link;
			return true;
		}

		/// <summary>
		/// Processes Atom and RSS description elements.
		/// </summary>
		/// <returns></returns>
		private bool ProcessDescriptionElement()
		{
			// XHTML content keeps its markup; any other type is read as plain text.
			string s = (reader.GetAttribute(FeedGarner.RssDescriptionTypeAttribute) == FeedGarner.RssDescriptionTypeXhtmlValue)
				? reader.ReadInnerXml()
				: reader.ReadElementString();

			if (itemElement)
			{
				// Each description-like element replaces the previous one, so only the last in an
				// item is saved.
				description = new FeedItemDescription();
				description.Item = item;
				description.Description = s;
			}
			else
			{
				feed.Description = s;
			}

			return true;
		}

		/// <summary>
		/// Processes last build and last pub dates in the RSS and last modified and issued dates in the Atom.
		/// </summary>
		/// <returns></returns>
		private bool ProcessDateElement()
		{
			DateTime dateTime;
			bool result = true;
			string s = reader.ReadElementString().Trim();

			if (s.Length > 0)
			{
				try
				{
					dateTime = XmlConvert.ToDateTime(s, FeedGarner.DateTimeFormats);
				}
				catch
				{
					// A date that matches none of FeedGarner.DateTimeFormats is taken as now.
					dateTime = DateTime.Now;
				}

				if (itemElement)
				{
					item.PubDate = dateTime;
				}
				else if (feed.IsOlder(dateTime))
				{
					feed.PubDate = DateTime.Now;
				}
				else
				{
					result = false;
				}
			}

			return result;
		}

		/// <summary>
		/// Processes RSS enclosure elements when podcasting is on.
		/// </summary>
		/// <returns></returns>
		private bool ProcessEnclosureElement()
		{
			string uri;
		
			// Enclosures are gathered only when PodCatch is on and a url is present. They wait for
			// the item's closing tag.
			if (Settings.GetSettings.PodCatch && (uri = reader.GetAttribute(FeedGarner.RssEnclosureUrlAttribute)) != null)
			{
				Enclosure enclosure = new Enclosure();
				enclosure.Item = item;
				enclosure.Uri = uri;
				enclosureList.Add(enclosure);
			}

			return reader.Read();
		}
	}
}
