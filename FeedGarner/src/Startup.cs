using System;
using System.Windows.Forms;

namespace FeedGarner.src
{
	/// <summary>
	/// Application entry point
	/// </summary>
	public class Startup
	{
		public Startup()
		{
		}

		/// <summary>
		/// Windows Forms and COM controls require a single-threaded apartment on the UI thread.
		/// </summary>
		[STAThread]
		private static void Main()
		{
			Application.Run(new MainForm());
		}
	}
}
