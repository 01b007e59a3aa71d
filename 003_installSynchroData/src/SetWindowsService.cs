/*
 * Manages a Windows service by name. Creation and deletion run the sc command-line tool with
 * arguments wrapped by QuoteArgument. Existence checks, starting and stopping enumerate services
 * through ServiceController. Install, start and stop first check whether the service exists;
 * uninstall does not. Results are written to the console rather than returned.
 */
using System;
using System.ServiceProcess;
using System.Diagnostics;
namespace installSynchroData
{
    public class SetWindowsService
    {

        /// <summary>
        /// 判断服务是否已安装
        /// </summary>
        /// <param name="serviceName"></param>
        /// <returns></returns>
        public bool IsServiceExisted(string serviceName)
        {
            ServiceController[] services = ServiceController.GetServices();
            foreach (ServiceController s in services)
            {
                // The comparison ignores case, while the start and stop loops compare exactly. A
                // name that differs only in case passes this check but matches nothing there, so
                // those methods return silently.
                if (s.ServiceName.ToLower() == serviceName.ToLower())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 安装服务
        /// </summary>
        /// <param name="serviceName"></param>
        /// <param name="serviceFilePath"></param>
        public void InstallService(string serviceName, string serviceFilePath, string displayName)
        {
            if (IsServiceExisted(serviceName))
            {
                return;
            }
            // sc expects a space after each "option=". start= auto sets the service to start with
            // Windows, and quoting keeps a folder path with spaces as one argument.
            string command = string.Format(@"create {0} binpath= {1} displayName= {2} start= auto", QuoteArgument(serviceName), QuoteArgument(serviceFilePath), QuoteArgument(displayName));
            // sc is waited for, and the success message prints only when it exits with 0.
            Process sc = Process.Start("sc", command);
            sc.WaitForExit();

            Console.WriteLine(serviceName + (sc.ExitCode == 0 ? "安装成功" : "安装失败"));
        }

        /// <summary>
        /// 卸载服务
        /// </summary>
        /// <param name="serviceName"></param>
        public void UninstallService(string serviceName)
        {
            // This call is not waited for, so the message prints before sc finishes, whatever its
            // outcome.
            Process.Start("sc", "delete " + QuoteArgument(serviceName));
            Console.WriteLine(serviceName + "卸载成功");
        }

        /// <summary>
        /// 启动服务
        /// </summary>
        /// <param name="serviceName"></param>
        public void ServiceStart(string serviceName)
        {
            if (!IsServiceExisted(serviceName))
            {
                return;
            }
            ServiceController[] services = ServiceController.GetServices();
            foreach (ServiceController s in services)
            {
                // Only a stopped service is started; a running or pending one is left alone and
                // nothing is printed.
                if (s.ServiceName == serviceName && s.Status == ServiceControllerStatus.Stopped)
                {
                    // Start sends the request and returns without waiting for the service to reach
                    // Running.
                    s.Start();
                    Console.WriteLine(serviceName + "已启动");
                    return;
                }
            }

        }

        /// <summary>
        /// 停止服务
        /// </summary>
        /// <param name="serviceName"></param>
        public void ServiceStop(string serviceName)
        {
            if (!IsServiceExisted(serviceName))
            {
                return;
            }
            ServiceController[] services = ServiceController.GetServices();
            foreach (ServiceController s in services)
            {
                // Only a running service is stopped; any other state produces no action and no
                // message.
                if (s.ServiceName == serviceName && s.Status == ServiceControllerStatus.Running)
                {
                    // Stop returns once the request is sent, so the service may still be stopping
                    // when the message prints.
                    s.Stop();
                    
                    Console.WriteLine(serviceName + "已停止");
                    return;
                }
            }
        }

        /// <summary>
        /// 将参数用引号括起，去掉其中的引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string QuoteArgument(string value)
        {
            // For example, My "App" becomes "My App": inner quotes are removed rather than
            // escaped, so the value cannot end the quoted argument early. Null is treated as
            // empty.
            return "\"" + (value ?? string.Empty).Replace("\"", string.Empty) + "\"";
        }



    }
}
