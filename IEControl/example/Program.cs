namespace IEControlExample
{
	using System;
	using System.Windows.Forms;
	using IEControl;

	// IEControl Example
	// Shows a small HTML string in an HtmlControl and prints the browser events it receives.
	// The form closes itself three seconds after the document completes, so it can be run from
	// a command line (for example under xvfb-run).
	public class Program
	{
		[STAThread]
		public static void Main() 
		{
			Form form = new Form();
			form.Text = "IEControl Example";
			HtmlControl htmlControl = new HtmlControl();
			htmlControl.Dock = DockStyle.Fill;
			form.Controls.Add(htmlControl);

			htmlControl.BeforeNavigate2 += delegate(object sender, BrowserBeforeNavigate2Event e)
			{
				Console.WriteLine("BeforeNavigate2: url={0} cancel={1}", e.url, e.Cancel);
			};
			htmlControl.NavigateComplete2 += delegate(object sender, BrowserNavigateComplete2Event e)
			{
				Console.WriteLine("NavigateComplete2: url={0}", e.url);
			};
			htmlControl.DocumentComplete += delegate(object sender, BrowserDocumentCompleteEvent e)
			{
				Console.WriteLine("DocumentComplete: url={0} html={1}", e.url, ((SHDocVw.WebBrowser)e.pDisp).DocumentHtml);
				Timer timer = new Timer();
				timer.Interval = 3000;
				timer.Tick += delegate { timer.Stop(); form.Close(); };
				timer.Start();
			};
			form.Shown += delegate
			{
				htmlControl.Html = "<html><body><h1>Hello</h1><p>IEControl example.</p></body></html>";
				htmlControl.Navigate(null);
			};
			Application.Run(form);
		}
	}
}
