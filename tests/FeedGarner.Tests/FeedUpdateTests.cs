/*
 * Runs feed fetching and parsing end to end against a local WebServer. Each test fills the
 * server's Pages, then inspects its Requests or the stored mappers. Updates go through the Update
 * helper, so a test can fetch the same feed twice and check that the second pass adds nothing. The
 * three feed constants carry the same two items in RSS 2.0, RSS 1.0 and Atom 0.3 form. That lets
 * one theory demand identical results across formats.
 */
using System;
using System.IO;
using System.Linq;
using FeedGarner.src;
using Xunit;

namespace FeedGarner.Tests
{
	/// <summary>
	/// Reading feeds over HTTP as the Scheduler does (RssSerialiser, then a commit), enclosures,
	/// OPML, autodiscovery's link parsing and the error log.
	/// </summary>
	public class FeedUpdateTests : DatabaseTest
	{
		private readonly WebServer server = new WebServer();

		public override void Dispose()
		{
			server.Dispose();
			base.Dispose();
		}

		/// <summary>
		/// Returns the same feed instance, so AddFeed, Update and a later Update can be chained on
		/// one object.
		/// </summary>
		private Feed Update(Feed feed)
		{
			new RssSerialiser().Serialise(feed);
			DatabaseManager.Commit();
			return feed;
		}

		/// <summary>
		/// The items are listed oldest first, while the theory expects Newer first, so the order
		/// read back must come from the dates rather than from the document. The first description
		/// is escaped markup that must arrive as real tags.
		/// </summary>
		public const string Rss2 = "<?xml version=\"1.0\"?><rss version=\"2.0\"><channel><title>Rss Two</title><description>about</description>"
			+ "<pubDate>Mon, 14 Dec 2026 08:00:00 GMT</pubDate>"
			+ "<item><title>Older</title><link>http://a.invalid/1</link><description>&lt;b&gt;first&lt;/b&gt;</description><pubDate>Sun, 13 Dec 2026 07:00:00 GMT</pubDate></item>"
			+ "<item><title>Newer</title><link>http://a.invalid/2</link><description>second</description><pubDate>Mon, 14 Dec 2026 07:00:00 GMT</pubDate></item>"
			+ "<lastBuildDate>Mon, 14 Dec 2026 09:00:00 GMT</lastBuildDate></channel></rss>";

		/// <summary>
		/// Same content as RDF-based RSS 1.0, with ISO 8601 dc:date values in place of RFC 822
		/// dates.
		/// </summary>
		public const string Rss1 = "<?xml version=\"1.0\"?><rdf:RDF xmlns:rdf=\"http://www.w3.org/1999/02/22-rdf-syntax-ns#\" xmlns=\"http://purl.org/rss/1.0/\" xmlns:dc=\"http://purl.org/dc/elements/1.1/\">"
			+ "<channel rdf:about=\"http://a.invalid/\"><title>Rss One</title><link>http://a.invalid/</link><description>about</description><dc:date>2026-12-14T08:00:00Z</dc:date>"
			+ "<items><rdf:Seq><rdf:li rdf:resource=\"http://a.invalid/1\"/><rdf:li rdf:resource=\"http://a.invalid/2\"/></rdf:Seq></items></channel>"
			+ "<item rdf:about=\"http://a.invalid/1\"><title>Older</title><link>http://a.invalid/1</link><description>&lt;b&gt;first&lt;/b&gt;</description><dc:date>2026-12-13T07:00:00Z</dc:date></item>"
			+ "<item rdf:about=\"http://a.invalid/2\"><title>Newer</title><link>http://a.invalid/2</link><description>second</description><dc:date>2026-12-14T07:00:00Z</dc:date></item>"
			+ "</rdf:RDF>";

		/// <summary>
		/// The first entry's content is inline XHTML rather than escaped text, and the second entry
		/// has no link at all.
		/// </summary>
		public const string Atom = "<?xml version=\"1.0\"?><feed version=\"0.3\" xmlns=\"http://purl.org/atom/ns#\"><title>Atom</title><tagline>about</tagline><modified>2026-12-14T08:00:00Z</modified>"
			+ "<entry><title>Older</title><link rel=\"alternate\" href=\"http://a.invalid/1\"/><content type=\"application/xhtml+xml\"><b xmlns=\"http://www.w3.org/1999/xhtml\">first</b></content><modified>2026-12-13T07:00:00Z</modified></entry>"
			+ "<entry><title>Newer</title><content>second</content><modified>2026-12-14T07:00:00Z</modified></entry>"
			+ "</feed>";

