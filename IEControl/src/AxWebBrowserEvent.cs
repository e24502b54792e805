using System;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;

using IEControl;

namespace IEControl
{

	// Web Browser Privacy Status Change Event
	public class BrowserPrivacyImpactedStateChangeEvent : EventArgs 
	{
		/// <summary>
		/// Public field, so handlers can read and overwrite it; nothing reads it back after
		/// raising.
		/// </summary>
		public bool bImpacted;

		public BrowserPrivacyImpactedStateChangeEvent(bool bImpacted) 
		{
			this.bImpacted = bImpacted;
		}
	}

	// Web Browser Print Template Teardown Event
	public class BrowserPrintTemplateTeardownEvent : EventArgs 
	{
		public object pDisp;

		public BrowserPrintTemplateTeardownEvent(object pDisp) 
		{
			this.pDisp = pDisp;
		}
	}

	// Web Browser Print Template Instantiation Event
	public class BrowserPrintTemplateInstantiationEvent : EventArgs 
	{
		public object pDisp;

		public BrowserPrintTemplateInstantiationEvent(object pDisp) 
		{
			this.pDisp = pDisp;
		}
	}

	// Web Browser Download Event
	public class BrowserFileDownloadEvent : System.ComponentModel.CancelEventArgs 
	{
		/// <summary>
		/// Only the cancel flag is carried; the default comes from the browser's value passed in.
		/// </summary>
		public BrowserFileDownloadEvent (bool cancel) : base (cancel) {} 
	}

	// Web Browser Secure Lock Icon Related Event.
	// When you want to learn various Secure Lock Icon's Meaning, Please refer MSDN.
	public class BrowserSetSecureLockIconEvent : EventArgs 
	{
		/// <summary>
		/// Stored as the interop enum so handlers can compare against named constants. The cast
		/// performs no range check, so an unknown integer is kept as is.
		/// </summary>
		public SHDocVw.SecureLockIconConstants secureLockIcon;

		public BrowserSetSecureLockIconEvent(int secureLockIcon) 
		{
			this.secureLockIcon = (SHDocVw.SecureLockIconConstants)secureLockIcon;
		}
	}

	// Web Browser Window Closing Event
	public class BrowserWindowClosingEvent : System.ComponentModel.CancelEventArgs 
	{
		/// <summary>
		/// isChildWindow tells a handler whether the closing window is a child; Cancel starts at
		/// the browser's value.
		/// </summary>
		public BrowserWindowClosingEvent (bool isChildWindow, bool cancel) : base (cancel) 
		{
			this.isChildWindow = isChildWindow;
		}

		public bool isChildWindow;
	}

	// Web Browser Window Set Height Event
	public class BrowserWindowSetHeightEvent: EventArgs 
	{
		/// <summary>
		/// Handlers may change this, but the sink does not copy it back, so the browser ignores the
		/// change. The same holds for the width, top, left and resizable events below.
		/// </summary>
		public int height;

		public BrowserWindowSetHeightEvent(int height) 
		{
			this.height = height;
		}
	}

	// Web Browser Window Set Width Event
	public class BrowserWindowSetWidthEvent: EventArgs 
	{
		public int width;

		public BrowserWindowSetWidthEvent(int width) 
		{
			this.width = width;
		}
	}

	// Web Browser Window Set Top Event
	public class BrowserWindowSetTopEvent: EventArgs 
	{
		public int top;

		public BrowserWindowSetTopEvent(int top) 
		{
			this.top = top;
		}
	}

	// Web Browser Window Set Left Event
	public class BrowserWindowSetLeftEvent: EventArgs 
	{
		public int left;

		public BrowserWindowSetLeftEvent(int left) 
		{
			this.left = left;
		}
	}

	// Web Browser Window Set Resizable Event
	public class BrowserWindowSetResizableEvent: EventArgs 
	{
		public bool resizable;

		public BrowserWindowSetResizableEvent(bool resizable) 
		{
			this.resizable = resizable;
		}
	}

	// Web Browser On Theater Mode Event
	public class BrowserOnTheaterModeEvent : EventArgs 
	{
		/// <summary>
		/// These four bar and mode types are defined but the sink's matching methods raise nothing,
		/// so handlers using them are never called from there.
		/// </summary>
		public bool theaterMode;

		public BrowserOnTheaterModeEvent(bool theaterMode) 
		{
			this.theaterMode = theaterMode;
		}
	}

