// Stand-in for the game's web service (DomoLoader.asmx): a small HTTP server on a loopback address
// that serves the game definitions kept in a folder, one file a game, named <game ID>.xml.
// GET {sUrl}/GetGameData?iGameID=..&iVersion=.. answers the packed definition,
// base64(gzip(ASCII(base64(ASCII(xml))))), in a <string> element when the stored game's version (the
// Version of the settings in its GS node) is above iVersion, and an empty <string/> otherwise.
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;

namespace GameServer
{
    public class GameService : IDisposable
    {
        const string sHead = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n";
        HttpListener lsnHttp = new HttpListener();
        string sGameFolder;

        /// <summary>
        /// The service's address, for the loader's setting.
        /// </summary>
        public string sUrl { get; private set; }

        /// <summary>
        /// Serves the games of that folder on 127.0.0.1, on the port given or, with 0, a free one.
        /// </summary>
        public GameService(string sFolder, int iPort = 0)
        {
            sGameFolder = sFolder;
            if (iPort == 0)
            {
                TcpListener tcpFree = new TcpListener(IPAddress.Loopback, 0);
                tcpFree.Start();
                iPort = ((IPEndPoint)tcpFree.LocalEndpoint).Port;
                tcpFree.Stop();
            }
            lsnHttp.Prefixes.Add("http://127.0.0.1:" + iPort + "/");
            sUrl = "http://127.0.0.1:" + iPort + "/DomoLoader.asmx";
        }

        public void Start()
        {
            lsnHttp.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            lsnHttp.Close();
        }

        void Listen()
        {
            while (lsnHttp.IsListening)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = lsnHttp.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Answer(ctx);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("GameService: " + ex.Message);
                    ctx.Response.StatusCode = 500;
                    ctx.Response.Close();
                }
            }
        }

        void Answer(HttpListenerContext ctx)
        {
            int iGameID, iVersion;
            string sFile = null;
            if (ctx.Request.Url.AbsolutePath.EndsWith("/GetGameData") && int.TryParse(ctx.Request.QueryString["iGameID"], out iGameID) && int.TryParse(ctx.Request.QueryString["iVersion"], out iVersion))
            {
                sFile = Path.Combine(sGameFolder, iGameID + ".xml");
            }
            else
            {
                iVersion = 0;
            }
            if (sFile == null || !File.Exists(sFile))
            {
                ctx.Response.StatusCode = 404;
                ctx.Response.Close();
                return;
            }
            string sGame = File.ReadAllText(sFile);
            byte[] btBody = Encoding.UTF8.GetBytes(sHead + (StoredVersion(sGame) > iVersion ? "<string xmlns=\"http://tempuri.org/\">" + Pack(sGame) + "</string>" : "<string xmlns=\"http://tempuri.org/\" />"));
            ctx.Response.ContentType = "text/xml; charset=utf-8";
            ctx.Response.ContentLength64 = btBody.Length;
            ctx.Response.OutputStream.Write(btBody, 0, btBody.Length);
            ctx.Response.Close();
        }

        static int StoredVersion(string sGame)
        {
            XmlDocument xmlGame = new XmlDocument() { XmlResolver = null };
            xmlGame.LoadXml(sGame);
            XmlDocument xmlSettings = new XmlDocument() { XmlResolver = null };
            xmlSettings.LoadXml(Encoding.ASCII.GetString(Convert.FromBase64String(xmlGame["Object"]["GS"].InnerText)));
            return Convert.ToInt32(xmlSettings["Settings"].Attributes["Version"].Value);
        }

        static string Pack(string sGame)
        {
            byte[] btInner = Encoding.ASCII.GetBytes(Convert.ToBase64String(Encoding.ASCII.GetBytes(sGame)));
            using (MemoryStream ms = new MemoryStream())
            {
                using (GZipStream gz = new GZipStream(ms, CompressionLevel.Optimal, true))
                {
                    gz.Write(btInner, 0, btInner.Length);
                }
                return Convert.ToBase64String(ms.ToArray());
            }
        }
    }
}
