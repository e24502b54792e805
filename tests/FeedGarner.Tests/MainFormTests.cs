/*
 * Drives MainForm on a fresh database per test, with feeds served as RSS by a local WebServer.
 * Feeds and items are stored through the mappers before Start opens the window and pumps the
 * message loop until idle. Each test then works the window through its lists, menus and dialogs,
 * waits on the status bar, and checks the stored objects, often after Restart or
 * Settings.Initialise reopens the file.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FeedGarner.src;
using Xunit;

namespace FeedGarner.Tests
{
	/// <summary>The main window, driven through its lists, menus, scheduler and closing.</summary>
	public class MainFormTests : DatabaseTest
	{
		/// <summary>
		/// {0} is the page name, used in the channel title and in the one item's title and
		/// description, so an update of "one.xml" stores one item titled "one.xml item".
		/// </summary>
		private const string Rss = "<rss version=\"2.0\"><channel><title>{0}</title>"
			+ "<item><title>{0} item</title><description>about {0}</description><pubDate>Mon, 14 Dec 2026 07:00:00 GMT</pubDate></item>"
			+ "</channel></rss>";

		private readonly WebServer server = new WebServer();

		public override void Dispose()
		{
			// Stops the listener before the base class disposes the forms and shuts the database.
			server.Dispose();
			base.Dispose();
		}

		private Feed ServeFeed(string name)
		{
			server.Pages[name] = string.Format(Rss, name);
			return AddFeed("Subscribed Feeds", server.Root + name);
		}

		private static MainForm Start(bool updateOnStartup)
		{
			Settings.GetSettings.UpdateOnStartup = updateOnStartup;
			// Cleanup is off so closing the window does not compact the database.
			Settings.GetSettings.CleanupOnExit = false;
			MainForm main = new MainForm();
			main.Show();
			// Runs the message loop until it first goes idle, when the main window ends its start.
			ApplicationContext loop = new ApplicationContext();
			EventHandler idle = null;
			// The handler removes itself first so it runs once; ExitThread ends Application.Run
			// and returns with the window still open.
			idle = delegate { Application.Idle -= idle; loop.ExitThread(); };
			Application.Idle += idle;
			Application.Run(loop);
			return main;
		}

		private static string[] ItemTitles(Feed feed)
		{
			return FeedItemMapper.Find(feed).Cast<FeedItem>().Select(i => i.Title).ToArray();
		}

		[Fact]
		public void AFirstStartStoresTheSubscribedFeedsCategoryAndALaterStartLoadsIt()
		{
			MainForm main = Start(false);
			Assert.Equal("Subscribed Feeds", main.CategoryBox.Items[1].ToString());
			Assert.Equal("No feeds updated", main.FeedStatusBarPanel.Text);
			main.Close();
			// The database file exists once the window has closed.
			Assert.True(File.Exists(FeedGarner.src.FeedGarner.YapFileName));

			Settings.Initialise();
			Assert.NotNull(SettingsMapper.Find());
			Assert.Equal(new[] { "Subscribed Feeds" }, FeedCategoryMapper.Find(null).Cast<FeedCategory>().Select(c => c.Name));

			// A first start on a file that is no database builds the default settings and logs why;
			// cleanup leaves the file as it was.
			DatabaseManager.Shutdown();
			File.WriteAllText(FeedGarner.src.FeedGarner.YapFileName, "not a database");
			// Clears the settings held in the static field so Initialise reads the file again
			// instead of keeping them.
			typeof(Settings).GetField("settings", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			Settings.Initialise();
			// 30 is the interval in the default settings built when the file cannot be read.
			Assert.Equal(30, Settings.GetSettings.UpdateInterval);
			Assert.Contains("SettingsMapper.Find", File.ReadAllText("Errors.log"));
			DatabaseManager.Vacuum();
			Assert.Equal("not a database", File.ReadAllText(FeedGarner.src.FeedGarner.YapFileName));
		}

		[Fact]
		public void AFeedAddedFromTheToolbarIsListedAtOnce()
		{
			MainForm main = Start(false);
			Settings.GetSettings.Autodiscover = false;
			main.CategoryBox.SetSelected(1, true);
			// The timer is armed before the click so it can fill and confirm the feed form while
			// the click is still running.
			ClickWhenShown<FeedForm>("okButton", form =>
			{
				Find(form, "linkTextBox").Text = "http://a.invalid/feed";
				Find(form, "titleTextBox").Text = "My feed";
			});

			((ToolStripSplitButton)((ToolStrip)Find(main, "toolBar")).Items[0]).PerformButtonClick();

			// Row 0 is the header row counting the feeds; the new feed follows under its typed
			// title.
			Assert.Equal(new[] { "All (1 Feeds)", "My feed" }, main.FeedBox.Items.Cast<object>().Select(o => o.ToString()));
		}

		[Fact]
		public void UpdatingTheChosenFeedListsItsNewItemsAndSaysSoInTheStatusBar()
		{
			Feed feed = ServeFeed("one.xml");
			MainForm main = Start(false);
			// Row 0 is the header, so row 1 is the served feed.
			main.FeedBox.SetSelected(1, true);
			bool redrawnElsewhere = false;
			// Records any redraw of the item list from a thread other than the window's; the
			// update runs in the background, hence the waits below.
			main.ItemBox.Invalidated += delegate { redrawnElsewhere |= main.ItemBox.InvokeRequired; };
			main.OnEditUpdateFeed();

			Assert.True(WaitFor(() => main.FeedStatusBarPanel.Text == "one.xml updated"));
			// Two rows: the header and the one new item.
			Assert.True(WaitFor(() => main.ItemBox.Items.Count == 2));
			Assert.False(redrawnElsewhere);
			// The title has changed from the link to the channel title, and the unread count of 1
			// shows on both the feed and its category.
			Assert.Equal("one.xml (1)", main.FeedBox.Items[1].ToString());
			Assert.Equal("Subscribed Feeds (1)", main.CategoryBox.Items[1].ToString());
		}

		[Fact]
		public void ReadingAnItemShowsItsDescriptionAndEnclosuresAndLowersTheUnreadCounts()
		{
			Feed feed = AddFeed("Subscribed Feeds", "http://a.invalid/feed");
			// The script element must not reach the page, as the later assertion checks.
			FeedItem item = AddItem(feed, "Story", "the <b>story</b><script>alert(1)</script>", new DateTime(2020, 1, 1));
			Enclosure enclosure = new Enclosure();
			enclosure.Item = item;
			enclosure.Uri = "http://a.invalid/episode.mp3";
			EnclosureMapper.Save(enclosure);
			MainForm main = Start(false);
			main.FeedBox.SetSelected(1, true);

			main.ItemBox.SetSelected(1, true);

			// The browser is the control's first child, as in the HTML control test.
			SHDocVw.WebBrowser browser = (SHDocVw.WebBrowser)Find(main, "htmlControl").Controls[0];
			Assert.Contains("Story</a><br />http://a.invalid/feed - ", browser.DocumentHtml);
			Assert.Contains("the <b>story</b>", browser.DocumentHtml);
			Assert.DoesNotContain("script", browser.DocumentHtml);
			Assert.False(item.IsStatusSet(FeedItemStatus.Unread));
			// Reading the one unread item brings both counts from 1 to 0.
			Assert.Equal(new object[] { 0, 0 }, new object[] { feed.Unread, feed.Category.Unread });
			Assert.Equal(new[] { "episode.mp3" }, ((ListBox)Find(main, "enclosureBox")).Items.Cast<object>().Select(o => o.ToString()));
		}

		[Fact]
		public void TheItemsMenuOnTheHeaderRowActsOnEveryItemButAProtectedItemRefusesDeletion()
		{
			Feed feed = AddFeed("Subscribed Feeds", "http://a.invalid/feed");
			FeedItem first = AddItem(feed, "first", "", new DateTime(2020, 1, 2));
			FeedItem second = AddItem(feed, "second", "", new DateTime(2020, 1, 1));
			MainForm main = Start(false);
			main.FeedBox.SetSelected(1, true);
			ToolStripItemCollection menu = main.ItemBox.ContextMenuStrip.Items;

			// Items are listed newest first, so row 1 is "first" and row 2 is "second"; menu entry
			// 0 on the header marks every item read.
			main.ItemBox.SetSelected(0, true);
			menu[0].PerformClick();
			Assert.Equal(new object[] { 0, 0 }, new object[] { feed.Unread, feed.Category.Unread });
			Assert.False(first.IsStatusSet(FeedItemStatus.Unread) || second.IsStatusSet(FeedItemStatus.Unread));

			main.ItemBox.SetSelected(2, true);
			// Entry 1 protects "second", so entry 2 on the header deletes only "first".
			menu[1].PerformClick();
			main.ItemBox.SetSelected(0, true);
			menu[2].PerformClick();

			// The header now counts one item.
			Assert.Equal(new object[] { "(1 Items)", second }, main.ItemBox.Items.Cast<object>().ToArray());
			Assert.True(first.IsStatusSet(FeedItemStatus.Deleted));
			Assert.Equal(new[] { "second" }, ItemTitles(feed));
		}

		[Fact]
		public void DeletingACategoryWithItsFeedsLeavesNoneStoredOrUpdated()
		{
			server.Pages["two.xml"] = string.Format(Rss, "two.xml");
			// two.xml goes in another category, so its feed survives the deletion.
			AddFeed("Other", server.Root + "two.xml");
			Feed doomed = ServeFeed("one.xml");
			AddItem(doomed, "old item", "text", DateTime.Now);
			MainForm main = Start(false);
			// Selects the category holding the doomed feed; the assertions show "Other" is the one
			// kept.
			main.CategoryBox.SetSelected(2, true);
			// The delete option removes the category's feeds along with it.
			ClickWhenShown<FeedCategoryForm>("okButton", form => ((RadioButton)Find(form, "deleteRadioButton")).Checked = true);

			// Menu entry 3 opens the category form; the main menu's first update entry then
			// updates every stored feed.
			main.CategoryBox.ContextMenuStrip.Items[3].PerformClick();
			((ToolStripMenuItem)main.MainMenuStrip.Items[1]).DropDownItems[0].PerformClick();
			Assert.True(WaitFor(() => main.FeedStatusBarPanel.Text == "two.xml updated"));
			Restart();

			// one.xml was never requested, so its deleted feed was not updated.
			Assert.Equal(new[] { "/two.xml" }, server.Requests);
			Assert.Equal(new[] { "Other" }, FeedCategoryMapper.Find(null).Cast<FeedCategory>().Select(c => c.Name));
			Assert.Equal(new[] { "two.xml" }, FeedMapper.Find(null).Cast<Feed>().Select(f => f.Title));
			Assert.Equal(new[] { "two.xml item" }, FeedItemMapper.Find((FeedCategory)null).Cast<FeedItem>().Select(i => i.Title));
		}

		[Fact]
		public void AllFeedsAreUpdatedAtStartUpWhenThatSettingIsOn()
		{
			Feed one = ServeFeed("one.xml");
			Feed two = ServeFeed("two.xml");
			// Set directly instead of through Start, since Application.Run(main) below runs the
			// loop until the window closes.
			Settings.GetSettings.UpdateOnStartup = true;
			Settings.GetSettings.CleanupOnExit = false;
			MainForm main = new MainForm();
			DateTime end = DateTime.Now.AddSeconds(10);
			// A Windows Forms timer, so Tick runs on the window's thread and may close it.
			Timer timer = new Timer();
			timer.Tick += delegate
			{
				// Closed once the round has ended, or given up on.
				if (main.FeedStatusBarPanel.Text == "two.xml updated" || DateTime.Now > end)
				{
					timer.Dispose();
					// Closing the window ends Application.Run.
					main.Close();
				}
			};
			timer.Start();

			// The start-up update begins when the message loop first goes idle.
			Application.Run(main);

			// Reopens the file so the items are read as stored.
			Settings.Initialise();
			Assert.Equal(new[] { "one.xml item" }, ItemTitles(one));
			Assert.Equal(new[] { "two.xml item" }, ItemTitles(two));
		}

		[Fact]
		public void TheSchedulerUpdatesTheFeedsOneAfterAnotherOverTheInterval()
		{
			Feed one = ServeFeed("one.xml");
			Feed two = ServeFeed("two.xml");
			// An interval of 0 makes the scheduler update the feeds back to back.
			Settings.GetSettings.UpdateInterval = 0;
			MainForm main = Start(false);

			Assert.True(WaitFor(() => ItemTitles(one).Length == 1 && ItemTitles(two).Length == 1));
			// After stopping, waits for the update in progress to report its end.
			main.Scheduler.Stop();
			Assert.True(WaitFor(() => main.FeedStatusBarPanel.Text.EndsWith(" updated")));
			// Only the first two requests are checked, since the scheduler may have started more
			// before it stopped.
			Assert.Equal(new[] { "/one.xml", "/two.xml" }, server.Requests.Take(2));
		}

		[Fact]
		public void AboutNamesTheProductAndTheMajorAndMinorVersion()
		{
			MainForm main = Start(false);
			string title = null;
			// The title is read inside the timer callback, before OK closes the form.
			ClickWhenShown<AboutForm>("okButton", form => title = form.Text);

			((ToolStripMenuItem)main.MainMenuStrip.Items[3]).DropDownItems[0].PerformClick();

			Assert.Equal("About FeedGarner 1.0", title);
		}

		[Fact]
		public void ClosingWithCleanupOnCompactsTheDatabaseAndKeepsABackup()
		{
			Feed feed = AddFeed("Subscribed Feeds", "http://a.invalid/feed");
			AddItem(feed, "kept", "kept text", new DateTime(2020, 1, 2));
			// Both items start unread; the deleted one counts toward neither the recount nor the
			// kept descriptions.
			AddItem(feed, "gone", "gone text", new DateTime(2020, 1, 1)).SetStatus(FeedItemStatus.Deleted);
			// Counts of 7 against one unread kept item make the recount on close visible: it
			// brings them to 1.
			feed.Unread = feed.Category.Unread = 7;
			MainForm main = Start(false);
			Settings.GetSettings.CleanupOnExit = true;

			main.Close();

			Assert.True(File.Exists(FeedGarner.src.FeedGarner.BackupYapFileName));
			Settings.Initialise();
			// Asks for all three statuses so the deleted item comes back too; the false argument
			// is passed as it stands.
			FeedItem[] items = FeedItemMapper.Find((FeedCategory)null, FeedItemStatus.Unread | FeedItemStatus.Protected | FeedItemStatus.Deleted, false).Cast<FeedItem>().ToArray();
			// Cleanup kept the description of the live item and dropped the deleted item's, which
			// comes back null.
			Assert.Equal(new[] { "kept text", null }, items.Select(i => FeedItemDescriptionMapper.Find(i)).Select(d => d == null ? null : d.Description));
			// The unread counts are recounted from the items.
			Assert.Equal(new object[] { 1, 1 }, new object[] { items[0].Feed.Unread, items[0].Feed.Category.Unread });
		}
	}
}
