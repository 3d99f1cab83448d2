// Stand-in HTTP side: the config files (dataver.txt, ConfigData.zip with an encrypted
// websitenew.xml), the web service's .britetro calls and the downloads, on 127.0.0.1.
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace StandIn
{
    public partial class StandInServer
    {
        HttpListener http;

        void StartHttp()
        {
            http = new HttpListener();
            http.Prefixes.Add(HttpUrl);
            http.Start();
            Task.Run(async () =>
            {
                while (http.IsListening)
                {
                    HttpListenerContext context;
                    try { context = await http.GetContextAsync(); }
                    catch (Exception) { return; }
                    _ = Task.Run(() => Serve(context));
                }
            });
        }

        void StopHttp()
        {
            try { http?.Stop(); } catch (Exception) { }
        }

        void Serve(HttpListenerContext context)
        {
            byte[] reply;
            string path = context.Request.Url.AbsolutePath;
            lock (sync)
            {
                reply = Route(path, context.Request.QueryString);
            }
            context.Response.StatusCode = reply == null ? 404 : 200;
            reply = reply ?? Encoding.UTF8.GetBytes("not found");
            context.Response.OutputStream.Write(reply, 0, reply.Length);
            context.Response.Close();
        }

        byte[] Route(string path, System.Collections.Specialized.NameValueCollection query)
        {
            switch (path)
            {
                case "/config/dataver.txt": return Encoding.UTF8.GetBytes(Data.DataVersion);
                case "/config/ConfigData.zip": return ConfigZip();
                case "/service/Treaty.britetro": return Json("1000", "ok", Data.Treaty);
            }
            return HallRoute(path, query);
        }

        static byte[] Json(string code, string msg, object data)
        {
            return JsonSerializer.SerializeToUtf8Bytes(new { code, msg, data }, new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
        }

        /// <summary>websitenew.xml as the client reads it: its plain XML, AES-ECB with ConfigInfo.ConfigKey, base64.</summary>
        public string WebsiteConfig()
        {
            string url = HttpUrl.TrimEnd('/');
            string xml = "<site>\n"
                + "<web url=\"" + url + "/web\"/>\n<service url=\"" + url + "/service\"/>\n<getpass url=\"" + url + "/web/getpassword.aspx\"/>\n"
                + "<pay url=\"" + url + "/web/pay/\"/>\n<duihuan url=\"" + url + "/web/duihuan/\"/>\n<member url=\"" + url + "/web/memberscenter/\"/>\n"
                + "<kefu url=\"" + url + "/web/kefu/\"/>\n<phone url=\"" + url + "/phone\"/>\n"
                + "<config logotype=\"1\" windowtype=\"1\" websitetype=\"1\" familytype=\"1\" noticetype=\"1\" showkefu=\"1\" labaprice=\"10\" moneytype=\"1\" showchat=\"1\" showzengsong=\"1\" showidzengsong=\"1\" rememberpass=\"1\"/>\n"
                + "<up data=\"1\"/>\n</site>\n";
            using (Aes aes = Aes.Create())
            {
                aes.Key = Encoding.UTF8.GetBytes(ConfigInfo.ConfigKey);
                return Convert.ToBase64String(aes.EncryptEcb(Encoding.UTF8.GetBytes(xml), PaddingMode.PKCS7));
            }
        }

        byte[] ConfigZip()
        {
            MemoryStream stream = new MemoryStream();
            using (ZipArchive zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
            {
                using (StreamWriter writer = new StreamWriter(zip.CreateEntry("websitenew.xml").Open()))
                {
                    writer.Write(WebsiteConfig());
                }
            }
            return stream.ToArray();
        }
    }
}
