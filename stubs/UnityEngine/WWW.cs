// A plain stand-in for Unity's WWW: a GET through .NET's HttpClient, which honours HttpClient.DefaultProxy.
// A failed request leaves text empty, as in Unity.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		private Task<string> request = null;

		public WWW (string url)
		{
			HttpClient client = new HttpClient ();
			client.Timeout = TimeSpan.FromSeconds (3);
			Console.WriteLine ("request: GET " + url);
			request = client.GetStringAsync (url);
		}
		public string text {
			get {
				Wait ();
				return request.IsCompletedSuccessfully ? request.Result : "";
			}
		}
		internal void Wait ()
		{
			try {
				request.Wait ();
			} catch (AggregateException) {
			}
		}
	}
}
