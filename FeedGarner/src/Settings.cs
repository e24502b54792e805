/*
 * Holds the user's options in one shared instance that is reached through GetSettings. Initialise
 * must run before other code reads GetSettings, because the instance is null until then.
 * Initialise loads the stored instance, and if there is none it builds defaults and saves them.
 */
namespace FeedGarner.src
{
	/// <summary>
	/// FeedGarner user settings.
	/// </summary>
	public class Settings
	{
		private int updateInterval;
		private bool updateOnStartup;
		private bool cleanupOnExit;
		private bool autodiscover;
		private bool podCatch;
		private bool useLog;
		private bool useProxy;
		private bool useIEProxy;
		private string proxyUri;
		private string proxyUserName;
		private string proxyPassword;
		private string downloadFolder;

		public static Settings GetSettings
		{
			get { return settings; }
		}

		public int UpdateInterval
		{
			get { return updateInterval; }
			set { updateInterval = value; }
		}

		public bool UpdateOnStartup
		{
			get { return updateOnStartup; }
			set { updateOnStartup = value; }
		}

		public bool CleanupOnExit
		{
			get { return cleanupOnExit; }
			set { cleanupOnExit = value; }
		}

		public bool Autodiscover
		{
			get { return autodiscover; }
			set { autodiscover = value; }
		}

		public bool PodCatch
		{
			get { return podCatch; }
			set { podCatch = value; }
		}

		public bool UseLog
		{
			get { return useLog; }
			set { useLog = value; }
		}

		public bool UseProxy
		{
			get { return useProxy; }
			set { useProxy = value; }
		}

		public bool UseIEProxy
		{
			get { return useIEProxy; }
			set { useIEProxy = value; }
		}

		public string ProxyUserName
		{
			get { return proxyUserName; }
			set { proxyUserName = value; }
		}

		public string ProxyUri
		{
			get { return proxyUri; }
			set { proxyUri = value; }
		}

		public string ProxyPassword
		{
			get { return proxyPassword; }
			set { proxyPassword = value; }
		}

		public string DownloadFolder
		{
			get { return downloadFolder; }
			set { downloadFolder = value; }
		}

		/// <summary>
		/// Loads settings from the database. Initialises to default settings if none can be found.
		/// </summary>
		public static void Initialise()
		{
			// SettingsMapper.Find returns null when its lookup throws, so a failed read also leads
			// to the defaults.
			settings = SettingsMapper.Find();

			if (settings == null)
			{
				settings = new Settings();
				// The value is in minutes, and Scheduler multiplies it by 60000. The default of 30
				// gives a span of 1,800,000 ms.
				settings.updateInterval = 30;
				settings.updateOnStartup = true;
				settings.cleanupOnExit = true;
				settings.autodiscover = true;
				settings.podCatch = true;
				settings.useLog = true;
				// The proxy URI, user name and password keep their null defaults.
				settings.useProxy = false;
				settings.useIEProxy = true;
				settings.downloadFolder = FeedGarner.PodcastDefaultDownloadFolder;
				// The defaults are saved so that the next start finds a stored instance.
				SettingsMapper.Save(settings);
			}
		}

		private static Settings settings;
	}
}
