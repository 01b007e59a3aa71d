/*
 * Runs AutoUpdate.exe end to end under Mono, each test in its own temporary copy of the build
 * outputs, against the shared Servers fixture's database and the version list written into
 * servers.KoccData. A test first offers a version with Offer, which writes a zip and a one-entry
 * version.json. Run then writes the program's zennedexPOS.ini, starts the program on a private
 * Xvfb display and clicks each OK box until the program ends. Afterwards the test checks the
 * program folder, the ini's VERSION_NO_CLIENT, the database rows and the printed output. The last
 * test calls Form1.ExecuteSqlScript directly, without starting a process.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using AutoUpdate;
using Xunit;

namespace Tests
{
    /// <summary>
    /// xUnit runs the tests of one collection one at a time, so these tests and the others sharing
    /// the Servers fixture never change its database at the same moment.
    /// </summary>
    [Collection("servers")]
    public class AutoUpdateTests : IDisposable
    {
        private readonly Servers servers;
        // The program folder: a copy of AutoUpdate.exe with POS.exe and the rest beside it.
        private readonly string app = Path.Combine(Path.GetTempPath(), "autoupdate-" + Guid.NewGuid().ToString("N"));

        public AutoUpdateTests(Servers servers)
        {
            this.servers = servers;
            // Clears commodity_type_record, so the row lookups and the COUNT(*) of 2 in the script
            // test see only rows written during this test.
            servers.Execute("DELETE FROM commodity_type_record;");
            Directory.CreateDirectory(app);
            // GetFiles without a search option reads only the top folder, so only the .exe, .dll,
            // .config and .so files directly under Servers.BaseDir are copied; the Guid in the
            // folder name keeps each test's copy apart.
            foreach (string file in Directory.GetFiles(Servers.BaseDir).Where(f => new[] { ".exe", ".dll", ".config", ".so" }.Contains(Path.GetExtension(f))))
                File.Copy(file, Path.Combine(app, Path.GetFileName(file)));
        }

        public void Dispose()
        {
            // Deletes recursively, so the files and folders an update unpacked go as well.
            Directory.Delete(app, true);
        }

        // The stand-in offers one version whose zip holds the folder <zip name up to '.'> with these files.
        private void Offer(string version, string zipName, params string[] nameAndText)
        {
            // The folder is named after the zip up to its first '.', e.g. "update2.zip" gives
            // "update2". Because CreateFromDirectory is called with includeBaseDirectory true, the
            // zip holds update2/notes.txt rather than a bare notes.txt.
            string stage = Path.Combine(servers.Root, zipName.Split('.')[0]);
            Directory.CreateDirectory(stage);
            // nameAndText alternates file name and content, so an odd count throws at
            // nameAndText[i + 1].
            for (int i = 0; i < nameAndText.Length; i += 2)
                File.WriteAllText(Path.Combine(stage, nameAndText[i]), nameAndText[i + 1]);
            Directory.CreateDirectory(Path.Combine(servers.KoccData, "files"));
            string zip = Path.Combine(servers.KoccData, "files", zipName);
            // File.Delete does nothing when the file is missing, and CreateFromDirectory throws if
            // the zip already exists, so a zip name can be offered again.
            File.Delete(zip);
            ZipFile.CreateFromDirectory(stage, zip, CompressionLevel.Optimal, true);
            Directory.Delete(stage, true);
            // The list names PRODUCT_ID 7, the same number Run writes as UpdataProductID, and the
            // download URL points at the zip under KoccUrl/files/.
            File.WriteAllText(Path.Combine(servers.KoccData, "version.json"),
                $"[{{\"VERSION_NO\":\"{version}\",\"DOWNLOAD_URL\":\"{servers.KoccUrl}/files/{zipName}\",\"PRODUCT_ID\":7}}]");
        }

        private string Ini(string key)
        {
            // Returns the text after "key=", e.g. "VERSION_NO_CLIENT=2.0" gives "2.0"; Single
            // throws if the key is missing or appears twice.
            return File.ReadAllLines(Path.Combine(app, "zennedexPOS.ini")).Single(l => l.StartsWith(key + "=")).Substring(key.Length + 1);
        }

        // Runs AutoUpdate.exe as the README starts it, on a private Xvfb; returns what it printed,
        // together with POS.exe, which it starts and which shares its output.
        private string Run(string clientVersion)
        {
            // The ini is rewritten on every run, so each test sets its own client version, server
            // URL and connection string.
            File.WriteAllText(Path.Combine(app, "zennedexPOS.ini"),
                $"[Data]\nk-occ={servers.KoccUrl}\nsqlStr={servers.ConnectionString}\nUpdataProductID=7\nVERSION_NO_CLIENT={clientVersion}\n");
            Process xvfb = Process.Start(new ProcessStartInfo("Xvfb", "-displayfd 1 -screen 0 640x480x24 -nolisten tcp") { UseShellExecute = false, RedirectStandardOutput = true });
            try
            {
                string display = ":" + xvfb.StandardOutput.ReadLine();
                ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(app, "AutoUpdate.exe") + "\"")
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    WorkingDirectory = app
                };
                info.EnvironmentVariables["DISPLAY"] = display;
                // MONO_IOMAP=all makes Mono match file paths regardless of case and accept
                // backslashes.
                info.EnvironmentVariables["MONO_IOMAP"] = "all";
                using (Process process = Process.Start(info))
                {
                    // Both streams are drained asynchronously from the start, so a full pipe
                    // cannot block the program while the loop below waits on it.
                    Task<string> output = process.StandardOutput.ReadToEndAsync();
                    Task<string> error = process.StandardError.ReadToEndAsync();
                    // Stopping and starting the sync service fail here (Mono has no service manager) and the
                    // code shows that in a message box: its OK is pressed as an operator would, again until the
                    // program ends, since a click that comes before the box is ready is lost.
                    Stopwatch waited = Stopwatch.StartNew();
                    // Wakes every second for at most 120 seconds. On each pass it clicks 5,5
                    // inside the first visible window titled exactly "OK".
                    while (!process.WaitForExit(1000) && waited.Elapsed.TotalSeconds < 120)
                        Xdotool(display, "search --onlyvisible --name ^OK$ mousemove --window %1 5 5 click 1");
                    bool ended = process.HasExited;
                    // The names of all windows still shown are collected before the kill, so a
                    // hang reports what the program was showing.
                    string windows = ended ? "" : Xdotool(display, "search --onlyvisible --name . getwindowname %@");
                    if (!ended)
                        process.Kill();
                    // Waits up to 30 seconds for both readers to finish once the process has ended
                    // or been killed.
                    Assert.True(Task.WaitAll(new Task[] { output, error }, 30000));
                    Assert.True(ended, "AutoUpdate did not end; windows shown: " + windows + "; printed: " + output.Result + error.Result);
                    return output.Result + error.Result;
                }
            }
            finally
            {
                // Runs even when an assertion throws, so no Xvfb outlives the test.
                xvfb.Kill();
                xvfb.WaitForExit();
            }
        }

        /// <summary>
        /// Runs one xdotool command on the given display and returns what it printed, after waiting
        /// for it to exit.
        /// </summary>
        private static string Xdotool(string display, string arguments)
        {
            ProcessStartInfo info = new ProcessStartInfo("xdotool", arguments) { UseShellExecute = false, RedirectStandardOutput = true };
            info.EnvironmentVariables["DISPLAY"] = display;
            using (Process xdotool = Process.Start(info))
            {
                string printed = xdotool.StandardOutput.ReadToEnd();
                xdotool.WaitForExit();
                return printed;
            }
        }

        [Fact]
        public void NewerVersionIsUnzippedIntoTheProgramFolderItsScriptRunThenPosStarts()
        {
            // Offers 2.0 to a 1.0 client. The checks then expect notes.txt directly in the program
            // folder, the script's 'u2' row, the ini at 2.0, and neither the zip nor its update2
            // folder left behind.
            Offer("2.0", "update2.zip", "notes.txt", "version 2.0",
                "update2.sql", "-- version 2.0: a new commodity type\nINSERT INTO commodity_type_record (SEQNO, TYPE_NAME)\nVALUES ('u2', 'noodles');\n");
            string printed = Run("1.0");
            Assert.Equal("version 2.0", File.ReadAllText(Path.Combine(app, "notes.txt")));
            Assert.Equal("noodles", servers.Scalar("SELECT TYPE_NAME FROM commodity_type_record WHERE SEQNO='u2'"));
            Assert.Equal("2.0", Ini("VERSION_NO_CLIENT"));
            Assert.False(File.Exists(Path.Combine(app, "update2.zip")));
            Assert.False(Directory.Exists(Path.Combine(app, "update2")));
            // POS.exe was started: Mono ran it and it stopped where WPF is missing.
            Assert.Contains("Could not load file or assembly 'PresentationFramework", printed);
        }

        [Fact]
        public void SameVersionDownloadsNothingAndStartsPos()
        {
            // With the offered version equal to the client's, nothing is downloaded or unpacked
            // and the ini keeps 3.0, yet POS.exe still starts.
            Offer("3.0", "update3.zip", "notes3.txt", "version 3.0");
            string printed = Run("3.0");
            Assert.False(File.Exists(Path.Combine(app, "update3.zip")));
            Assert.False(File.Exists(Path.Combine(app, "notes3.txt")));
            Assert.Equal("3.0", Ini("VERSION_NO_CLIENT"));
            Assert.Contains("Could not load file or assembly 'PresentationFramework", printed);
        }

        [Fact]
        public void EmptyVersionListStartsPos()
        {
            // An empty version list leaves the ini at 1.0 and still starts POS.exe.
            File.WriteAllText(Path.Combine(servers.KoccData, "version.json"), "[]");
            string printed = Run("1.0");
            Assert.Equal("1.0", Ini("VERSION_NO_CLIENT"));
            Assert.Contains("Could not load file or assembly 'PresentationFramework", printed);
        }

        [Fact]
        public void FailingUpdateScriptLeavesTheVersionUnrecorded()
        {
            // The script's INSERT targets a table that does not exist; the ini must keep 1.0 after
            // that.
            Offer("4.0", "update4.zip", "update4.sql", "INSERT INTO no_such_table (SEQNO) VALUES ('u4');\n");
            Run("1.0");
            Assert.Equal("1.0", Ini("VERSION_NO_CLIENT"));
        }

        /// <summary>
        /// An update's script: lines starting with '-' or '/' are skipped, a statement runs once a
        /// line ends with ';' (trailing blanks aside), so it may span lines and hold ';' inside.
        /// </summary>
        [Fact]
        public void SqlScriptSkipsCommentLinesAndRunsEachStatementEndingALine()
        {
            string script = Path.Combine(app, "script.sql");
            File.WriteAllText(script, "-- not run;\n/* not run either; */\nINSERT INTO commodity_type_record (SEQNO, TYPE_NAME)  \nVALUES ('s1', 'rice;soup');  \n"
                + "INSERT INTO commodity_type_record (SEQNO, TYPE_NAME) VALUES ('s2', 'tea');\n");
            Assert.Equal(1, Form1.ExecuteSqlScript(script));
            Assert.Equal(2L, servers.Scalar("SELECT COUNT(*) FROM commodity_type_record"));
            Assert.Equal("rice;soup", servers.Scalar("SELECT TYPE_NAME FROM commodity_type_record WHERE SEQNO='s1'"));

            File.WriteAllText(script, "-- only comments;\n/* here; */\n");
            // A script of only comment lines returns 0, where the script above returned 1.
            Assert.Equal(0, Form1.ExecuteSqlScript(script));
        }
    }
}
