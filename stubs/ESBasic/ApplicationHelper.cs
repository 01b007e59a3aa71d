// Stand-in for ESBasic's ApplicationHelper (the ESBasic library is not on NuGet): only the member
// AutoUpdate calls. ReleaseAppInstance ends the other running processes of that name.
using System.Diagnostics;

namespace ESBasic.Helpers
{
    public static class ApplicationHelper
    {
        public static void ReleaseAppInstance(string appName)
        {
            int self = Process.GetCurrentProcess().Id;
            foreach (Process process in Process.GetProcessesByName(appName))
            {
                if (process.Id != self)
                {
                    process.Kill();
                    process.WaitForExit();
                }
            }
        }
    }
}
