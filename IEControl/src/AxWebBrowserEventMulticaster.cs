/*
 * Forwards the browser's DWebBrowserEvents2 callbacks as events on an HtmlControl. Each callback
 * wraps its arguments in the matching event class from AxWebBrowserEvent.cs and passes it to one
 * of the parent's RaiseOn methods, with the parent, not this object, as sender. For parameters
 * passed by ref, the values on the event object are copied back out after the handlers return.
 * That copy-back is how handlers cancel or rewrite navigation, downloads, window closing and new
 * windows. The parent is fixed at construction and shared by every callback.
 */
namespace IEControl
{
	using System;

	// WebBrowser Event Multicaster
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	[System.CLSCompliantAttribute(false)]
	public class AxWebBrowserEventMulticaster : SHDocVw.DWebBrowserEvents2
	{
		/// <summary>
		/// Set once by the constructor and dereferenced by every callback that raises an event, so
		/// it must be non-null before the browser starts firing events.
		/// </summary>
		private HtmlControl parent = null;

		public AxWebBrowserEventMulticaster(HtmlControl parent)
		{
			this.parent = parent;
		}

		public virtual void PrivacyImpactedStateChange(bool bImpacted) 
		{
			BrowserPrivacyImpactedStateChangeEvent e = new BrowserPrivacyImpactedStateChangeEvent(bImpacted);
			parent.RaiseOnPrivacyImpactedStateChange(parent, e);
		}

		public virtual void UpdatePageStatus(object pDisp, ref object nPage, ref object fDone) 
		{
			BrowserUpdatePageStatusEvent e = new BrowserUpdatePageStatusEvent(pDisp, nPage, fDone);
			parent.RaiseOnUpdatePageStatus(parent, e);
			// The event object holds its own copies of the ref arguments, so without this
			// copy-back any changes a handler makes would never reach the browser.
			nPage = e.nPage;
			fDone = e.fDone;
		}

		public virtual void PrintTemplateTeardown(object pDisp) 
		{
			BrowserPrintTemplateTeardownEvent e = new BrowserPrintTemplateTeardownEvent(pDisp);
			parent.RaiseOnPrintTemplateTeardown(parent, e);
		}

		public virtual void PrintTemplateInstantiation(object pDisp) 
		{
			BrowserPrintTemplateInstantiationEvent e = new BrowserPrintTemplateInstantiationEvent(pDisp);
			parent.RaiseOnPrintTemplateInstantiation(parent, e);
		}

		public virtual void NavigateError(object pDisp, ref object uRL, ref object frame, ref object statusCode, ref bool cancel) 
		{
			// The URL stays an object here, unlike the navigation events, so no string cast
			// happens and any type is passed through.
			BrowserNavigateErrorEvent e = new BrowserNavigateErrorEvent(pDisp, uRL, frame, statusCode, cancel);
			parent.RaiseOnNavigateError(parent, e);
			uRL = e.uRL;
			frame = e.frame;
			statusCode  = e.statusCode;
			// A handler that sets e.Cancel to true makes cancel true on return; if no handler
			// touches it, the incoming value goes back unchanged.
			cancel = e.Cancel;
		}

		public virtual void FileDownload(ref bool cancel) 
		{
			BrowserFileDownloadEvent e = new BrowserFileDownloadEvent(cancel);
			parent.RaiseOnFileDownload(parent, e);
			cancel = e.Cancel;
		}

		public virtual void SetSecureLockIcon(int secureLockIcon) 
		{
			// The int is converted to SHDocVw.SecureLockIconConstants inside the event
			// constructor.
			BrowserSetSecureLockIconEvent e = new BrowserSetSecureLockIconEvent(secureLockIcon);
			parent.RaiseOnSetSecureLockIcon(parent, e);
		}

		public virtual void ClientToHostWindow(ref int cX, ref int cY) 
		{
			BrowserClientToHostWindowEvent e = new BrowserClientToHostWindowEvent(cX, cY);
			parent.RaiseOnClientToHostWindow(parent, e);
			// Handlers may adjust both values in place; for example, a handler that raises cY from
			// 300 to 320 sends 320 back to the browser.
			cX = e.cX;
			cY = e.cY;
		}

		public virtual void WindowClosing(bool isChildWindow, ref bool cancel) 
		{
			BrowserWindowClosingEvent e = new BrowserWindowClosingEvent(isChildWindow, cancel);
			parent.RaiseOnWindowClosing(parent, e);
			cancel = e.Cancel;
		}

		public virtual void WindowSetHeight(int height) 
		{
			BrowserWindowSetHeightEvent e = new BrowserWindowSetHeightEvent(height);
			parent.RaiseOnWindowSetHeight(parent, e);
		}

		public virtual void WindowSetWidth(int width) 
		{
			BrowserWindowSetWidthEvent e = new BrowserWindowSetWidthEvent(width);
			parent.RaiseOnWindowSetWidth(parent, e);
		}

