// Stand-in HTTP side: the config files (dataver.txt, ConfigData.zip with an encrypted
// websitenew.xml), the web service's .britetro calls and the downloads, on 127.0.0.1.
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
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
            context.Response.ContentLength64 = reply.Length;
            //a game package comes in ten parts over a second or two, as a download does
            int parts = path.StartsWith("/update/") ? 10 : 1;
            for (int i = 0; i < parts; i++)
            {
                int from = reply.Length * i / parts, to = reply.Length * (i + 1) / parts;
                context.Response.OutputStream.Write(reply, from, to - from);
                context.Response.OutputStream.Flush();
                if (parts > 1) System.Threading.Thread.Sleep(150);
            }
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
            Match game = Regex.Match(path, @"^/update/(\d+)\.zip$");
            if (game.Success && Data.Games.Exists(g => g.Id.ToString() == game.Groups[1].Value)) return GameZip(game.Groups[1].Value);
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
                + "<config logotype=\"1\" windowtype=\"1\" websitetype=\"1\" familytype=\"1\" noticetype=\"1\" showkefu=\"1\" labaprice=\"" + Data.LabaPrice + "\" moneytype=\"1\" showchat=\"1\" showzengsong=\"1\" showidzengsong=\"1\" rememberpass=\"1\"/>\n"
                + "<up data=\"1\"/>\n</site>\n";
            using (Aes aes = Aes.Create())
            {
                aes.Key = Encoding.UTF8.GetBytes(ConfigInfo.ConfigKey);
                return Convert.ToBase64String(aes.EncryptEcb(Encoding.UTF8.GetBytes(xml), PaddingMode.PKCS7));
            }
        }

        byte[] ConfigZip()
        {
            return Zip("websitenew.xml", WebsiteConfig());
        }

        /// <summary>A game's full package: its program (the stand-in game of stubs/Launched).</summary>
        static byte[] GameZip(string id)
        {
            return Zip(id + ".exe", "#!/bin/sh\nexec dotnet \"${HALL_LAUNCHED:-$(dirname \"$0\")/../../stubs/Launched/bin/Launched.dll}\" game \"$@\"\n");
        }

        static byte[] Zip(string name, string content)
        {
            MemoryStream stream = new MemoryStream();
            using (ZipArchive zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
            {
                using (StreamWriter writer = new StreamWriter(zip.CreateEntry(name).Open()))
                {
                    writer.Write(content);
                }
            }
            return stream.ToArray();
        }
    }
}
