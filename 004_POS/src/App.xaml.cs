/*
 * Sets up logging, sends every uncaught exception from the UI dispatcher, other threads and
 * unobserved tasks to the error log, and allows only one running copy of the program. The
 * constructor registers the handlers, and the Startup handler then claims a named mutex; if
 * another process already owns that name, this launch exits.
 */
using POS.ViewModel.Mapping;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace POS
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Kept in a field so the owned mutex stays referenced for as long as the application runs.
        /// </summary>
        Mutex mutex;
        /// <summary>
        /// Log.SetConfig runs before any handler is attached, so any exception those handlers log
        /// goes to a configured logger.
        /// </summary>
        public App()

        {
            //log4net 读取 POS.exe.config
            Log.SetConfig();
            //当调用应用程序的 Dispatcher.Run 时会在调用线程上引发
            DispatcherUnhandledException += App_DispatcherUnhandledException;
            //在默认应用程序域中，当异常未经捕获时会引发
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            //线程安全处理抛未捕处异常 
            TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;
            //启动
            this.Startup += App_Startup;
        }

        // Startup 事件处理程序
        void App_Startup(object sender, StartupEventArgs e)
        {
            bool createdNew;
            // Owned at creation. createdNew is false when another process already holds this name, so a
            // second launch shows a notice and exits with code 0.
            mutex = new Mutex(true, "WpfMuerterrrterterttex", out createdNew);
            if (!createdNew)
            {
                MessageBox.Show("程序已启动！");
                System.Environment.Exit(0);
            }
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {

        }

        //UI线程未捕获异常处理事件
        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            Exception error = e.Exception;
            if (error != null)
            {
                string errorMsg = $"UI线程异常:{error.Message}";
                Log.WriteErrorLog(errorMsg, error);
            }
            //处理完后，我们需要将Handler置为true，表示我们已经处理了该异常，防止程序关闭
            e.Handled = true;
        }
        //非UI线程未捕获异常处理事件
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject is typed as object, so a thrown value that is not an Exception
            // becomes null here and is not logged.
            var exc = e.ExceptionObject as Exception;//异常对象
            if (exc != null)
            {
                string errorMsg = $"非UI线程异常:{exc.Message}";
                // Unlike the other two handlers, this one only logs; it sets no handled or
                // observed flag.
                Log.WriteErrorLog(errorMsg, exc);
            }
        }
        //Task线程内未捕获异常处理事件
        private void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            Exception error = e.Exception;
            if (error != null)
            {
                string errorMsg = $"Task线程异常:{error.Message}";
                Log.WriteErrorLog(errorMsg, error);
            }
            //我们此时可以对异常进行相应处理，如果已经对该异常做了完善处理，或者我们想放弃该异常，可以设置该任务标记为已监测到
            e.SetObserved();
        }
    }
}
