// Stand-in for the k-occ cloud server that commands the terminals (called by 005_AutoUpdate and
// 006_SynchroData). It serves HTTP/1.1 on 127.0.0.1:<port>, answers from a data folder and keeps
// what the terminals post:
//   kocc <port> <data folder> [page size, default 100]
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Kocc
{
    class Program
    {
        static string dataDir;
        static int pageSize = 100;

        static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("usage: kocc <port> <data folder> [page size]");
                return 1;
            }
            dataDir = Path.GetFullPath(args[1]);
            if (args.Length > 2)
                pageSize = int.Parse(args[2]);
            // A plain socket, not HttpListener: Mono's HttpWebRequest sends the body-less POSTs of
            // 006 (HttpHelper.PostUrl(url, headers)) without Content-Length, which Mono's HttpListener
            // refuses with 411 before any handler sees them.
            TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            Console.WriteLine($"k-occ stand-in on http://127.0.0.1:{args[0]}/, data folder {dataDir}");
            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    try
                    {
                        client.ReceiveTimeout = 10000;
                        Serve(client.GetStream());
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex);
                    }
                }
            }
        }

        /// <summary>Reads one HTTP/1.1 request (request line, headers, Content-Length body) and answers it.</summary>
        static void Serve(NetworkStream stream)
        {
            List<byte> head = new List<byte>();
            while (head.Count < 4 || head[head.Count - 4] != '\r' || head[head.Count - 3] != '\n' || head[head.Count - 2] != '\r' || head[head.Count - 1] != '\n')
            {
                int b = stream.ReadByte();
                if (b < 0)
                    return;
                head.Add((byte)b);
            }
            string[] lines = Encoding.UTF8.GetString(head.ToArray()).Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            string[] requestLine = lines[0].Split(' ');
            Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string line in lines.Skip(1))
            {
                int colon = line.IndexOf(':');
                if (colon > 0)
                    headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
            }
            string value;
            if (headers.TryGetValue("Expect", out value) && value.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
                stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n"), 0, 25);
            byte[] body = new byte[headers.TryGetValue("Content-Length", out value) ? int.Parse(value) : 0];
            for (int read = 0, n; read < body.Length; read += n)
                if ((n = stream.Read(body, read, body.Length - read)) == 0)
                    return;

            string target = requestLine[1];
            int mark = target.IndexOf('?');
            string path = Uri.UnescapeDataString(mark < 0 ? target : target.Substring(0, mark));
            NameValueCollection q = new NameValueCollection();
            if (mark >= 0)
                foreach (string pair in target.Substring(mark + 1).Split('&'))
                {
                    int eq = pair.IndexOf('=');
                    if (eq > 0)
                        q[WebUtility.UrlDecode(pair.Substring(0, eq))] = WebUtility.UrlDecode(pair.Substring(eq + 1));
                }
            Console.WriteLine($"{requestLine[0]} {target}");
            Handle(stream, requestLine[0], path, q, Encoding.UTF8.GetString(body));
        }

        static void Handle(Stream stream, string method, string path, NameValueCollection q, string body)
        {
            if (method.Equals("GET", StringComparison.OrdinalIgnoreCase))
            {
                const string versions = "/k-occ/version/select/by/productId/";
                if (path.StartsWith(versions))
                {
                    string id = path.Substring(versions.Length);
                    Reply(stream, Ok(new JArray(Rows("version.json").Where(v => (string)v["PRODUCT_ID"] == id))));
                    return;
                }
                // downloads (DOWNLOAD_URL): any file of the data folder
                string file = Path.Combine(dataDir, path.TrimStart('/'));
                if (File.Exists(file))
                    Send(stream, "200 OK", "application/octet-stream", File.ReadAllBytes(file));
                else
                    Send(stream, "404 Not Found", "text/plain", Encoding.UTF8.GetBytes("no such file: " + path));
                return;
            }

            switch (path)
            {
                case "/k-occ/sync/table":
                    Reply(stream, Page(q["tableName"], null, q));
                    return;
                case "/k-occ/sync/table/machineNo":
                    Reply(stream, Page(q["tableName"], q["machineNo"], q));
                    return;
                case "/k-occ/sync/meter/config":
                    Reply(stream, Page("tf_meter_config_record", q["machineNo"], q));
                    return;
            }

            // Everything else is something a terminal hands in: sales, pay-result queries, machine-task
            // results. Sales and queries are forms whose field data is the raw JSON ("data=" + JSON);
            // task results are bare JSON.
            bool taskResult = Rows("tf_machine_task.json").Any(t => (string)t["URL"] == path);
            JToken posted;
            try
            {
                posted = JToken.Parse(taskResult ? body : body.StartsWith("data=") ? body.Substring(5) : "");
            }
            catch (JsonException ex)
            {
                Reply(stream, Fail("0001", "body is not JSON: " + ex.Message));
                return;
            }
            if (path != "/k-occ/consume/inline" && path != "/k-occ/pay/result/select" && !taskResult)
            {
                Reply(stream, Fail("0001", "no such interface: " + path));
                return;
            }
            Store(path, posted);
            if (path == "/k-occ/consume/inline")
            {
                Reply(stream, Ok(null));
            }
            else if (path == "/k-occ/pay/result/select")
            {
                // pay_result.json: { "<corId>": "<code>" }, "0000" = paid; an order it doesn't hold is unknown
                string corId = (string)posted["corId"];
                JObject results = Load("pay_result.json") as JObject;
                string code = (corId == null ? null : (string)results?[corId]) ?? "0004";
                JObject reply = code == "0000" ? Ok(null) : Fail(code, $"no paid result for order {corId}");
                reply["orderId"] = corId;
                Reply(stream, reply);
            }
            else
            {
                // the result of a task of tf_machine_task.json: MachineTask compares result with the string "true"
                JObject reply = Ok(null);
                reply["result"] = "true";
                Reply(stream, reply);
            }
        }

        /// <summary>Rows of &lt;table&gt;.json changed after updatetime (optionally of one machine), page pageNo (from 0).</summary>
        static JObject Page(string table, string machineNo, NameValueCollection q)
        {
            long after = 0;
            string updatetime = q["updatetime"];
            if (!string.IsNullOrEmpty(updatetime))
            {
                // The terminal sends its newest UPDATETIME as local "yyyy-MM-dd HH:mm:ss" and turns the
                // epoch milliseconds of the rows into that form (typeConversion), so compare whole seconds.
                DateTime time;
                if (!DateTime.TryParseExact(updatetime, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out time))
                    return Fail("0001", "updatetime is not yyyy-MM-dd HH:mm:ss: " + updatetime);
                after = (long)Math.Floor((time - LocalEpoch()).TotalSeconds);
            }
            int pageNo;
            int.TryParse(q["pageNo"], out pageNo);
            var rows = Rows(table + ".json")
                .Where(r => Seconds(r["UPDATETIME"]) > after)
                .Where(r => machineNo == null || (string)r["MACHINE_NO"] == machineNo)
                .Skip(pageNo * pageSize).Take(pageSize);
            return Ok(new JArray(rows));
        }

        static long Seconds(JToken millis)
        {
            long ms;
            if (millis == null || !long.TryParse((string)millis, out ms))
                return long.MinValue;
            return (long)Math.Floor(ms / 1000.0);
        }

        static DateTime LocalEpoch()
        {
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).ToLocalTime();
        }

        static JToken Load(string name)
        {
            string file = Path.Combine(dataDir, name);
            return File.Exists(file) ? JToken.Parse(File.ReadAllText(file, Encoding.UTF8)) : null;
        }

        static JToken[] Rows(string name)
        {
            JArray rows = Load(name) as JArray;
            return rows == null ? new JToken[0] : rows.ToArray();
        }

        /// <summary>Appends what was posted to posted/&lt;path&gt;.json, e.g. posted/consume_inline.json.</summary>
        static void Store(string path, JToken posted)
        {
            string name = path.Trim('/');
            if (name.StartsWith("k-occ/"))
                name = name.Substring(6);
            string file = Path.Combine(dataDir, "posted", name.Replace('/', '_') + ".json");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            JArray all = File.Exists(file) ? JArray.Parse(File.ReadAllText(file, Encoding.UTF8)) : new JArray();
            all.Add(posted);
            File.WriteAllText(file, all.ToString(), new UTF8Encoding(false));
        }

        static JObject Ok(JToken data)
        {
            return new JObject { ["code"] = "0000", ["msg"] = "success", ["result"] = true, ["status"] = 200, ["type"] = 0, ["data"] = data };
        }

        static JObject Fail(string code, string msg)
        {
            return new JObject { ["code"] = code, ["msg"] = msg, ["result"] = false, ["status"] = 200, ["type"] = 0, ["data"] = null };
        }

        static void Reply(Stream stream, JObject reply)
        {
            Send(stream, "200 OK", "application/json; charset=utf-8", new UTF8Encoding(false).GetBytes(reply.ToString(Formatting.None)));
        }

        static void Send(Stream stream, string status, string contentType, byte[] bytes)
        {
            byte[] head = Encoding.ASCII.GetBytes($"HTTP/1.1 {status}\r\nContent-Type: {contentType}\r\nContent-Length: {bytes.Length}\r\nConnection: close\r\n\r\n");
            stream.Write(head, 0, head.Length);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
