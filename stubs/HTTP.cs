// Stand-in for Basic4ppc's HTTP library (HTTP.WebRequest and HTTP.WebResponse):
// the members that src/b4p.cs calls, making real requests through System.Net.
using System.IO;

namespace HTTP
{
	public class WebRequest
	{
		private System.Net.HttpWebRequest request;

		public WebRequest(string url)
		{
			request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);
		}

		public string Method
		{
			set { request.Method = value; }
		}

		//milliseconds
		public int TimeOut
		{
			set { request.Timeout = value; }
		}

		public System.Net.WebResponse GetResponse()
		{
			return request.GetResponse();
		}
	}

	public class WebResponse
	{
		public System.Net.WebResponse Value;

		public string GetString()
		{
			using (StreamReader reader = new StreamReader(Value.GetResponseStream()))
				return reader.ReadToEnd();
		}

		public void Close()
		{
			Value.Close();
		}
	}
}
