using System;
using System.Collections;
using System.Threading;

namespace FeedGarner.src
{
	/// <summary>
	/// An evenly paced scheduler for updating Feeds within a fixed time span.
	/// </summary>
	public class Scheduler
	{
		private MainForm form;
		private int feedIndex;
		private ArrayList feedList;
		private Timer timer;
		private int interval;
		private int spanTime;
		private DateTime startTime;
		private bool scheduling;
		private bool shutdown;

		/// <summary>
		/// Creates a scheduler.
		/// </summary>
		/// <param name="form">The main form of FeedGarner.</param>
		public Scheduler(MainForm form)
		{
			this.form = form;
			interval = Timeout.Infinite;
			scheduling = false;
			// The timer starts disarmed and is one-shot; PrepareNext rearms it after each update.
			timer = new Timer(new TimerCallback(OnTimerTick), null, interval, Timeout.Infinite);
		}

		/// <summary>
		/// Executes <see cref="Execute"/> on the next timer tick.
		/// </summary>
		/// <param name="ignore">Not used.</param>
		private void OnTimerTick(object ignore)
		{
			// The update runs on the thread pool for the feed at feedIndex when the tick fires.
			if (feedList.Count > 0) ThreadPool.QueueUserWorkItem(new WaitCallback(Run), feedList[feedIndex]);
		}

		/// <summary>
		/// Executes <see cref="Execute"/> unless the scheduler was shut down; Shutdown waits for it.
		/// </summary>
		/// <param name="feedObject">The feed to update.</param>
		private void Run(object feedObject)
		{
			lock (this)
			{
				if (!shutdown) Execute(feedObject);
			}
		}

		/// <summary>
		/// Initialises the parameters that affect timing.
		/// </summary>
		public void Initialise()
		{
			Stop();
			feedList = FeedMapper.Find(null);
			// Minutes to milliseconds: 30 gives 1,800,000.
			spanTime = Settings.GetSettings.UpdateInterval * 60000;
			Start();
		}

		/// <summary>
		/// Shuts down the scheduler.
		/// </summary>
		public void Shutdown()
		{
			// Set first, so that the update holding the lock is the last one.
			shutdown = true;
			lock (this) lock (timer)
			{
				timer.Change(Timeout.Infinite, Timeout.Infinite);
				timer.Dispose();
			}
		}

		/// <summary>
		/// Tells the scheduler to start scheduling.
		/// </summary>
		public void Start()
		{
			scheduling = true;
			// -1 makes the increment in PrepareNext land on 0, which starts a new round.
			feedIndex = -1;
			PrepareNext();
		}

		/// <summary>
		/// Tells the scheduler to stop scheduling.
		/// </summary>
		public void Stop()
		{
			scheduling = false;
			lock (timer) if (!shutdown) timer.Change(Timeout.Infinite, Timeout.Infinite);
		}

		/// <summary>
		/// Sets the next feed to update.
		/// </summary>
		/// <param name="feed">The next feed to update.</param>
		public void SetNext(Feed feed)
		{
			// Under the scheduler's lock, no timer update runs between Stop and Start or moves feedIndex.
			ThreadPool.QueueUserWorkItem(delegate(object feedObject) { lock (this) DoSetNext(feedObject); }, feed);
		}

		/// <summary>
		/// Executes the feed set by <see cref="SetNext"/>, or all feeds if none was given.
		/// </summary>
		/// <param name="feedObject">The feed set by <see cref="SetNext"/>.</param>
		private void DoSetNext(object feedObject)
		{
			bool set = false;
			// Stopping first keeps a scheduled tick from running during these updates. Start then
			// begins a fresh round. A null feed updates every feed in list order.
			Stop();

			foreach (Feed f in feedList)
			{
				// Feeds are matched by Link, not by reference.
				set = (feedObject != null && ((Feed) feedObject).Link == f.Link);
				if (feedObject == null || set) Run(f);
				if (set) break;
			}

			Start();
		}

		/// <summary>
		/// Calculates the next interval.
		/// </summary>
		private void PrepareNext()
		{
			if (feedList.Count == 0) return;
			feedIndex = ++feedIndex % feedList.Count;

			if (feedIndex == 0)
			{
				startTime = DateTime.Now;
				// The span is spread evenly: 1,800,000 ms over 10 feeds gives 180,000 ms each.
				interval = spanTime / feedList.Count;
			}
			else
			{
				double runMs = DateTime.Now.Subtract(startTime).TotalMilliseconds;
				// The round time is projected from the current pace, and what remains is split
				// over the feeds left. Example: index 5 after 1,000,000 ms projects 2,000,000,
				// giving -40,000. The floor of half the last interval (90,000) keeps it positive.
				interval = Math.Max(interval / 2, (int) ((spanTime - (runMs * feedList.Count / feedIndex)) / (feedList.Count - feedIndex)));
			}
			
			lock (timer) if (!shutdown) timer.Change(interval, Timeout.Infinite);
		}

		/// <summary>
		/// Serialises the feed, commits any changes and refreshes the form.
		/// </summary>
		/// <param name="feedObject">The feed to update.</param>
		private void Execute(object feedObject)
		{
			Feed feed = (Feed) feedObject;
			form.FeedStatusBarPanel.Text = String.Format(FeedGarner.FeedUpdatingMessageFormat, feed.Title);
			RssSerialiser serialiser = new RssSerialiser();
			serialiser.Serialise(feed);
			DatabaseManager.Commit();

			// For index 0 or the updated feed, the item list is repopulated. Otherwise only the
			// feed and category boxes are redrawn. Both run on the form's thread; BeginInvoke does not
			// wait for that thread, which may be in Shutdown waiting for this update.
			if (form.FeedBox.SelectedIndex == 0 || feed == (Feed) form.FeedBox.SelectedItem)
			{
				form.BeginInvoke(new System.Windows.Forms.MethodInvoker(form.ItemBox.Populate));
			}
			else
			{
				form.BeginInvoke(new System.Windows.Forms.MethodInvoker(form.FeedBox.Refresh));
				form.BeginInvoke(new System.Windows.Forms.MethodInvoker(form.CategoryBox.Refresh));
			}

			form.FeedStatusBarPanel.Text = String.Format(FeedGarner.FeedUpdatedMessageFormat, feed.Title);
			// Updates run from DoSetNext happen after Stop, so they do not rearm the timer; Start
			// does that afterwards.
			if (scheduling) PrepareNext();
		}
	}
}
