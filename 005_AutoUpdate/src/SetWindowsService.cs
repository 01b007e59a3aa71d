/*
 * Controls Windows services through ServiceController and the sc command. Services are matched by
 * name ignoring case. Start and stop act only on a service that exists and is in the opposite
 * state, and they return without waiting for the change to finish. Install and uninstall launch sc
 * and return at once, with any error silently ignored.
 */
using System;
using System.ServiceProcess;
using System.Windows.Forms;

namespace AutoUpdate
{
    public class SetWindowsService
    {
        /// <summary>
        /// 检查服务是否已安装
        /// </summary>
        /// <param name="serviceName">服务名称</param>
        /// <returns></returns>
        public bool IsServiceExisted(string serviceName)
        {
            ServiceController[] services = ServiceController.GetServices();

            foreach (ServiceController s in services)
            {
                if (s.ServiceName.ToLower() == serviceName.ToLower())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 安装Windows服务
        /// </summary>
        /// <param name="serviceName">服务名称</param>
        /// <param name="serviceFilePath">服务程序路径</param>
        /// <param name="displayName">显示名称</param>
        public void InstallService(string serviceName, string serviceFilePath, string displayName)
        {
            try
            {
                if (IsServiceExisted(serviceName)) return;

                // Example: name Svc, path C:\app\svc.exe and display name Sync give create "Svc"
                // binpath= "C:\app\svc.exe" displayName= "Sync" start= auto, with the space after
                // each equals sign that sc expects.
                string command = string.Format("create {0} binpath= {1} displayName= {2} start= auto",
                                QuoteArgument(serviceName), QuoteArgument(serviceFilePath), QuoteArgument(displayName));
                // Process.Start does not wait for sc, so returning from here does not mean the
                // service is installed yet.
                System.Diagnostics.Process.Start("sc", command);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 卸载服务
        /// </summary>
        /// <param name="serviceName">服务名称</param>
        public void UninstallService(string serviceName)
        {
            try
            {
                string command = "delete " + QuoteArgument(serviceName);
                System.Diagnostics.Process.Start("sc", command);
            }
            catch (Exception)
            {
            }
        }
        public void ServiceStart(string serviceName)
        {
            try
            {
                if (!IsServiceExisted(serviceName)) return;

                ServiceController[] services = ServiceController.GetServices();

                foreach (ServiceController s in services)
                {
                    if (s.ServiceName.ToLower() == serviceName.ToLower())
                    {
                        // A service in any state other than Stopped, including a pending state, is
                        // left alone.
                        if (s.Status == ServiceControllerStatus.Stopped)
                        {
                            s.Start();
                            return;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        public void ServiceStop(string serviceName)
        {
            try
            {
                if (!IsServiceExisted(serviceName)) return;

                ServiceController[] services = ServiceController.GetServices();

                foreach (ServiceController s in services)
                {
                    if (s.ServiceName.ToLower() == serviceName.ToLower())
                    {
                        // Only a Running service is stopped; Stop returns once the request is
                        // sent, which is why Form1 pauses after calling this.
                        if (s.Status == ServiceControllerStatus.Running)
                        {
                            s.Stop();
                            return;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 将参数包在引号中，去掉其中的引号
        /// </summary>
        private static string QuoteArgument(string value)
        {
            // Double quotes are removed and trailing backslashes trimmed, because a backslash
            // right before the closing quote would escape it; null becomes an empty quoted string.
            // Example: C:\svc\ becomes "C:\svc".
            string clean = (value ?? string.Empty).Replace("\"", string.Empty).TrimEnd('\\');
            return "\"" + clean + "\"";
        }
    }
}
