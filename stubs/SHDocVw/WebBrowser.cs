// Stand-in for Internet Explorer's browser control (SHDocVw). It is a plain renderer, not a
// rebuild: it keeps its document's HTML and shows it as plain text, never touches the network,
// and reports each navigation to the DWebBrowserEvents2 sink it is given.
namespace SHDocVw
{
	using System;
	using System.Windows.Forms;

	// Web Browser Events (only the members this stand-in calls)
	public interface DWebBrowserEvents2
	{
		void BeforeNavigate2(object pDisp, ref object uRL, ref object flags, ref object targetFrameName, ref object postData, ref object headers, ref bool cancel);
		void NavigateComplete2(object pDisp, ref object uRL);
		void DocumentComplete(object pDisp, ref object uRL);
	}

	// Web Browser Secure Lock Icon Constants
	public enum SecureLockIconConstants
	{
		secureLockIconUnsecure = 0,
		secureLockIconMixed = 1,
		secureLockIconSecureUnknownBits = 2,
		secureLockIconSecure40Bit = 3,
		secureLockIconSecure56Bit = 4,
		secureLockIconSecureFortezza = 5,
		secureLockIconSecure128Bit = 6
	}

	// Web Browser Control
	public class WebBrowser : TextBox
	{
		private DWebBrowserEvents2 events = null;
		private string documentHtml = string.Empty;

		/// <summary>
		/// The sink may be null; the browser then navigates without reporting anything.
		/// </summary>
		public WebBrowser(DWebBrowserEvents2 events)
		{
			this.events = events;
			this.Multiline = true;
			this.ReadOnly = true;
			this.ScrollBars = ScrollBars.Both;
		}

		/// <summary>
		/// The HTML of the current document; setting it writes the document and shows it as text.
		/// </summary>
		public string DocumentHtml
		{
			get { return this.documentHtml; }
			set
			{
				this.documentHtml = (value != null ? value : string.Empty);
				this.Text = this.documentHtml;
			}
		}

		/// <summary>
		/// Any url opens an empty document at once; if a BeforeNavigate2 handler cancels, the
		/// document stays as it was.
		/// </summary>
		public void Navigate(string url)
		{
			object uRL = url, flags = null, targetFrameName = null, postData = null, headers = null;
			bool cancel = false;
			if (events != null)
				events.BeforeNavigate2(this, ref uRL, ref flags, ref targetFrameName, ref postData, ref headers, ref cancel);
			if (cancel)
				return;

			this.DocumentHtml = string.Empty;
			if (events != null)
			{
				uRL = url;
				events.NavigateComplete2(this, ref uRL);
				uRL = url;
				events.DocumentComplete(this, ref uRL);
			}
		}
	}
}