		/// <summary>
		/// Two updates followed by a Restart must still give exactly two items, both unread. A
		/// second fetch of an unchanged feed therefore neither duplicates nor resets them. The
		/// count is checked on the feed and on its category.
		/// </summary>
		[Theory]
		[InlineData(Rss2, "Rss Two")]
		[InlineData(Rss1, "Rss One")]
		[InlineData(Atom, "Atom")]
		public void UpdatingAFeedStoresItsItemsOnceAsUnread(string body, string title)
		{
			server.Pages["feed.xml"] = body;
			Feed feed = Update(AddFeed("Subscribed Feeds", server.Root + "feed.xml"));
			Update(feed);
			Restart();

			feed = (Feed)FeedMapper.Find(null)[0];
			Assert.Equal(new object[] { title, "about", 2, 2 }, new object[] { feed.Title, feed.Description, feed.Unread, feed.Category.Unread });
			FeedItem[] items = FeedItemMapper.Find(feed).Cast<FeedItem>().ToArray();
			Assert.Equal(new[] { "Newer", "Older" }, items.Select(i => i.Title));
			Assert.All(items, i => Assert.True(i.IsStatusSet(FeedItemStatus.Unread)));
			// ToUniversalTime makes the check hold in any local time zone: 07:00 GMT on 14
			// December.
			Assert.Equal(new DateTime(2026, 12, 14, 7, 0, 0), items[0].PubDate.ToUniversalTime());
			Assert.Equal("http://a.invalid/1", items[1].Link);
			// Removing the XHTML namespace declaration lets the Atom inline content compare equal
			// to the unescaped RSS descriptions.
			Assert.Equal("<b>first</b>", FeedItemDescriptionMapper.Find(items[1]).Description.Replace(" xmlns=\"http://www.w3.org/1999/xhtml\"", ""));
		}

		[Fact]
		public void AnEnclosureIsStoredAndDownloadedOnceUnderTheFeedsTitle()
		{
			string episode = "<item><title>Episode</title><description>first</description>"
				+ "<enclosure url=\"" + server.Root + "ep1.mp3\" length=\"5\" type=\"audio/mpeg\"/></item>";
			// The title holds '/' and ':', which the folder name checked below turns into '.._My_
			// Show', a single folder under Podcasts.
			server.Pages["feed.xml"] = "<rss><channel><title>../My: Show</title>" + episode + "</channel></rss>";
			server.Pages["ep1.mp3"] = "sound";
			server.Pages["ep2.mp3"] = "cut short";
			server.CutShort.Add("ep2.mp3");

			Feed feed = Update(AddFeed("Podcasts", server.Root + "feed.xml"));
			// A new item after the stored one; its download fails partway.
			server.Pages["feed.xml"] = "<rss><channel><title>../My: Show</title>" + episode + "<item><title>Next</title><description>its own</description>"
				+ "<enclosure url=\"" + server.Root + "ep2.mp3\"/></item></channel></rss>";
			Update(feed);

			Assert.Equal(new[] { "Episode", "Next" }, EnclosureMapper.Find(feed).Cast<Enclosure>().Select(e => e.Item.Title));
			Assert.Equal("sound", File.ReadAllText(Path.Combine(Folder, "Podcasts", ".._My_ Show", "ep1.mp3")));
			// ep1.mp3 was requested once across both updates, so an already stored enclosure is
			// not downloaded again.
			Assert.Single(server.Requests, "/ep1.mp3");
			// The cut-short download leaves no partial file, although the Next item's enclosure
			// record is still listed above.
			Assert.False(File.Exists(Path.Combine(Folder, "Podcasts", ".._My_ Show", "ep2.mp3")));
			FeedItem[] items = FeedItemMapper.Find(feed).Cast<FeedItem>().OrderBy(i => i.Title).ToArray();
			Assert.Equal(new[] { "Episode", "Next" }, items.Select(i => i.Title));
			// The new item keeps its own description rather than one from the earlier item.
			Assert.Equal("its own", FeedItemDescriptionMapper.Find(items[1]).Description);
		}