		public virtual void WindowSetTop(int top) 
		{
			BrowserWindowSetTopEvent e = new BrowserWindowSetTopEvent(top);
			parent.RaiseOnWindowSetTop(parent, e);
		}

		public virtual void WindowSetLeft(int left) 
		{
			BrowserWindowSetLeftEvent e = new BrowserWindowSetLeftEvent(left);
			parent.RaiseOnWindowSetLeft(parent, e);
		}

		public virtual void WindowSetResizable(bool resizable) 
		{
			BrowserWindowSetResizableEvent e = new BrowserWindowSetResizableEvent(resizable);
			parent.RaiseOnWindowSetResizable(parent, e);
		}

		public virtual void OnTheaterMode(bool theaterMode) 
		{
		}

		public virtual void OnFullScreen(bool fullScreen) 
		{
		}

		public virtual void OnStatusBar(bool statusBar) 
		{
		}

		public virtual void OnMenuBar(bool menuBar) 
		{
		}

		public virtual void OnToolBar(bool toolBar) 
		{
		}

		public virtual void OnVisible(bool visible) 
		{
			BrowserOnVisibleEvent e = new BrowserOnVisibleEvent(visible);
			parent.RaiseOnOnVisible(parent, e);
		}

		public virtual void OnQuit() 
		{
			// Quit, DownloadBegin and DownloadComplete carry no data, so each raises a plain
			// EventArgs.
			EventArgs e = new EventArgs();
			parent.RaiseOnOnQuit(parent, e);
		}

		public virtual void DocumentComplete(object pDisp, ref object uRL) 
		{
			// The event constructor casts uRL to string, so a non-null URL of another type throws
			// there, before any handler runs.
			BrowserDocumentCompleteEvent e = new BrowserDocumentCompleteEvent(pDisp, uRL);
			parent.RaiseOnDocumentComplete(parent, e);
			// Writes the handler's string back into the ref argument.
			uRL = e.url;
		}

		public virtual void NavigateComplete2(object pDisp, ref object uRL) 
		{
			BrowserNavigateComplete2Event e = new BrowserNavigateComplete2Event(pDisp, uRL);
			parent.RaiseOnNavigateComplete2(parent, e);
			uRL = e.url;
		}

		public virtual void NewWindow2(ref object ppDisp, ref bool cancel) 
		{
			BrowserNewWindow2Event e = new BrowserNewWindow2Event(ppDisp, cancel);
			parent.RaiseOnNewWindow2(parent, e);
			// A handler may replace ppDisp with its own object, which is then handed back to the
			// browser along with the cancel flag.
			ppDisp = e.ppDisp;
			cancel = e.Cancel;
		}

		public virtual void BeforeNavigate2(object pDisp, ref object uRL, ref object flags, ref object targetFrameName, ref object postData, ref object headers, ref bool cancel) 
		{
			// For example, if a handler only sets e.Cancel to true, every ref argument gets its
			// original value back and cancel becomes true.
			BrowserBeforeNavigate2Event e = new BrowserBeforeNavigate2Event(pDisp, uRL, flags, targetFrameName, postData, headers, cancel);
			parent.RaiseOnBeforeNavigate2(parent, e);
			uRL = e.url;
			flags = e.flags;
			targetFrameName = e.targetFrameName;
			postData = e.postData;
			headers = e.headers;
			// Each outgoing value reads a separate field, so the order of these copies does not
			// matter.
			cancel = e.Cancel;
		}

		public virtual void PropertyChange(string szProperty) 
		{
			BrowserPropertyChangeEvent e = new BrowserPropertyChangeEvent(szProperty);
			parent.RaiseOnPropertyChange(parent, e);
		}

		public virtual void TitleChange(string text) 
		{
			BrowserTitleChangeEvent e = new BrowserTitleChangeEvent(text);
			parent.RaiseOnTitleChange(parent, e);
		}

		public virtual void DownloadComplete() 
		{
			EventArgs e = new EventArgs();
			parent.RaiseOnDownloadComplete(parent, e);
		}

		public virtual void DownloadBegin() 
		{
			EventArgs e = new EventArgs();
			parent.RaiseOnDownloadBegin(parent, e);
		}

		public virtual void CommandStateChange(int command, bool enable) 
		{
			BrowserCommandStateChangeEvent e = new BrowserCommandStateChangeEvent(command, enable);
			parent.RaiseOnCommandStateChange(parent, e);
		}

		public virtual void ProgressChange(int progress, int progressMax) 
		{
			// Both counts pass through unchanged; no ratio is computed here.
			BrowserProgressChangeEvent e = new BrowserProgressChangeEvent(progress, progressMax);
			parent.RaiseOnProgressChange(parent, e);
		}

		public virtual void StatusTextChange(string text) 
		{
			BrowserStatusTextChangeEvent e = new BrowserStatusTextChangeEvent(text);
			parent.RaiseOnStatusTextChange(parent, e);
		}
	}
}
