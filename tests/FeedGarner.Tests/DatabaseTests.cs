using System;
using System.Collections;
using System.IO;
using System.Linq;
using FeedGarner.src;
using Xunit;

namespace FeedGarner.Tests
{
	/// <summary>The mappers over the object database, and its cleanup.</summary>
	public class DatabaseTests : DatabaseTest
	{
		[Fact]
		public void StoredObjectsAreFoundAfterARestartWithTheirReferencesJoinedAndInOrder()
		{
			Feed news = AddFeed("News", "http://a.invalid/news");
			news.Title = "Zulu";
			Feed blog = AddFeed("News", "http://a.invalid/blog");
			blog.Title = "Alpha";
			AddFeed("Blogs", "http://a.invalid/other");
			AddItem(news, "old", "old text", new DateTime(2020, 1, 1));
			FeedItem newer = AddItem(news, "new", "new text", new DateTime(2021, 1, 1));
			newer.SetStatus(FeedItemStatus.Unread);
			DatabaseManager.Commit();
			Restart();

			Assert.Equal(new[] { "Blogs", "News" }, FeedCategoryMapper.Find(null).Cast<FeedCategory>().Select(c => c.Name));
			FeedCategory category = (FeedCategory)FeedCategoryMapper.Find("News")[0];
			ArrayList feeds = FeedMapper.Find(category);
			Assert.Equal(new[] { "Alpha", "Zulu" }, feeds.Cast<Feed>().Select(f => f.Title));
			Feed found = (Feed)feeds[1];
			Assert.Same(category, found.Category);
			Assert.Equal(1, found.Unread);

			ArrayList items = FeedItemMapper.Find(found);
			Assert.Equal(new[] { "new", "old" }, items.Cast<FeedItem>().Select(i => i.Title));
			Assert.Same(found, ((FeedItem)items[0]).Feed);
			Assert.Equal(new[] { "old" }, FeedItemMapper.Find(found, FeedItemStatus.Unread, true).Cast<FeedItem>().Select(i => i.Title));
			Assert.Equal(new[] { "new", "old" }, FeedItemMapper.Find(category).Cast<FeedItem>().Select(i => i.Title));
			Assert.Equal(new[] { "old" }, FeedItemMapper.Find(found, new DateTime(2020, 6, 1)).Cast<FeedItem>().Select(i => i.Title));
			Assert.Equal("old text", FeedItemDescriptionMapper.Find((FeedItem)items[1]).Description);

			FeedItem old = (FeedItem)items[1];
			Assert.True(FeedItemMapper.Exists(old));
			FeedItemMapper.Delete(old);
			Assert.False(FeedItemMapper.Exists(old));
			Assert.Null(FeedItemDescriptionMapper.Find(old));
		}

		[Fact]
		public void VacuumKeepsTheItemsDropsTheDescriptionsOfDeletedOnesAndRecountsUnread()
		{
			Feed feed = AddFeed("News", "http://a.invalid/news");
			FeedItem kept = AddItem(feed, "kept", "kept text", new DateTime(2021, 1, 1));
			FeedItem deleted = AddItem(feed, "deleted", "deleted text", new DateTime(2020, 1, 1));
			deleted.SetStatus(FeedItemStatus.Deleted);
			feed.Unread = 7;
			FeedMapper.Save(feed);
			DatabaseManager.Commit();

			DatabaseManager.Vacuum();
			Restart();

			Assert.True(File.Exists(FeedGarner.src.FeedGarner.BackupYapFileName));
			Feed found = (Feed)FeedMapper.Find(null)[0];
			Assert.Equal(1, found.Unread);
			Assert.Equal(1, found.Category.Unread);
			ArrayList items = FeedItemMapper.Find(found, FeedItemStatus.Unread | FeedItemStatus.Protected | FeedItemStatus.Deleted, false);
			Assert.Equal(new[] { "kept", "deleted" }, items.Cast<FeedItem>().Select(i => i.Title));
			Assert.Equal("kept text", FeedItemDescriptionMapper.Find((FeedItem)items[0]).Description);
			Assert.Null(FeedItemDescriptionMapper.Find((FeedItem)items[1]));
			Assert.NotNull(Settings.GetSettings);
		}
	}
}