	// Web Browser On Full Screen Event
	public class BrowserOnFullScreenEvent : EventArgs 
	{
		public bool fullScreen;

		public BrowserOnFullScreenEvent(bool fullScreen) 
		{
			this.fullScreen = fullScreen;
		}
	}

	// Web Browser On Status Bar Event
	public class  BrowserOnStatusBarEvent : EventArgs 
	{
		public bool statusBar;

		public BrowserOnStatusBarEvent(bool statusBar) 
		{
			this.statusBar = statusBar;
		}
	}

	// Web Browser On Menu Bar Event
	public class BrowserOnMenuBarEvent : EventArgs 
	{
		public bool menuBar;

		public BrowserOnMenuBarEvent(bool menuBar) 
		{
			this.menuBar = menuBar;
		}
	}

	// Web Browser On Tool Bar Event
	public class BrowserOnToolBarEvent : EventArgs 
	{
		public bool toolBar;

		public BrowserOnToolBarEvent(bool toolBar) 
		{
			this.toolBar = toolBar;
		}
	}

	// Web Browser On Visible Event
	public class BrowserOnVisibleEvent : EventArgs 
	{
		public bool visible;

		public BrowserOnVisibleEvent(bool visible) 
		{
			this.visible = visible;
		}
	}

	// Web Browser Document Complete Event
	public class BrowserDocumentCompleteEvent : EventArgs 
	{
		/// <summary>
		/// Kept as object because the browser passes an interface for the frame or top document;
		/// handlers must cast it themselves.
		/// </summary>
		public object pDisp;
		public string url;

		public BrowserDocumentCompleteEvent(object pDisp, object uRL) 
		{
			this.pDisp = pDisp;
			// The direct cast throws InvalidCastException if the browser passes a non-string
			// value; a null reference passes through as null.
			this.url = (string)uRL;
		}
	}

	// Web Browser Nav Complete Event
	public class BrowserNavigateComplete2Event : EventArgs 
	{
		public object pDisp;
		public string url;

		public BrowserNavigateComplete2Event(object pDisp, object uRL) 
		{
			this.pDisp = pDisp;
			// Same cast rule as the document complete event: a non-string value throws, null stays
			// null.
			this.url = (string)uRL;
		}
	}

	// Web Browser New Window Event
	public class BrowserNewWindowEvent : System.ComponentModel.CancelEventArgs 
	{
		/// <summary>
		/// Starts empty but the constructor overwrites it, so a null url argument leaves the
		/// property null.
		/// </summary>
		private string _url = string.Empty;

		public BrowserNewWindowEvent(string url, bool cancel) : base (cancel) 
		{
			this._url = url;
		}

		/// <summary>
		/// Read only, so a handler can cancel the window but cannot redirect it through this type.
		/// </summary>
		public string url 
		{
			get { return this._url; }
		}
	}

	// Web Browser New Window 2 Event
	public class BrowserNewWindow2Event : System.ComponentModel.CancelEventArgs 
	{
		/// <summary>
		/// Public and writable so a handler can hand back another browser object; the sink copies
		/// it back to the browser.
		/// </summary>
		public object ppDisp;

		public BrowserNewWindow2Event(object ppDisp, bool cancel) : base (cancel) 
		{
			this.ppDisp = ppDisp;
		}
	}

	// Web Browser Property Change Event
	public class BrowserPropertyChangeEvent : EventArgs 
	{
		/// <summary>
		/// Holds the name of the changed property as the browser reports it; it is passed on
		/// unchanged.
		/// </summary>
		public string szProperty;

		public BrowserPropertyChangeEvent(string szProperty) 
		{
			this.szProperty = szProperty;
		}
	}

	// Web Browser Title Change Event
	public class BrowserTitleChangeEvent : EventArgs 
	{
		/// <summary>
		/// May be null or empty as delivered; handlers should not assume a title is present.
		/// </summary>
		public String text;

		public BrowserTitleChangeEvent(String text) 
		{
			this.text = text;
		}
	}

	// Web Browser Status Text Change Event
	public class  BrowserStatusTextChangeEvent : EventArgs 
	{
		public String text;

		public BrowserStatusTextChangeEvent(String text) 
		{
			this.text = text;
		}
	}

	// Web Browser Context Menu Cancel Event Args
	public class BrowserContextMenuCancelEventArgs : System.ComponentModel.CancelEventArgs 
	{
		/// <summary>
		/// The location is fixed when the event is built; handlers can only read it and set Cancel.
		/// </summary>
		private Point location;

