using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using FeedGarner.src;
using Xunit;

// The program keeps its database and settings in statics and its files in the current directory.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FeedGarner.Tests
{
	/// <summary>
	/// Each test runs in an empty folder of its own, on a new database with the default settings.
	/// </summary>
	public abstract class DatabaseTest : IDisposable
	{
		protected readonly string Folder;
		private readonly string previousFolder;

		protected DatabaseTest()
		{
			previousFolder = Environment.CurrentDirectory;
			Folder = Path.Combine(Path.GetTempPath(), "feedgarner-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Folder);
			Environment.CurrentDirectory = Folder;
			DatabaseManager.Initialise();
			Settings.Initialise();
		}

		public virtual void Dispose()
		{
			foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
				form.Dispose();
			DatabaseManager.Shutdown();
			Environment.CurrentDirectory = previousFolder;
		}

		/// <summary>Closes the database file and opens it again, as a restart does.</summary>
		protected static void Restart()
		{
			DatabaseManager.Shutdown();
			Settings.Initialise();
		}

		protected static Feed AddFeed(string categoryName, string link)
		{
			Feed feed = new Feed();
			feed.Category = FeedCategoryMapper.Create(categoryName);
			feed.Link = link;
			feed.Title = link;
			FeedMapper.Save(feed);
			return feed;
		}

		protected static FeedItem AddItem(Feed feed, string title, string description, DateTime pubDate)
		{
			FeedItem item = new FeedItem();
			item.Feed = feed;
			item.Title = title;
			item.PubDate = pubDate;
			item.SetStatus(FeedItemStatus.Unread);
			FeedItemDescription d = new FeedItemDescription();
			d.Item = item;
			d.Description = description;
			FeedItemDescriptionMapper.Save(d);
			return item;
		}

		protected static Control Find(Control parent, string name)
		{
			return parent.Controls.Find(name, true).Single();
		}

		/// <summary>Lets the message loop run until the condition holds or ten seconds pass.</summary>
		protected static bool WaitFor(Func<bool> condition)
		{
			DateTime end = DateTime.Now.AddSeconds(10);
			while (!condition() && DateTime.Now < end)
			{
				Application.DoEvents();
				Thread.Sleep(20);
			}
			return condition();
		}

		/// <summary>Clicks the named button of the next form of type T that opens, after seen.</summary>
		protected static void ClickWhenShown<T>(string buttonName, Action<T> seen = null) where T : Form
		{
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 50;
			timer.Tick += delegate
			{
				T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
				if (form == null) return;
				timer.Dispose();
				if (seen != null) seen(form);
				((Button)Find(form, buttonName)).PerformClick();
			};
			timer.Start();
		}
	}

	/// <summary>
	/// A small HTTP/1.0 server on 127.0.0.1 serving the test's pages by path; it also answers
	/// requests sent to it as a proxy, with the address in full.
	/// </summary>
	public sealed class WebServer : IDisposable
	{
		public readonly Dictionary<string, string> Pages = new Dictionary<string, string>();
		public readonly List<string> Requests = new List<string>();
		/// <summary>Paths whose reply is cut short: the connection is reset halfway through the body.</summary>
		public readonly List<string> CutShort = new List<string>();
		private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);

		public WebServer()
		{
			listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		public string Root
		{
			get { return "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/"; }
		}

		private void Serve()
		{
			try
			{
				while (true)
				{
					using (TcpClient client = listener.AcceptTcpClient())
					using (NetworkStream stream = client.GetStream())
					{
						StreamReader reader = new StreamReader(stream, Encoding.ASCII);
						string target = reader.ReadLine().Split(' ')[1];
						while (reader.ReadLine().Length > 0) { }
						lock (Requests) Requests.Add(target);

						string path = target.StartsWith("/") ? target : new Uri(target).AbsolutePath;
						string page;
						lock (Pages) Pages.TryGetValue(path.TrimStart('/'), out page);
						byte[] body = Encoding.UTF8.GetBytes(page ?? "");
						string head = (page == null ? "HTTP/1.0 404 Not Found" : "HTTP/1.0 200 OK")
							+ "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
						byte[] headBytes = Encoding.ASCII.GetBytes(head);
						stream.Write(headBytes, 0, headBytes.Length);
						if (CutShort.Contains(path.TrimStart('/')))
						{
							stream.Write(body, 0, body.Length / 2);
							Thread.Sleep(200);
							client.Client.LingerState = new LingerOption(true, 0);
							client.Client.Close();
							continue;
						}
						stream.Write(body, 0, body.Length);
					}
				}
			}
			catch (Exception)
			{
				// The listener was stopped.
			}
		}

		public void Dispose()
		{
			listener.Stop();
		}
	}
}
