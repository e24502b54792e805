/*
 * Checks that the HTML control, sent to null, loads about:blank, writes its Html text into the
 * page and raises its navigation events in order, and that a BeforeNavigate2 handler setting
 * Cancel stops a later navigation.
 */
using System.Collections.Generic;
using IEControl;
using Xunit;

namespace FeedGarner.Tests
{
	/// <summary>The browser control library, used as MainForm uses it.</summary>
	public class HtmlControlTests
	{
		[Fact]
		public void NavigatingToNullShowsTheHtmlAndABeforeNavigateHandlerCanCancel()
		{
			HtmlControl control = new HtmlControl();
			SHDocVw.WebBrowser browser = (SHDocVw.WebBrowser)control.Controls[0];
			List<string> events = new List<string>();
			// Cancels every address but about:blank, so the second Navigate raises only its before
			// event and the page keeps the hello text.
			control.BeforeNavigate2 += (sender, e) => { events.Add("before " + e.url); e.Cancel = e.url != "about:blank"; };
			control.NavigateComplete2 += (sender, e) => events.Add("navigated " + e.url);
			control.DocumentComplete += (sender, e) => events.Add("complete " + ((SHDocVw.WebBrowser)e.pDisp).DocumentHtml);

			control.Html = "<p>hello</p>";
			control.Navigate(null);
			control.Navigate("http://a.invalid/");

			Assert.Equal("<p>hello</p>", browser.DocumentHtml);
			Assert.Equal(new[] { "before about:blank", "navigated about:blank", "complete <p>hello</p>", "before http://a.invalid/" }, events);
		}
	}
}