		/// <summary>
		/// The parameter name is spelled as it stands; it is stored into location unchanged.
		/// </summary>
		public BrowserContextMenuCancelEventArgs(Point loaction, bool cancel) : base(cancel) 
		{
			this.location = loaction;
		}

		public Point Location 
		{
			get{ return this.location; }
		}
	}

	// Web Browser Web Translate Url Event Args
	public class BrowserTranslateUrlEventArgs : EventArgs 
	{
		private string url;
		private string translatedUrl;

		/// <summary>
		/// Both fields start as the same string, so if no handler sets TranslatedUrl it equals Url,
		/// and the caller can compare the two to see whether a handler changed it.
		/// </summary>
		public BrowserTranslateUrlEventArgs(string url) 
		{
			this.url = this.translatedUrl = url;
		}

		public string Url
		{
			get { return url; }
		}

		/// <summary>
		/// Only this value is writable; Url always keeps the address first given.
		/// </summary>
		public string TranslatedUrl
		{
			get { return translatedUrl; }
			set { translatedUrl = value; }
		}
	}

	// Web Browser Before Navigate 2 Event
	public class BrowserBeforeNavigate2Event : System.ComponentModel.CancelEventArgs 
	{
		public object pDisp;
		public string url;
		public object flags;
		public object targetFrameName;
		public object postData;
		public object headers;

		public BrowserBeforeNavigate2Event(object pDisp, object uRL, object flags, object targetFrameName, object postData, object headers, bool cancel) : base (cancel) 
		{
			this.pDisp = pDisp;
			// Same cast rule as the document complete event: a non-string value throws, null stays
			// null.
			this.url = (string)uRL;
			this.flags = flags;
			this.targetFrameName = targetFrameName;
			this.postData = postData;
			this.headers = headers;
		}
	}

	// Web Browser Client To Host Window Event
	public class BrowserClientToHostWindowEvent : EventArgs 
	{
		public int cX;
		public int cY;

		public BrowserClientToHostWindowEvent(int cX, int cY) 
		{
			this.cX = cX;
			this.cY = cY;
		}
	}

	// Web Browser Command State Change Event
	public class BrowserCommandStateChangeEvent : EventArgs 
	{
		public int command;
		public bool enable;

		public BrowserCommandStateChangeEvent(int command, bool enable) 
		{
			this.command = command;
			this.enable = enable;
		}
	}

	// Web Browser Navigate Error Event
	public class BrowserNavigateErrorEvent : System.ComponentModel.CancelEventArgs 
	{
		public object pDisp;
		public object uRL;
		public object frame;
		public object statusCode;

		public BrowserNavigateErrorEvent(object pDisp, object uRL, object frame, object statusCode, bool cancel) : base (cancel) 
		{
			this.pDisp = pDisp;
			this.uRL = uRL;
			this.frame = frame;
			this.statusCode = statusCode;
		}
	}

	// Web Browser Progress Change Event
	public class BrowserProgressChangeEvent : EventArgs 
	{
		public int progress;
		public int progressMax;

		public BrowserProgressChangeEvent(int progress, int progressMax) 
		{
			this.progress = progress;
			this.progressMax = progressMax;
		}
	}

	// Web Browser Update Page Status Event
	public class BrowserUpdatePageStatusEvent : EventArgs 
	{
		public object pDisp;
		public object nPage;
		public object fDone;

		public BrowserUpdatePageStatusEvent(object pDisp, object nPage, object fDone) 
		{
			this.pDisp = pDisp;
			this.nPage = nPage;
			this.fDone = fDone;
		}
	}

