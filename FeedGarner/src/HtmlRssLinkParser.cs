/*
 * Downloads a page and, if its text matches the HTML pattern, collects each link element marked as
 * an RSS or Atom feed into a list of Feed objects. Parse clears the list and reads the whole
 * response. It then leaves the regex matches in a shared field for ProcessLinkElement to walk.
 * Exceptions are caught and logged only when logging is enabled.
 */
using System;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;

namespace FeedGarner.src
{
	public class HtmlRssLinkParser
	{
		Regex htmlRegex;
		Regex linkRegex;
		/// <summary>
		/// The same list is reused by every Parse call, so a list obtained from Feeds changes on
		/// the next parse.
		/// </summary>
		ArrayList feedList;
		StreamReader reader;
		MatchCollection matches;

		public HtmlRssLinkParser()
		{
			feedList = new ArrayList();
			htmlRegex = new Regex(FeedGarner.HtmlRssLinkHtmlPattern, RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);
			linkRegex = new Regex(FeedGarner.HtmlRssLinkPattern, RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);
		}

		public ArrayList Feeds
		{
			get
			{
				return feedList;
			}
		}

		public void Parse(string link, string userName, string password)
		{
			string data;
			WebResource source = null;
			reader = null;
			feedList.Clear();
			try
			{
				source = new WebResource(link, userName, password);
				reader = new StreamReader(source.Stream);
				data = reader.ReadToEnd();
				if (htmlRegex.IsMatch(data))
				{
					matches = linkRegex.Matches(data);
					if (matches.Count > 0)
					{
						ProcessLinkElement();
					}
				}
			}
			catch (Exception ex)
			{
				if (Settings.GetSettings.UseLog)
				{
					ErrorLog.Log("HtmlRssLinkParser.Parse", ex.Message);
				}
			}
			finally
			{
				if (reader != null)
				{
					reader.Close();
				}
				if (source != null)
				{
					source.Close();
				}
			}
		}

		private void ProcessLinkElement()
		{
			bool isRssLinkElement;
			Feed feed;
			string xName;
			string xValue;
			string xValueLower;
			foreach (Match match in matches)
			{
				isRssLinkElement = true;
				feed = new Feed();
				// Groups are read as name/value pairs from group 1. For example, with four groups,
				// i takes 1 and then 3. The loop stops early once the element is rejected.
				for (int i = 1; isRssLinkElement && i < match.Groups.Count; i += 2)
				{
					xName = match.Groups[i].Value.ToLower();
					xValue = match.Groups[i + 1].Value;
					xValueLower = xValue.ToLower();
					switch (xName)
					{
						case FeedGarner.HtmlRssLinkRelAttribute:
							isRssLinkElement &= xValueLower == FeedGarner.HtmlRssLinkRelValue;
							break;
						case FeedGarner.HtmlRssLinkTypeAttribute:
							isRssLinkElement &= xValueLower == FeedGarner.HtmlRssLinkTypeRssValue || xValueLower == FeedGarner.HtmlRssLinkTypeAtomValue;
							break;
						case FeedGarner.HtmlRssLinkTitleAttribute:
							feed.Title = xValue;
							break;
						case FeedGarner.HtmlRssLinkHrefAttribute:
							feed.Link = xValue;
							break;
						// Any attribute name outside these four rejects the whole element.
						default:
							isRssLinkElement = false;
							break;
					}
				}
				if (isRssLinkElement)
				{
					feedList.Add(feed);
				}
			}
		}
	}
}
