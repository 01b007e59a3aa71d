/*
 * Installs the SynchroData.exe service from this program's own folder, then counts down on the
 * console with a repeating timer before starting it. Main registers the service, hooks the Elapsed
 * handler and then blocks on console input so the process stays alive while ticks run on timer
 * threads. The handler and Main share the static timer and countdown fields, and the handler
 * disables the timer once it has asked for the service to start.
 */
using System;
using System.ServiceProcess;
using System.Threading;
using System.Timers;


namespace installSynchroData
{
    class Program
    {
        static SetWindowsService setWindowsService = new SetWindowsService();
        /// <summary>
        /// Each tick prints one countdown number; with countdown starting at 3 the service starts on the
        /// fourth tick, about 6 seconds in.
        /// </summary>
        static System.Timers.Timer timer = new System.Timers.Timer(1500);//实例化Timer类，设置间隔时间为1500毫秒（1.5秒）；   
        static int countdown = 3;

        static void Main(string[] args)
        {
            

            Console.WriteLine("正在安装服务...");
            // BaseDirectory normally ends with a directory separator, so plain concatenation
            // points at SynchroData.exe beside this program.
            string serviceFilePath = System.AppDomain.CurrentDomain.BaseDirectory + "SynchroData.exe";
            Console.WriteLine(serviceFilePath);
            // Nothing is installed if the name is already registered, so a rerun still goes on to
            // the countdown and start.
            setWindowsService.InstallService("ZENNEDEXSynchroDataSerive", serviceFilePath, "科拜斯同步数据服务");
            Console.WriteLine("正在启动服务...");
            timer.Elapsed += new System.Timers.ElapsedEventHandler(OnTimerElapsed);//到达时间的时候执行事件；   
            timer.AutoReset = true;//设置是执行一次（false）还是一直执行(true)；  
            timer.Enabled = true;//是否执行System.Timers.Timer.Elapsed事件；  


            // Without this wait the process would exit before the first tick, and the service
            // would never be started.
            Console.Read();
        }
        public static void OnTimerElapsed(Object source, System.Timers.ElapsedEventArgs e)//到达时间的时候执行事件；   
        {
            {
                // Ticks print 3, 2, 1, and the following tick finds zero.
                if (countdown == 0)
                {
                    setWindowsService.ServiceStart("ZENNEDEXSynchroDataSerive");
                    timer.Enabled = false;
                    return;
                }
                else
                {
                    Console.WriteLine(countdown);
                    countdown--;
                }
            }
        }
    }


}
