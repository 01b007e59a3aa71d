/*
 * Starts BowlDetect.exe under Mono with an image argument and checks that it stops at its licence
 * check, printing "license failed" and exiting with the expected code.
 */
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Tests
{
    public class BowlDetectTests
    {
        [Fact]
        public void ExampleStopsAtTheLicenceCheck()
        {
            string exe = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "BowlDetect.exe");
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + exe + "\" any.jpg")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (Process process = Process.Start(info))
            {
                // Closing standard input gives the program end-of-input at once, so any read of it
                // cannot wait.
                process.StandardInput.Close();
                string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                Assert.True(process.WaitForExit(60000));
                Assert.Contains("license failed", output);
                // Masking with 0xff compares only the low byte of the exit code.
                Assert.Equal(156, process.ExitCode & 0xff);
            }
        }
    }
}
