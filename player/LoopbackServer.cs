// The HTTP listener of the server stand-ins on 127.0.0.1: a free port, one request at a time, each printed with its answer.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public abstract class LoopbackServer : IDisposable
{
	private readonly HttpListener listener = new HttpListener();
	private readonly string name;

	protected LoopbackServer(string name)
	{
		this.name = name;
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Uri = "http://127.0.0.1:" + port;
		listener.Prefixes.Add(Uri + "/");
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	public string Uri { get; private set; }

	public void Dispose()
	{
		listener.Close();
	}

	protected abstract int Handle(HttpListenerRequest request, string body, out string answer);

	private void Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try
			{
				context = listener.GetContext();
			}
			catch (Exception)
			{
				return;
			}
			string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
			string answer;
			int status;
			lock (this)
			{
				status = Handle(context.Request, body, out answer);
			}
			Console.Error.WriteLine(name + ": " + context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " " + body + " -> " + status + " " + answer);
			byte[] data = Encoding.UTF8.GetBytes(answer);
			context.Response.StatusCode = status;
			context.Response.ContentType = answer.StartsWith("{") ? "application/json" : "text/plain";
			context.Response.OutputStream.Write(data, 0, data.Length);
			context.Response.Close();
		}
	}
}
