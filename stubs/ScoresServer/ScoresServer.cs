// A plain stand-in for the game's scores server, on 127.0.0.1 only. It takes requests as a proxy gets
// them (the whole address in the request line): api.php?score=N&type=4 records N; api.php?type=2
// answers the best score recorded, an empty body while there is none.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

public static class ScoresServer
{
	public static void Main (string[] args)
	{
		TcpListener listener = new TcpListener (IPAddress.Loopback, args.Length > 0 ? int.Parse (args [0]) : 8080);
		listener.Start ();
		Console.WriteLine ("scores server on " + listener.LocalEndpoint);
		Serve (listener);
	}
	public static void Serve (TcpListener listener)
	{
		int best = -1;
		while (true) {
			using (TcpClient client = listener.AcceptTcpClient ()) {
				Answer (client.GetStream (), ref best);
			}
		}
	}
	private static void Answer (Stream stream, ref int best)
	{
		StreamReader reader = new StreamReader (stream);
		string request = reader.ReadLine () ?? "";
		while (string.IsNullOrEmpty (reader.ReadLine ()) == false) {
		}
		Console.WriteLine ("scores server: " + request);
		string[] query = request.Split (' ').ElementAtOrDefault (1)?.Split ('?').ElementAtOrDefault (1)?.Split ('&') ?? new string[0];
		string body = "";
		int score = 0;
		if (query.Contains ("type=4") && query.Any (q => q.StartsWith ("score=") && int.TryParse (q.Substring (6), out score))) {
			best = Math.Max (best, score);
		} else if (query.Contains ("type=2") && best >= 0) {
			body = best.ToString ();
		}
		byte[] answer = Encoding.ASCII.GetBytes ("HTTP/1.1 200 OK\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n" + body);
		stream.Write (answer, 0, answer.Length);
	}
}
