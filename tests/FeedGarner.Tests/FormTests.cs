/*
 * Each test shows a dialog, finds its controls by name, sets their values and presses buttons with
 * PerformClick. It then checks the mappers or Settings, often after Restart so that only state
 * surviving it counts. Forms that simply close on OK are shown modelessly through Open.
 * StaysOpenOnOk covers modal dialogs that must refuse input, acting from a timer while ShowDialog
 * blocks.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using FeedGarner.src;
using Xunit;
using FormAction = FeedGarner.src.FeedGarner.FormAction;

namespace FeedGarner.Tests
{
	/// <summary>The category, feed, find and settings dialogs, driven through their own controls.</summary>
	public class FormTests : DatabaseTest
	{
		private static T Open<T>(T form) where T : Form
		{
			// PerformClick does nothing unless the button can be selected, which needs a visible
			// form. Show also runs the form's Load handler before the test touches its controls.
			form.Show();
			return form;
		}

		private static void Click(Form form, string buttonName)
		{
			((Button)Find(form, buttonName)).PerformClick();
		}

		/// <summary>Shows the dialog, enters the text and clicks OK; tells whether it stayed open.</summary>
		private static bool StaysOpenOnOk(Form dialog, string textBoxName, string text)
		{
			bool open = false;
			int ticks = 0;
			// A Windows Forms timer ticks on the message loop that ShowDialog runs, so its handler
			// can reach the dialog while ShowDialog has not returned.
			Timer timer = new Timer();
			timer.Tick += delegate
			{
				// The first tick types the text and clicks OK. If OK accepts and closes the
				// dialog, ShowDialog returns and the timer is disposed, normally before another
				// tick. A second tick therefore means the dialog refused and is still open, so the
				// handler records that and cancels to end ShowDialog.
				if (++ticks == 1)
				{
					Find(dialog, textBoxName).Text = text;
					Click(dialog, "okButton");
				}
				else
				{
					open = true;
					timer.Stop();
					Click(dialog, "cancelButton");
				}
			};
			timer.Start();
			dialog.ShowDialog();
			timer.Dispose();
			return open;
		}

		private static string[] FeedTitles()
		{
			return FeedMapper.Find(null).Cast<Feed>().Select(f => f.Title).ToArray();
		}

		[Fact]
		public void ACategoryIsAddedAndRenamedButABlankOrExistingNameIsRefused()
		{
			FeedCategoryMapper.Create("News");
			// Both a blank name and the name of an existing category keep the dialog open, and no
			// category is added.
			foreach (string refused in new[] { "", "News" })
				Assert.True(StaysOpenOnOk(new FeedCategoryForm(FormAction.Add, new FeedCategory()), "nameTextBox", refused));
			Assert.Single(FeedCategoryMapper.Find(null));

			FeedCategoryForm form = Open(new FeedCategoryForm(FormAction.Add, new FeedCategory()));
			Find(form, "nameTextBox").Text = "Blogs";
			Click(form, "okButton");
			// Single fails if OK added no Blogs category, or more than one.
			FeedCategory blogs = (FeedCategory)FeedCategoryMapper.Find("Blogs").Cast<object>().Single();

			// A rename to an existing name is refused and leaves the category's Name unchanged.
			Assert.True(StaysOpenOnOk(new FeedCategoryForm(FormAction.Edit, blogs), "nameTextBox", "News"));
			Assert.Equal("Blogs", blogs.Name);
			form = Open(new FeedCategoryForm(FormAction.Edit, blogs));
			Find(form, "nameTextBox").Text = "Weblogs";
			Click(form, "okButton");
			Restart();
			Assert.Equal(new[] { "News", "Weblogs" }, FeedCategoryMapper.Find(null).Cast<FeedCategory>().Select(c => c.Name));
		}

		[Fact]
		public void DeletingACategoryMovesItsFeedsWithTheirUnreadCount()
		{
			Feed moved = AddFeed("Old", "http://a.invalid/moved");
			AddItem(moved, "moved item", "text", DateTime.Now);
			FeedCategoryMapper.Create("Another");
			FeedCategory target = FeedCategoryMapper.Create("Target");

			// Deleting a category asks in categoryComboBox where its feeds go. The feed, its item
			// and its one unread count end in Target, while Another stays untouched.
			FeedCategoryForm form = Open(new FeedCategoryForm(FormAction.Delete, moved.Category));
			((ComboBox)Find(form, "categoryComboBox")).SelectedItem = target;
			Click(form, "okButton");
			Restart();

			Assert.Equal(new[] { "Another", "Target" }, FeedCategoryMapper.Find(null).Cast<FeedCategory>().Select(c => c.Name));
			Feed feed = (Feed)FeedMapper.Find(null)[0];
			Assert.Equal(new object[] { "Target", 1 }, new object[] { feed.Category.Name, feed.Category.Unread });
			Assert.Equal(new[] { "moved item" }, FeedItemMapper.Find(feed).Cast<FeedItem>().Select(i => i.Title));
		}

		[Fact]
		public void AddingAPageAddressSubscribesToTheFeedsItsLinksName()
		{
			using (WebServer server = new WebServer())
			{
				server.Pages["page.html"] = "<html><head>"
					+ "<link rel=\"alternate\" type=\"application/rss+xml\" title=\"One\" href=\"" + server.Root + "one.xml\" />"
					+ "<link rel=\"alternate\" type=\"application/atom+xml\" title=\"Two\" href=\"" + server.Root + "two.xml\" />"
					+ "</head><body></body></html>";
				FeedCategory category = FeedCategoryMapper.Create("Subscribed Feeds");

				FeedForm form = Open(new FeedForm(FormAction.Add, new Feed()));
				Find(form, "linkTextBox").Text = server.Root + "page.html";
				// Set up before the click that brings up the autodiscovery dialog, so its OK is
				// pressed once it is shown. Both linked feeds land in the existing Subscribed
				// Feeds category.
				ClickWhenShown<RssAutodiscoveryForm>("okButton");
				Click(form, "okButton");

				Assert.Equal(new[] { "One", "Two" }, FeedTitles());
				Assert.All(FeedMapper.Find(null).Cast<Feed>(), f => Assert.Same(category, f.Category));
			}
		}

		[Fact]
		public void ABlankOrAlreadySubscribedAddressIsRefused()
		{
			AddFeed("Subscribed Feeds", "http://a.invalid/feed");
			// A whitespace-only address is refused like a blank one, and an address already
			// subscribed is refused too.
			foreach (string address in new[] { " ", "http://a.invalid/feed" })
				Assert.True(StaysOpenOnOk(new FeedForm(FormAction.Add, new Feed()), "linkTextBox", address));
			Assert.Single(FeedMapper.Find(null));
		}

		[Fact]
		public void AFeedIsEditedWithItsUnreadCountMovedThenDeletedWithItsItems()
		{
			Feed feed = AddFeed("News", "http://a.invalid/feed");
			AddItem(feed, "item", "text", DateTime.Now);
			FeedCategory other = FeedCategoryMapper.Create("Other");

			FeedForm form = Open(new FeedForm(FormAction.Edit, feed));
			Find(form, "titleTextBox").Text = "Renamed";
			((ComboBox)Find(form, "categoryComboBox")).SelectedItem = other;
			Find(form, "userNameTextBox").Text = "user";
			Find(form, "passwordTextBox").Text = "secret";
			Click(form, "okButton");
			Restart();

			feed = (Feed)FeedMapper.Find(null)[0];
			Assert.Equal(new object[] { "Renamed", "Other", 1, "user", "secret", 0 },
				new object[] { feed.Title, feed.Category.Name, feed.Category.Unread, feed.UserName, feed.Password, ((FeedCategory)FeedCategoryMapper.Find("News")[0]).Unread });

			form = Open(new FeedForm(FormAction.Delete, feed));
			Click(form, "okButton");
			Assert.Empty(FeedMapper.Find(null));
			Assert.Empty(FeedItemMapper.Find((FeedCategory)null));
			// Deleting the feed removes its items, and the unread count of its category drops to
			// 0.
			Assert.Equal(0, feed.Category.Unread);
		}

		[Fact]
		public void FindListsTheItemsHoldingEveryWordAndShowsTheChosenOne()
		{
			Feed feed = AddFeed("News", "http://a.invalid/feed");
			AddItem(feed, "Apple pie", "with Cinnamon", new DateTime(2020, 1, 1));
			AddItem(feed, "Apple tart", "no spice", new DateTime(2020, 1, 2));
			AddItem(feed, "Pear", "apple and cinnamon", new DateTime(2020, 1, 3));
			AddItem(feed, "Deleted apple", "cinnamon", new DateTime(2020, 1, 4)).SetStatus(FeedItemStatus.Deleted);
			MainForm main = new MainForm();
			FindForm form = Open(new FindForm(main));
			ListBox found = (ListBox)Find(form, "itemBox");

			Find(form, "wordsTextBox").Text = "   ";
			Click(form, "findButton");
			Assert.Empty(found.Items);

			// Words are split on runs of spaces and matched in any case; an item must hold every
			// word in its title or description. Apple tart lacks cinnamon, and the deleted item is
			// skipped. The results come newest first: Pear (3 January) before Apple pie (1
			// January).
			Find(form, "wordsTextBox").Text = " apple  CINNAMON ";
			Click(form, "findButton");
			Assert.Equal(new[] { "Pear", "Apple pie" }, found.Items.Cast<FeedItem>().Select(i => i.Title));
			Assert.Equal("2 item(s) found", Find(form, "resultLabel").Text);

			// Index 1 is Apple pie, and selecting it shows that item's description in the main
			// form's browser.
			found.SelectedIndex = 1;
			SHDocVw.WebBrowser browser = (SHDocVw.WebBrowser)Find(main, "htmlControl").Controls[0];
			Assert.Contains("with Cinnamon", browser.DocumentHtml);
		}

		[Fact]
		public void SettingsChangedThroughOkAreKeptButAnIntervalBelowTheMinimumIsRefused()
		{
			SettingsForm form = Open(new SettingsForm());
			Find(form, "intervalTextBox").Text = "5";
			Click(form, "okButton");
			// An interval of 5 is refused: the dialog result stays None and UpdateInterval keeps
			// its previous 30.
			Assert.Equal(DialogResult.None, form.DialogResult);
			Assert.Equal(30, Settings.GetSettings.UpdateInterval);

			Find(form, "intervalTextBox").Text = "45";
			((CheckBox)Find(form, "podCatchCheckBox")).Checked = false;
			((CheckBox)Find(form, "useProxyCheckBox")).Checked = true;
			Find(form, "proxyUriTextBox").Text = "http://127.0.0.1:3128/";
			Find(form, "downloadFolderTextBox").Text = "Downloads";
			Click(form, "okButton");
			Restart();

			Settings settings = Settings.GetSettings;
			// CleanupOnExit was not touched in the form and stays true; the other values must
			// match what was entered.
			Assert.Equal(new object[] { 45, false, true, "http://127.0.0.1:3128/", "Downloads", true },
				new object[] { settings.UpdateInterval, settings.PodCatch, settings.UseProxy, settings.ProxyUri, settings.DownloadFolder, settings.CleanupOnExit });
		}
	}
}
