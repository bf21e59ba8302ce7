// Part of the xsp4 stand-in (stubs/XspHost): one HttpListener request as ASP.NET's worker request.
// The answer is collected and sent when ASP.NET ends the request.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using System.Web.Hosting;

namespace XspHost
{
    internal class WorkerRequest : HttpWorkerRequest
    {
        private readonly HttpListenerContext context;
        private readonly MemoryStream body = new MemoryStream();
        private readonly string path;
        private bool lengthSent, ended;

        public WorkerRequest(HttpListenerContext context)
        {
            this.context = context;
            path = context.Request.Url.AbsolutePath;
        }

        public override string GetUriPath() => path;
        public override string GetFilePath() => path;
        public override string GetPathInfo() => string.Empty;
        public override string GetQueryString() => context.Request.Url.Query.TrimStart('?');
        public override byte[] GetQueryStringRawBytes() => Encoding.ASCII.GetBytes(GetQueryString());
        public override string GetRawUrl() => context.Request.RawUrl;
        public override string GetHttpVerbName() => context.Request.HttpMethod;
        public override string GetHttpVersion() => "HTTP/" + context.Request.ProtocolVersion;
        public override string GetProtocol() => "http";
        public override string GetRemoteAddress() => context.Request.RemoteEndPoint.Address.ToString();
        public override int GetRemotePort() => context.Request.RemoteEndPoint.Port;
        public override string GetLocalAddress() => context.Request.LocalEndPoint.Address.ToString();
        public override int GetLocalPort() => context.Request.LocalEndPoint.Port;
        public override string GetServerName() => context.Request.Url.Host;
        public override string GetAppPath() => HttpRuntime.AppDomainAppVirtualPath;
        public override string GetAppPathTranslated() => HttpRuntime.AppDomainAppPath;
        public override string GetFilePathTranslated() => MapPath(path);

        public override string MapPath(string virtualPath)
        {
            string relative = (virtualPath ?? "/").TrimStart('~').TrimStart('/').Replace('/', Path.DirectorySeparatorChar);
            return Path.Combine(HttpRuntime.AppDomainAppPath, relative);
        }

        public override string GetKnownRequestHeader(int index)
        {
            return context.Request.Headers[GetKnownRequestHeaderName(index)];
        }

        public override string GetUnknownRequestHeader(string name) => context.Request.Headers[name];

        public override string[][] GetUnknownRequestHeaders()
        {
            return context.Request.Headers.AllKeys.Where(name => GetKnownRequestHeaderIndex(name) < 0)
                .Select(name => new[] { name, context.Request.Headers[name] }).ToArray();
        }

        public override byte[] GetPreloadedEntityBody() => null;
        public override bool IsEntireEntityBodyIsPreloaded() => false;
        public override int GetTotalEntityBodyLength() => (int)Math.Max(0, context.Request.ContentLength64);
        public override int ReadEntityBody(byte[] buffer, int size) => context.Request.InputStream.Read(buffer, 0, size);

        public override void SendStatus(int statusCode, string statusDescription)
        {
            context.Response.StatusCode = statusCode;
            context.Response.StatusDescription = statusDescription;
        }

        public override void SendKnownResponseHeader(int index, string value)
        {
            SendUnknownResponseHeader(GetKnownResponseHeaderName(index), value);
        }

        public override void SendUnknownResponseHeader(string name, string value)
        {
            HttpListenerResponse response = context.Response;
            switch (name.ToLowerInvariant())
            {
                case "content-length":
                    response.ContentLength64 = long.Parse(value);
                    lengthSent = true;
                    break;
                case "content-type":
                    response.ContentType = value;
                    break;
                case "location":
                    response.RedirectLocation = value;
                    break;
                case "connection":
                case "keep-alive":
                case "transfer-encoding":
                case "server":
                case "date":
                    break;
                default:
                    response.Headers.Add(name, value);
                    break;
            }
        }

        public override void SendResponseFromMemory(byte[] data, int length) => body.Write(data, 0, length);

        public override void SendResponseFromFile(string filename, long offset, long length)
        {
            using (FileStream file = File.OpenRead(filename))
            {
                file.Seek(offset, SeekOrigin.Begin);
                var buffer = new byte[length < 0 ? file.Length - offset : length];
                int read = file.Read(buffer, 0, buffer.Length);
                body.Write(buffer, 0, read);
            }
        }

        public override void SendResponseFromFile(IntPtr handle, long offset, long length)
        {
            throw new NotSupportedException("responses from file handles");
        }

        /// <summary>
        /// A flush that is not final sends nothing here, so a page that flushes part of its output
        /// still reaches the client only whole, in EndOfRequest; xsp4 sends what it holds at each
        /// flush.
        /// </summary>
        public override void FlushResponse(bool finalFlush)
        {
            if (finalFlush)
                EndOfRequest();
        }

        public override void CloseConnection()
        {
            EndOfRequest();
        }

        public override void EndOfRequest()
        {
            if (ended)
                return;
            ended = true;
            try
            {
                if (!lengthSent)
                    context.Response.ContentLength64 = body.Length;
                if (body.Length > 0 && context.Request.HttpMethod != "HEAD")
                    body.WriteTo(context.Response.OutputStream);
                context.Response.Close();
            }
            catch (Exception ex) when (ex is HttpListenerException || ex is IOException || ex is ObjectDisposedException)
            {
                // The client went away.
            }
        }
    }
}
