/*
 * Hosts an SHDocVw.WebBrowser that fills the control, and re-raises browser events as this
 * control's own events through public RaiseOn methods. An AxWebBrowserEventMulticaster built
 * around this control is given to the browser at construction. An HTML string is shown in two
 * steps. Navigate(null) stores Html in pendingHtml and loads about:blank. When
 * RaiseOnDocumentComplete later sees about:blank complete while a string is waiting, it writes
 * that string into DocumentHtml and clears it, and only then passes the event to handlers.
 */
namespace IEControl
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;

	// Html Control
	// Shows an HTML string, or a page, through the web browser stand-in and raises its events.
	public class HtmlControl : Control, ISupportInitialize
	{
		/// <summary>
		/// Created once in the constructor and never replaced; it is this control's only child.
		/// </summary>
		private SHDocVw.WebBrowser browser = null;
		private AxHost.State ocxState = null;
		/// <summary>
		/// May be set to null through Html; Navigate(null) treats null as an empty string.
		/// </summary>
		private string html = string.Empty;

		/// <summary>
		/// The HTML waiting to be written once about:blank completes; null when nothing waits.
		/// </summary>
		private string pendingHtml = null;

		public HtmlControl()
		{
			// The event sink is built around this control, so browser events have a way back to
			// it.
			this.browser = new SHDocVw.WebBrowser(new AxWebBrowserEventMulticaster(this));
			this.browser.Dock = DockStyle.Fill;
			// Docked to fill and added as a child, so the browser covers this control's whole
			// client area.
			this.Controls.Add(this.browser);
		}

		/// <summary>
		/// BeginInit and EndInit do nothing, so no setting is deferred until initialization ends.
		/// </summary>
		public void BeginInit() 
		{
		}

		public void EndInit() 
		{
		}

		/// <summary>
		/// Kept only so designer code can assign it; nothing reads it.
		/// </summary>
		public AxHost.State OcxState
		{
			get { return this.ocxState; }
			set { this.ocxState = value; }
		}

		public string Html
		{
			get { return this.html; }
			// Setting Html does not change what is shown. Only Navigate(null) reads it, so call
			// Navigate(null) after each change.
			set { this.html = value; }
		}

		/// <summary>
		/// With null, loads about:blank and writes Html into it once that document completes;
		/// otherwise navigates to the url.
		/// </summary>
		public void Navigate(string url)
		{
			// For example, with Html set to "<p>Hi</p>", Navigate(null) sets pendingHtml to
			// "<p>Hi</p>" and loads about:blank. The string appears once that document completes.
			if (url == null)
			{
				// Null becomes an empty string because a non-null pendingHtml is the flag
				// RaiseOnDocumentComplete tests. Left null, the page would stay blank and Html
				// would never be written.
				this.pendingHtml = (this.html != null ? this.html : string.Empty);
				this.browser.Navigate("about:blank");
			}
			else
			{
				// Dropping the waiting string means that an about:blank completion still
				// outstanding from an earlier Navigate(null), or a url that is itself about:blank,
				// stays blank instead of showing the old Html.
				this.pendingHtml = null;
				this.browser.Navigate(url);
			}
		}

		public event BrowserPrivacyImpactedStateChangeEventHandler PrivacyImpactedStateChange;

		/// <summary>
		/// Each RaiseOn method passes the given sender and event object on unchanged, and does
		/// nothing when no handler is attached.
		/// </summary>
		public void RaiseOnPrivacyImpactedStateChange(object sender, BrowserPrivacyImpactedStateChangeEvent e) 
		{
			if (PrivacyImpactedStateChange != null)
				PrivacyImpactedStateChange(sender, e);
		}

		public event BrowserUpdatePageStatusEventHandler UpdatePageStatus;

		public void RaiseOnUpdatePageStatus(object sender, BrowserUpdatePageStatusEvent e) 
		{
			if (UpdatePageStatus != null)
				UpdatePageStatus(sender, e);
		}

		public event BrowserPrintTemplateTeardownEventHandler PrintTemplateTeardown;

		public void RaiseOnPrintTemplateTeardown(object sender, BrowserPrintTemplateTeardownEvent e) 
		{
			if (PrintTemplateTeardown != null)
				PrintTemplateTeardown(sender, e);
		}

		public event BrowserPrintTemplateInstantiationEventHandler PrintTemplateInstantiation;

		public void RaiseOnPrintTemplateInstantiation(object sender, BrowserPrintTemplateInstantiationEvent e) 
		{
			if (PrintTemplateInstantiation != null)
				PrintTemplateInstantiation(sender, e);
		}

		public event BrowserNavigateErrorEventHandler NavigateError;

		public void RaiseOnNavigateError(object sender, BrowserNavigateErrorEvent e) 
		{
			if (NavigateError != null)
				NavigateError(sender, e);
		}

		public event BrowserFileDownloadEventHandler FileDownload;

		public void RaiseOnFileDownload(object sender, BrowserFileDownloadEvent e) 
		{
			if (FileDownload != null)
				FileDownload(sender, e);
		}

		public event BrowserSetSecureLockIconEventHandler SetSecureLockIcon;

		public void RaiseOnSetSecureLockIcon(object sender, BrowserSetSecureLockIconEvent e) 
		{
			if (SetSecureLockIcon != null)
				SetSecureLockIcon(sender, e);
		}

		public event BrowserClientToHostWindowEventHandler ClientToHostWindow;

		public void RaiseOnClientToHostWindow(object sender, BrowserClientToHostWindowEvent e) 
		{
			if (ClientToHostWindow != null)
				ClientToHostWindow(sender, e);
		}

		public event BrowserWindowClosingEventHandler WindowClosing;

		public void RaiseOnWindowClosing(object sender, BrowserWindowClosingEvent e) 
		{
			if (WindowClosing != null)
				WindowClosing(sender, e);
		}

		public event BrowserWindowSetHeightEventHandler WindowSetHeight;

		public void RaiseOnWindowSetHeight(object sender, BrowserWindowSetHeightEvent e) 
		{
			if (WindowSetHeight != null)
				WindowSetHeight(sender, e);
		}

		public event BrowserWindowSetWidthEventHandler WindowSetWidth;

		public void RaiseOnWindowSetWidth(object sender, BrowserWindowSetWidthEvent e) 
		{
			if (WindowSetWidth != null)
				WindowSetWidth(sender, e);
		}

		public event BrowserWindowSetTopEventHandler WindowSetTop;

		public void RaiseOnWindowSetTop(object sender, BrowserWindowSetTopEvent e) 
		{
			if (WindowSetTop != null)
				WindowSetTop(sender, e);
		}

		public event BrowserWindowSetLeftEventHandler WindowSetLeft;

		public void RaiseOnWindowSetLeft(object sender, BrowserWindowSetLeftEvent e) 
		{
			if (WindowSetLeft != null)
				WindowSetLeft(sender, e);
		}

		public event BrowserWindowSetResizableEventHandler WindowSetResizable;

		public void RaiseOnWindowSetResizable(object sender, BrowserWindowSetResizableEvent e) 
		{
			if (WindowSetResizable != null)
				WindowSetResizable(sender, e);
		}

		public event BrowserOnVisibleEventHandler OnVisible;

		public void RaiseOnOnVisible(object sender, BrowserOnVisibleEvent e) 
		{
			if (OnVisible != null)
				OnVisible(sender, e);
		}

		public event EventHandler OnQuit;

		public void RaiseOnOnQuit(object sender, EventArgs e) 
		{
			if (OnQuit != null)
				OnQuit(sender, e);
		}

		public event BrowserDocumentCompleteEventHandler DocumentComplete;

		public void RaiseOnDocumentComplete(object sender, BrowserDocumentCompleteEvent e) 
		{
			// The url must equal "about:blank" exactly, so a completion with any other url, such
			// as a frame's, leaves the string waiting.
			if (this.pendingHtml != null && e.url == "about:blank")
			{
				this.browser.DocumentHtml = this.pendingHtml;
				// Cleared so the string is written at most once for each Navigate(null).
				this.pendingHtml = null;
			}
			// Handlers run after the write, so a DocumentComplete handler that reads DocumentHtml
			// already sees the written HTML.
			if (DocumentComplete != null)
				DocumentComplete(sender, e);
		}

		public event BrowserNavigateComplete2EventHandler NavigateComplete2;

		public void RaiseOnNavigateComplete2(object sender, BrowserNavigateComplete2Event e) 
		{
			if (NavigateComplete2 != null)
				NavigateComplete2(sender, e);
		}

		public event BrowserNewWindow2EventHandler NewWindow2;

		public void RaiseOnNewWindow2(object sender, BrowserNewWindow2Event e) 
		{
			if (NewWindow2 != null)
				NewWindow2(sender, e);
		}

		public event BrowserBeforeNavigate2EventHandler BeforeNavigate2;

		public void RaiseOnBeforeNavigate2(object sender, BrowserBeforeNavigate2Event e) 
		{
			// Handlers receive the same event object, so a Cancel value they set is visible on e
			// after this returns.
			if (BeforeNavigate2 != null)
				BeforeNavigate2(sender, e);
		}

		public event BrowserPropertyChangeEventHandler PropertyChange;

		public void RaiseOnPropertyChange(object sender, BrowserPropertyChangeEvent e) 
		{
			if (PropertyChange != null)
				PropertyChange(sender, e);
		}

		public event BrowserTitleChangeEventHandler TitleChange;

		public void RaiseOnTitleChange(object sender, BrowserTitleChangeEvent e) 
		{
			if (TitleChange != null)
				TitleChange(sender, e);
		}

		public event EventHandler DownloadComplete;

		public void RaiseOnDownloadComplete(object sender, EventArgs e) 
		{
			if (DownloadComplete != null)
				DownloadComplete(sender, e);
		}

		public event EventHandler DownloadBegin;

		public void RaiseOnDownloadBegin(object sender, EventArgs e) 
		{
			if (DownloadBegin != null)
				DownloadBegin(sender, e);
		}

		public event BrowserCommandStateChangeEventHandler CommandStateChange;

		public void RaiseOnCommandStateChange(object sender, BrowserCommandStateChangeEvent e) 
		{
			if (CommandStateChange != null)
				CommandStateChange(sender, e);
		}

		public event BrowserProgressChangeEventHandler ProgressChange;

		public void RaiseOnProgressChange(object sender, BrowserProgressChangeEvent e) 
		{
			if (ProgressChange != null)
				ProgressChange(sender, e);
		}

		public event BrowserStatusTextChangeEventHandler StatusTextChange;

		public void RaiseOnStatusTextChange(object sender, BrowserStatusTextChangeEvent e) 
		{
			if (StatusTextChange != null)
				StatusTextChange(sender, e);
		}
	}
}