	// Web Browser Navigate Event Handler
	public delegate void BrowserBeforeNavigate2EventHandler(object sender , BrowserBeforeNavigate2Event e);
	// Web Browser Client To Host Window Event Handler
	public delegate void BrowserClientToHostWindowEventHandler(object sender, BrowserClientToHostWindowEvent e);
	// Web Browser Command State Change Event Handler
	public delegate void BrowserCommandStateChangeEventHandler(object sender, BrowserCommandStateChangeEvent e);
	// Web Browser Context Menu Cancel Event Handler
	public delegate void BrowserContextMenuCancelEventHandler( object sender, BrowserContextMenuCancelEventArgs e );
	// Web Browser Document Complete Event Handler
	public delegate void BrowserDocumentCompleteEventHandler(object sender, BrowserDocumentCompleteEvent e);
	// Web Browser Download Event Handler
	public delegate void BrowserFileDownloadEventHandler(object sender , BrowserFileDownloadEvent e);
	// Web Browser Navigate Complete 2 Event Handler
	public delegate void BrowserNavigateComplete2EventHandler(object sender, BrowserNavigateComplete2Event e);
	// Web Browser Navigate Error Event Handler
	public delegate void BrowserNavigateErrorEventHandler(object sender , BrowserNavigateErrorEvent e);
	// Web Browser New Window 2 Event Handler
	public delegate void BrowserNewWindow2EventHandler(object sender , BrowserNewWindow2Event e);
	// Web Browser New Window Event Handler
	public delegate void BrowserNewWindowEventHandler( object sender, BrowserNewWindowEvent e );
	// Web Browser On Full Screen Event Event Handler
	public delegate void BrowserOnFullScreenEventHandler(object sender, BrowserOnFullScreenEvent e);
	// Web Browser On Menu Bar Event Handler
	public delegate void BrowserOnMenuBarEventHandler(object sender, BrowserOnMenuBarEvent e);
	// Web Browser On Status Bar Event Handler
	public delegate void BrowserOnStatusBarEventHandler(object sender, BrowserOnStatusBarEvent e);
	// Web Browser On Theater Mode Event Handler
	public delegate void BrowserOnTheaterModeEventHandler(object sender, BrowserOnTheaterModeEvent e);
	// Web Browser On ToolBar Event Handler
	public delegate void BrowserOnToolBarEventHandler(object sender, BrowserOnToolBarEvent e);
	// Web Browser On Visible Event Handler
	public delegate void BrowserOnVisibleEventHandler(object sender, BrowserOnVisibleEvent e);
	// Web Browser Print Template Instantiation Event Handler
	public delegate void BrowserPrintTemplateInstantiationEventHandler(object sender, BrowserPrintTemplateInstantiationEvent e);
	// Web Browser Print Template Teardown Event Handler
	public delegate void BrowserPrintTemplateTeardownEventHandler(object sender, BrowserPrintTemplateTeardownEvent e);
	// Web Browser Privacy Impact State Change Event Handler
	public delegate void BrowserPrivacyImpactedStateChangeEventHandler(object sender, BrowserPrivacyImpactedStateChangeEvent e);
	// Web Browser Progress Change Event Handler
	public delegate void BrowserProgressChangeEventHandler(object sender, BrowserProgressChangeEvent e);
	// Web Browser Property Change Event Handler
	public delegate void BrowserPropertyChangeEventHandler(object sender, BrowserPropertyChangeEvent e);
	// Web Browser Ssl Lock Icon Event Handler
	public delegate void BrowserSetSecureLockIconEventHandler(object sender, BrowserSetSecureLockIconEvent e);
	// Web Browser Status Text Change Event Handler
	public delegate void BrowserStatusTextChangeEventHandler(object sender , BrowserStatusTextChangeEvent e);
	// Web Browser Title Change Event Handler
	public delegate void BrowserTitleChangeEventHandler(object sender , BrowserTitleChangeEvent e);
	// Web Browser Web Translate Url Event Handler
	public delegate void BrowserTranslateUrlEventHandler( object sender, BrowserTranslateUrlEventArgs e );
	// Web Broswer Update Page Status Event Handler
	public delegate void BrowserUpdatePageStatusEventHandler(object sender , BrowserUpdatePageStatusEvent e);
	// Web Browser Window Closing Event Handler
	public delegate void BrowserWindowClosingEventHandler(object sender, BrowserWindowClosingEvent e);
	// Web Browser Window Set Height Event Handler
	public delegate void BrowserWindowSetHeightEventHandler(object sender, BrowserWindowSetHeightEvent e);
	// Web Browser Window Set Left Event Handler
	public delegate void BrowserWindowSetLeftEventHandler(object sender, BrowserWindowSetLeftEvent e);
	// Web Browser Window Set Resizable Event Handler
	public delegate void BrowserWindowSetResizableEventHandler(object sender, BrowserWindowSetResizableEvent e);
	// Web Browser Window Set Top Event Handler
	public delegate void BrowserWindowSetTopEventHandler(object sender, BrowserWindowSetTopEvent e);
	// Web Browser Window Set Width Event Handler
	public delegate void BrowserWindowSetWidthEventHandler(object sender, BrowserWindowSetWidthEvent e);
}