		[Fact]
		public void ExportedFeedsAreImportedBack()
		{
			Feed one = AddFeed("News", "http://a.invalid/one");
			one.Description = "first";
			AddFeed("Blogs", "http://a.invalid/two");
			new OpmlSerialiser().Serialise("feeds.opml");
			// Adds a folder outline holding a type="link" entry to the exported file; the
			// assertions show it yields no feed.
			File.WriteAllText("more.opml", File.ReadAllText("feeds.opml").Replace("<body>", "<body><outline title=\"Folder\"><outline type=\"link\" title=\"Page\" xmlUrl=\"http://a.invalid/page\" /></outline>"));

			OpmlParser parser = new OpmlParser();
			parser.Parse("more.opml");

			Assert.Equal(new[] { "http://a.invalid/one", "http://a.invalid/two" }, parser.Feeds.Cast<Feed>().Select(f => f.Link));
			// Each imported feed's title equals its link, whatever Description was set before
			// export.
			Assert.Equal(new[] { "http://a.invalid/one", "http://a.invalid/two" }, parser.Feeds.Cast<Feed>().Select(f => f.Title));

			// A file that is no OPML holds no feeds.
			File.WriteAllText("feed.xml", Rss2);
			// The parse runs on a task with a five-second limit, so a parser stuck on non-OPML
			// input fails the test instead of hanging the run. Reusing the same parser also shows
			// that Parse replaces Feeds rather than appending to them.
			Assert.True(System.Threading.Tasks.Task.Run(() => parser.Parse("feed.xml")).Wait(5000));
			Assert.Empty(parser.Feeds);
		}

		[Fact]
		public void OnlyAlternateFeedLinksOfAPageAreDiscovered()
		{
			server.Pages["page.html"] = "<HTML><head>"
				+ "<link rel=\"alternate\" type=\"application/rss+xml\" title=\"News\" href=\"http://a.invalid/news.xml\" />"
				+ "<LINK href=\"http://a.invalid/atom.xml\" TITLE=\"Atom\" TYPE=\"application/atom+xml\" REL=\"Alternate\">"
				+ "<link rel=\"stylesheet\" type=\"text/css\" title=\"Style\" href=\"http://a.invalid/style.css\" />"
				+ "<link rel=\"alternate\" type=\"application/rss+xml\" href=\"http://a.invalid/untitled.xml\" />"
				+ "</head></HTML>";
			server.Pages["feed.xml"] = Rss2;
			HtmlRssLinkParser parser = new HtmlRssLinkParser();

			parser.Parse(server.Root + "page.html", null, null);
			// Only rel alternate links with a title are kept. Tag and attribute names match in any
			// case and any order, which covers the uppercase LINK. The stylesheet and the untitled
			// feed link are dropped.
			Assert.Equal(new[] { "News|http://a.invalid/news.xml", "Atom|http://a.invalid/atom.xml" }, parser.Feeds.Cast<Feed>().Select(f => f.Title + "|" + f.Link));

			parser.Parse(server.Root + "feed.xml", null, null);
			// A feed document given in place of a page yields no links.
			Assert.Empty(parser.Feeds);
		}

		[Fact]
		public void AFailingAddressIsLoggedWhenLoggingIsOn()
		{
			Feed feed = AddFeed("News", server.Root + "missing.xml");
			Settings.GetSettings.UseLog = false;
			Update(feed);
			// With logging off, a failing address must not create Errors.log in the working
			// directory.
			Assert.False(File.Exists("Errors.log"));

			Settings.GetSettings.UseLog = true;
			Update(feed);
			Assert.Contains(feed.Link, File.ReadAllText("Errors.log"));
		}

		[Fact]
		public void DownloadsGoThroughTheProxySettings()
		{
			server.Pages["feed.xml"] = Rss2;
			Settings.GetSettings.UseProxy = true;
			// UseIEProxy is switched off so that the ProxyUri setting, pointing at the local
			// server, is what gets used.
			Settings.GetSettings.UseIEProxy = false;
			Settings.GetSettings.ProxyUri = server.Root;

			// The .invalid host never resolves, so the fetch can only succeed through the proxy.
			Feed feed = Update(AddFeed("News", "http://feeds.invalid/feed.xml"));

			// A request sent through a proxy carries the full URL, which is why Requests holds the
			// absolute address rather than a path.
			Assert.Equal(new[] { "http://feeds.invalid/feed.xml" }, server.Requests);
			Assert.Equal(2, feed.Unread);
		}
	}
}
