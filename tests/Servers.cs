/*
 * Sets up, in order, a MariaDB data directory, a mariadbd process, the zennedex database loaded
 * from schema.sql, the kocc.exe process under mono, and the two INI files, polling each server
 * until it answers before moving on. Tests use Execute and Scalar, each on a fresh connection, and
 * Dispose stops both processes and deletes Root.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using MySql.Data.MySqlClient;
using Xunit;

namespace Tests
{
    // Test fixture: a private MariaDB server holding the schema and the cloud-server stand-in,
    // both on free loopback ports, with the programs' INI files pointing at them.
    public class Servers : IDisposable
    {
        public static readonly string BaseDir = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// A new folder per fixture, holding the data directory, the socket and KoccData, removed
        /// whole in Dispose.
        /// </summary>
        public readonly string Root = Path.Combine(Path.GetTempPath(), "pos-tests-" + Guid.NewGuid().ToString("N"));
        public readonly string KoccData;
        public readonly string KoccUrl;
        public readonly string ConnectionString;
        private readonly Process mariadb;
        private readonly Process kocc;

        public Servers()
        {
            string dataDir = Path.Combine(Root, "db");
            KoccData = Path.Combine(Root, "kocc");
            Directory.CreateDirectory(KoccData);
            // --no-defaults ignores any my.cnf; normal root authentication lets the password-less
            // root connections below log in; a non-zero exit throws with the tool's output.
            Run("mariadb-install-db", $"--no-defaults --auth-root-authentication-method=normal --skip-test-db --user=root --datadir={dataDir}");
            int port = FreePort();
            mariadb = Start("mariadbd", $"--no-defaults --user=root --datadir={dataDir} --socket={Root}/db.sock --port={port} --bind-address=127.0.0.1 --skip-log-bin");
            // AllowUserVariables lets SQL that sets @variables run instead of failing as an
            // unbound parameter.
            ConnectionString = $"Server=127.0.0.1;Port={port};Uid=root;Database=zennedex;SslMode=None;CharSet=utf8mb4;AllowUserVariables=true";
            string schema = File.ReadAllText(Path.Combine(BaseDir, "schema.sql"));
            // Retried every 200 ms while mariadbd starts; the 101st MySqlException, after about 20
            // s, propagates. This connection names no database, because zennedex does not exist
            // yet.
            for (int i = 0; ; i++)
            {
                try
                {
                    using (var conn = new MySqlConnection($"Server=127.0.0.1;Port={port};Uid=root;SslMode=None"))
                    {
                        conn.Open();
                        new MySqlCommand("CREATE DATABASE zennedex CHARACTER SET utf8mb4; USE zennedex; " + schema, conn).ExecuteNonQuery();
                    }
                    break;
                }
                catch (MySqlException) when (i < 100)
                {
                    Thread.Sleep(200);
                }
            }
            int koccPort = FreePort();
            KoccUrl = $"http://127.0.0.1:{koccPort}";
            kocc = Start("mono", $"\"{Path.Combine(BaseDir, "kocc.exe")}\" {koccPort} \"{KoccData}\" 2");
            for (int i = 0; ; i++)
            {
                try
                {
                    // WebClient also throws WebException on an error status, so only a successful
                    // answer ends this wait.
                    using (new WebClient().OpenRead(KoccUrl + "/k-occ/version/select/by/productId/0")) { }
                    break;
                }
                catch (WebException) when (i < 100)
                {
                    Thread.Sleep(200);
                }
            }
            string ini = $"[Data]\nk-occ={KoccUrl}\nsqlStr={ConnectionString}\nLogInfoState=1\n";
            // Where the programs' INI classes look: the base directory (here without a trailing
            // separator) joined to the file name as it is.
            File.WriteAllText(BaseDir + "zennedexSynchroData.ini", ini);
            File.WriteAllText(BaseDir + "zennedexPOS.ini", ini);
        }

        /// <summary>Runs sql with the values bound to @p0, @p1, ...</summary>
        public int Execute(string sql, params object[] values)
        {
            // Values bind by position, values[0] to @p0, so @p0 may appear several times and one
            // call may carry several statements.
            using (var conn = new MySqlConnection(ConnectionString))
            {
                conn.Open();
                var command = new MySqlCommand(sql, conn);
                for (int i = 0; i < values.Length; i++)
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                return command.ExecuteNonQuery();
            }
        }

        public object Scalar(string sql)
        {
            using (var conn = new MySqlConnection(ConnectionString))
            {
                conn.Open();
                // Returns the provider's value unchanged, so COUNT(*) comes back as a long and
                // tests compare with 3L.
                return new MySqlCommand(sql, conn).ExecuteScalar();
            }
        }

        public void Dispose()
        {
            foreach (Process process in new[] { kocc, mariadb })
            {
                // Kill on an already exited process throws InvalidOperationException, which is
                // ignored so the other process is still stopped and Root is still deleted.
                try { process.Kill(); process.WaitForExit(10000); } catch (InvalidOperationException) { }
            }
            Directory.Delete(Root, true);
        }

        private static int FreePort()
        {
            // Port 0 makes the OS choose a free port, which is read back and released for the
            // server to bind.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static Process Start(string file, string args)
        {
            return Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardInput = true });
        }

        private static void Run(string file, string args)
        {
            var info = new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (Process process = Process.Start(info))
            {
                string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new InvalidOperationException(file + " failed: " + output);
            }
        }
    }

    /// <summary>
    /// xUnit builds one Servers for all classes in the servers collection and runs them one after
    /// another, as they share one database and the INI files.
    /// </summary>
    [CollectionDefinition("servers")]
    public class ServersCollection : ICollectionFixture<Servers> { }
}
