// Stand-in for the transfer and update web services, for runs and tests on this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace TransferService
{
    class Upload
    {
        public string FileName, Path;
        public string[] Receivers;
        public int Total, Next;
    }

    static class Program
    {
        static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        static readonly XNamespace Ns = "http://transfer-service.example/webservices/";
        static readonly Dictionary<string, Upload> Uploads = new Dictionary<string, Upload>();
        static string prefix, storage, newest, package;

        static int Main(string[] args)
        {
            if (args.Length != 1 && args.Length != 2 && args.Length != 4)
            {
                Console.Error.WriteLine("usage: mono TransferService.exe <prefix e.g. http://127.0.0.1:8090/> [<storage folder>] [<newest version> <update package file>]");
                return 2;
            }
            prefix = args[0].EndsWith("/") ? args[0] : args[0] + "/";
            storage = args.Length > 1 ? args[1] : Path.Combine(Path.GetTempPath(), "TransferService-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(storage);
            if (args.Length == 4)
            {
                newest = args[2];
                package = Path.GetFullPath(args[3]);
            }
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Console.WriteLine("Listening on " + prefix);
            while (true)
            {
                var context = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        static void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            try
            {
                var path = request.Url.AbsolutePath;
                var parts = path.Split('/').Select(Uri.UnescapeDataString).ToArray();
                int n = parts.Length;
                if (request.HttpMethod == "POST" && (path.EndsWith("WindowsClientCommunicationService.asmx") || path.EndsWith("MacClientUpdateChecker.asmx")))
                {
                    var method = XDocument.Load(request.InputStream).Root.Element(Soap + "Body").Elements().First();
                    var name = method.Name.LocalName;
                    var result = new XElement(Ns + (name + "Result"), Call(name, method.Elements().First()));
                    SendXml(response, 200, new XElement(Ns + (name + "Response"), result));
                }
                else if (request.HttpMethod == "GET" && n >= 3 && parts[n - 3] == "download")
                {
                    Upload upload;
                    lock (Uploads) Uploads.TryGetValue(parts[n - 2], out upload);
                    if (upload == null) Send(response, 404, "text/plain", new byte[0]);
                    else lock (upload) Send(response, 200, "application/octet-stream", File.ReadAllBytes(upload.Path));
                }
                else if (request.HttpMethod == "GET" && n >= 2 && parts[n - 2] == "update" && package != null && parts[n - 1] == Path.GetFileName(package))
                    Send(response, 200, "application/octet-stream", File.ReadAllBytes(package));
                else
                    Send(response, 404, "text/plain", new byte[0]);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
                try
                {
                    SendXml(response, 500, new XElement(Soap + "Fault", new XElement("faultcode", "soap:Server"), new XElement("faultstring", e.Message)));
                }
                catch (Exception)
                {
                    response.Abort();
                }
            }
        }

        static object[] Call(string name, XElement p)
        {
            switch (name)
            {
                case "InitializeTransfer3":
                    {
                        var id = Guid.NewGuid().ToString("N");
                        var upload = new Upload
                        {
                            FileName = (string)p.Element(Ns + "FileName"),
                            Path = Path.Combine(storage, id),
                            Receivers = p.Elements(Ns + "EMailReceiverAddresses").Elements(Ns + "string").Select(e => e.Value).ToArray(),
                            Total = (int)p.Element(Ns + "TotalNumberOfPackets")
                        };
                        File.WriteAllBytes(upload.Path, new byte[0]);
                        lock (Uploads) Uploads[id] = upload;
                        return new object[] { new XElement(Ns + "UniqueID", id) };
                    }
                case "TransferBytes2":
                    {
                        var id = (string)p.Element(Ns + "UniqueID") ?? "";
                        Upload upload;
                        lock (Uploads) Uploads.TryGetValue(id, out upload);
                        if (upload == null) throw new ArgumentException("Unknown UniqueID " + id);
                        lock (upload)
                        {
                            int want = upload.Next;
                            if ((int)p.Element(Ns + "PacketNumber") == upload.Next && upload.Next < upload.Total)
                            {
                                var bytes = Convert.FromBase64String((string)p.Element(Ns + "Bytes") ?? "");
                                using (var file = new FileStream(upload.Path, FileMode.Append)) file.Write(bytes, 0, bytes.Length);
                                upload.Next++;
                                want = -1;
                            }
                            if (upload.Next < upload.Total)
                                return new object[] { new XElement(Ns + "WantPacketNumber", want) };
                            var url = prefix + "download/" + id + "/" + Uri.EscapeDataString(upload.FileName ?? "file");
                            if (want == -1)
                                Console.WriteLine("Uploaded {0} ({1} bytes) for {2} -> {3}", upload.FileName, new FileInfo(upload.Path).Length, string.Join(", ", upload.Receivers), url);
                            return new object[] { new XElement(Ns + "WantPacketNumber", want), new XElement(Ns + "DownloadUrl", url), new XElement(Ns + "DownloadUrlExpirationDate", DateTime.Now.AddDays(7)) };
                        }
                    }
                case "IsUpdateAvailable":
                    {
                        bool present = package != null && new Version(newest) > new Version((string)p.Element(Ns + "VersionNumber"));
                        return new object[] { new XElement(Ns + "IsPresent", present), present ? new XElement(Ns + "DownloadWebsiteUrl", prefix + "update/" + Uri.EscapeDataString(Path.GetFileName(package))) : null };
                    }
                case "DownloadUpdate":
                    if (package == null) return new object[] { new XElement(Ns + "IsPresent", false) };
                    return new object[] { new XElement(Ns + "IsPresent", true), new XElement(Ns + "FileName", Path.GetFileName(package)), new XElement(Ns + "FileContent", Convert.ToBase64String(File.ReadAllBytes(package))) };
                default:
                    throw new NotSupportedException("Unknown method " + name);
            }
        }

        static void SendXml(HttpListenerResponse response, int status, XElement content)
        {
            var envelope = new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap), new XElement(Soap + "Body", content));
            var text = "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + envelope.ToString(SaveOptions.DisableFormatting);
            Send(response, status, "text/xml; charset=utf-8", Encoding.UTF8.GetBytes(text));
        }

        static void Send(HttpListenerResponse response, int status, string type, byte[] body)
        {
            response.StatusCode = status;
            response.ContentType = type;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }
    }
}
