/*
 * Sends an HTTP GET in its constructor, through the configured proxy and with credentials if
 * given, and keeps the response. Stream is null unless the status was 200; Close releases both.
 */
namespace FeedGarner.src
{
	using System.Net;
	using System.IO;

	public class WebResource
	{
		Stream		stream;
		HttpWebResponse response;

		public WebResource(string uri, string userName, string password)
		{
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
			request.Method="GET";
		
			if(Settings.GetSettings.UseProxy)
			{
				request.Proxy=GetProxy();
			}

			// Both values are needed; if either is null, no credentials are sent.
			if(userName != null && password != null)
			{
				request.Credentials=new NetworkCredential(userName,password);
			}

			// ------ open response ------
			response = (HttpWebResponse)request.GetResponse();
			// ------ 200 for status OK ----
			if(response.StatusCode == HttpStatusCode.OK)
			{
				stream = response.GetResponseStream();
			}
		}

		public Stream Stream{get{return stream;}}

		private WebProxy GetProxy()
		{
			WebProxy wp;
			Settings s = Settings.GetSettings;
			if(s.UseIEProxy)
			{
				// Takes the system's default proxy settings instead of the configured URI.
				wp=WebProxy.GetDefaultProxy();
			}
			else
			{
				// True bypasses the proxy for local addresses.
				wp=new WebProxy(s.ProxyUri, true);
				wp.Credentials = new NetworkCredential(s.ProxyUserName, s.ProxyPassword);
			}
			
			return wp;
		}

		public void Close()
		{
			if(stream!=null) stream.Close();
			response.Close();
		}

	}
}
