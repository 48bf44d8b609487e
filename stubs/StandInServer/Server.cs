// Stand-in server (see README, "stubs/"): listens on 127.0.0.1 and hands each request to the first
// route set that takes it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace StandInServer
{
    /// <summary>
    /// A set of routes; Handle answers the request and returns true when the route is its own.
    /// </summary>
    public interface IRoutes
    {
        bool Handle(HttpListenerContext context);
    }

    public sealed class Server : IDisposable
    {
        public static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";

        private readonly HttpListener listener = new HttpListener();
        private readonly List<IRoutes> routes = new List<IRoutes>();

        public Server(int port)
        {
            BaseUrl = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(BaseUrl);
        }

        public string BaseUrl { get; private set; }

        public void Register(IRoutes routeSet)
        {
            routes.Add(routeSet);
        }

        public void Start()
        {
            listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Close();
            foreach (IDisposable routeSet in routes.OfType<IDisposable>())
            {
                routeSet.Dispose();
            }
        }

        public static string ReadBody(HttpListenerContext context)
        {
            using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        public static JObject ReadJson(HttpListenerContext context)
        {
            return JObject.Parse(ReadBody(context));
        }

        /// <summary>
        /// The root (Envelope) of the request's SOAP envelope.
        /// </summary>
        public static XElement ReadSoap(HttpListenerContext context)
        {
            return XDocument.Parse(ReadBody(context)).Root;
        }

        public static void ReplyJson(HttpListenerContext context, int statusCode, JObject body)
        {
            Reply(context, statusCode, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(body.ToString(Newtonsoft.Json.Formatting.None)));
        }

        /// <summary>
        /// Replies with a SOAP envelope whose body holds the response element.
        /// </summary>
        public static void ReplySoap(HttpListenerContext context, XElement response)
        {
            XElement envelope = new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap), new XElement(Soap + "Body", response));
            Reply(context, 200, "text/xml; charset=utf-8", Encoding.UTF8.GetBytes(envelope.ToString(SaveOptions.DisableFormatting)));
        }

        public static void Reply(HttpListenerContext context, int statusCode, string contentType, byte[] body)
        {
            context.Response.StatusCode = statusCode;
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = body.Length;
            if (context.Request.HttpMethod != "HEAD")
            {
                context.Response.OutputStream.Write(body, 0, body.Length);
            }

            context.Response.Close();
        }

        private void Listen()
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

                ThreadPool.QueueUserWorkItem(_ => Dispatch(context));
            }
        }

        private void Dispatch(HttpListenerContext context)
        {
            try
            {
                foreach (IRoutes routeSet in routes)
                {
                    if (routeSet.Handle(context))
                    {
                        return;
                    }
                }

                Reply(context, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
                try
                {
                    Reply(context, 500, "text/plain", Encoding.UTF8.GetBytes(ex.Message));
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
