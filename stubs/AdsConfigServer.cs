// Stand-in for the ads config server that AdManager asks for its ad ids and priority lists
// (https://ads-config.example/...): an HttpListener on 127.0.0.1 serving the JSON files of one
// folder, with that host name pointed at it through WebRequest.RegisterPrefix, so AdManager's
// requests run unchanged. The folder is the one named by ADS_CONFIG, else ads-config/ beside the
// program (stubs/ads-config).
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

public static class AdsConfigServer
{
    const string Host = "https://ads-config.example/";
    static HttpListener listener;
    static string folder;

    public static void Start()
    {
        folder = Environment.GetEnvironmentVariable("ADS_CONFIG") ?? Path.Combine(AppContext.BaseDirectory, "ads-config");
        if (listener != null)
        {
            return;
        }

        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();

        listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Task.Run(Serve);
#pragma warning disable SYSLIB0014
        WebRequest.RegisterPrefix(Host, new Forward("http://127.0.0.1:" + port + "/"));
#pragma warning restore SYSLIB0014
    }

    static async Task Serve()
    {
        while (true)
        {
            var context = await listener.GetContextAsync();
            string file = Path.Combine(folder, Path.GetFileName(context.Request.Url.AbsolutePath));
            if (File.Exists(file))
            {
                byte[] body = File.ReadAllBytes(file);
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
            }
            else
            {
                context.Response.StatusCode = 404;
            }
            context.Response.Close();
        }
    }

    class Forward : IWebRequestCreate
    {
        readonly string server;

        public Forward(string server)
        {
            this.server = server;
        }

#pragma warning disable SYSLIB0014
        public WebRequest Create(Uri uri)
        {
            return WebRequest.Create(server + uri.PathAndQuery.TrimStart('/'));
        }
#pragma warning restore SYSLIB0014
    }
}
