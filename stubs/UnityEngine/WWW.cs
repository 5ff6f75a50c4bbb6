// A plain stand-in for Unity's WWW: a GET through .NET's HttpClient, which honours HttpClient.DefaultProxy.
// The stand-in's frames take no real time, so the request ends before the constructor returns, as one that
// ends within a frame; a failed request leaves text empty, as in Unity.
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
			try {
				request.Wait ();
			} catch (AggregateException) {
			}
		}
		public string text {
			get { return request.IsCompletedSuccessfully ? request.Result : ""; }
		}
	}
}
