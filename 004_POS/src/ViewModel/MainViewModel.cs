/*
 * Runs the POS shell window. The constructor starts device and data setup on a background task.
 * That setup ends by starting two repeating timers and opening the login page. The heartbeat timer
 * records network state from a server heartbeat, refreshes the daily passenger count and prunes
 * old logs. The monitor timer measures server latency once, keeps a stored clock value moving
 * forward, reports high CPU or memory load to the server and keeps retrying RFID detection.
 * Results land on the shared MainModel that the view binds to, and three commands handle
 * navigation, the close button and immediate exit.
 */
using AutoUpdate;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using GalaSoft.MvvmLight.CommandWpf;
using Newtonsoft.Json.Linq;
using POS.Model.Models;
using POS.Model.MySQL;
using POS.Model.Request;
using POS.Model.Response;
using POS.View.Windows;
using POS.ViewModel.BLL;
using POS.ViewModel.DAL;
using POS.ViewModel.DLL;
using POS.ViewModel.InterfaceRequest;
using POS.ViewModel.Mapping;
using HttpHelper = SynchroData.InterfaceRequest.HttpHelper;
using MyFile = SynchroData.QuartzTask.selectTask;

namespace POS.ViewModel
{
    public class MainViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        #region 属性
        /// <summary>
        /// Backing field of the bound model. MainInitialization and both timer handlers write to it
        /// from thread-pool threads, not the UI thread.
        /// </summary>
        private MainModel _main;
        public MainModel main
        {
            get { return _main; }
            set { _main = value; RaisePropertyChanged(() => main); }
        }

        #endregion

        #region 循环事件
        /// <summary>
        /// Both timers start with a 1 ms interval so their first tick comes at once. Each handler
        /// treats an interval of 1 as the first-tick marker and then raises it to its steady
        /// period.
        /// </summary>
        private Timer heartbeat;
        private Timer monitor;

        /// <summary>
        /// Samples total processor time on every monitor tick. The first NextValue call returns 0,
        /// and later readings cover the time since the previous sample.
        /// </summary>
        private PerformanceCounter _oPerformanceCounter = new PerformanceCounter("Processor", "% Processor Time", "_Total");
        public MainViewModel()
        {
            _main = new MainModel();
            // Setup runs off the UI thread so construction returns immediately. The model's
            // progress fields report how far it has got.
            Task.Run(() =>
            {
                MainInitialization();
            });
        }

        private void heartbeattimer(object sender, EventArgs e)
        {
            try
            {
                // On the first tick the period becomes 30 s and only heartbeat and passenger flow
                // run. Later ticks also rerun Bind.Initialization, this time without the view
                // model argument.
                if (heartbeat.Interval == 1)
                {
                    heartbeat.Interval = 30000;
                    Heartbeat();
                    PassengerFlow();
                }
                else
                {
                    Heartbeat();
                    PassengerFlow();
                    Bind bind = new Bind();
                    bind.Initialization();
                }
            }
            catch (Exception ex)
            {
                // Exceptions from Heartbeat, PassengerFlow or Bind are logged here, and the timer
                // keeps firing.
                Log.WriteErrorLog(ex.Message, ex);
            }
        }

        private void Monitortimer(object sender, EventArgs e)
        {
            // Ping runs only on this first tick, so main.FPS keeps that single measurement for
            // later ticks.
            if (monitor.Interval == 1)
            {
                monitor.Interval = 5000;
                Ping();
                return;
            }

            // The INI value is stored encrypted and only moves forward. If the decrypted time is
            // earlier than now it is replaced with now; if it is later or cannot be parsed, it is
            // left as it is.
            if (DateTime.TryParse(MD5s.Decrypt(INI.Read("DateTimeNow")), out DateTime DateTimeNow))
            {
                if (DateTime.Compare(DateTimeNow, DateTime.Now) < 0)
                {
                    INI.Write("DateTimeNow", MD5s.Encrypt(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
                }
            }
  
            // The _Total instance is already the average over all cores, so the 70 threshold is
            // compared against the machine's CPU percentage.
            float cpu = _oPerformanceCounter.NextValue();
            var processes = System.Diagnostics.Process.GetProcesses();
            long workingSetTotal = 0;
            // Sums the working set of every running process, in bytes.
            foreach (System.Diagnostics.Process process in processes)
            {
                workingSetTotal += process.WorkingSet64;
            }

            // Converts the sum to megabytes and scales it against main.Total, which setup fills
            // from GetTotalPhysicalMemory, giving the memory figure that is compared with 60.
            double ram = ((workingSetTotal / 1024 / 1024) / main.Total) * 100;
            if (cpu > 70 || ram > 60)
            {
                // Throttles the high-load report to at most one a minute.
                TimeSpan ts = DateDiff(main.dateOld, DateTime.Now);
                if (ts.TotalMinutes >= 1)
                {
                    try
                    {
                        // The timestamp is updated before the request, so even a failed post waits
                        // a full minute before the next attempt.
                        main.dateOld = DateTime.Now;
                        if (CashRegisterVariable.tf_Meter_Config_Record != null && CashRegisterVariable.tf_Meter_Config_Record.ISRFID != "1")
                        {
                            // With no SERVER_IP the base address comes from the INI "k-occ" entry;
                            // otherwise it is built from SERVER_IP and SERVER_PORT. Heartbeat
                            // builds its URL the same way.
                            string url = string.IsNullOrEmpty(CashRegisterVariable.tf_Meter_Config_Record.SERVER_IP) ? $"{INI.Read("k-occ")}/k-occ/machineManager/exception/logger" : $"{CashRegisterVariable.tf_Meter_Config_Record.SERVER_IP}:{CashRegisterVariable.tf_Meter_Config_Record.SERVER_PORT}/k-occ/machineManager/exception/logger";

                            loggerReq loggerReq = new loggerReq();
                            loggerReq.MACHINE_NO = CashRegisterVariable.tf_Meter_Record.MACHINE_NO;
                            loggerReq.EXCEPTION_LOGGER = $"当前CPU使用率：{cpu.ToString("0.0")}%   内存使用率：{ram.ToString("0.0")}%";
                            loggerReq.EXCEPTION_LEVEL = "0";
                            loggerReq.CREATETIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                            loggerReq.CLIENT_CODE = CashRegisterVariable.tf_Meter_Record.CLIENT_CODE;
                            loggerReq.STORE_CODE = CashRegisterVariable.tf_Meter_Record.STORE_CODE;

                            // Sent as a single form field named data that holds the JSON body.
                            string parameter = "data=" + Json.ObjectToJson(loggerReq);

                            HttpHelper http = new HttpHelper();
                            string result = http.PostUrl(url, parameter);
                            JObject jo = Json.JsonToObject<JObject>(result);
                            if (jo != null)
                            {
                                // A reply whose code is not "0000" has its msg logged. A reply
                                // that does not parse is ignored.
                                if (jo?["code"]?.ToString() != "0000")
                                {
                                    Log.WriteErrorLog(jo?["msg"]?.ToString());
                                }
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        Log.WriteErrorLog(ex.Message, ex);
                    }
                }
            }

            // Until a reader is found, detection is retried on every 5 s tick. signal is never
            // cleared in this class, so once RFIDState is true the probing stops.
            if (!main.signal)
            {
                if (CashRegisterVariable.tf_Meter_Config_Record != null && CashRegisterVariable.tf_Meter_Config_Record.ISRFID != "1")
                {
                    GetSystemInfo getSystemInfo = new GetSystemInfo();
                    getSystemInfo.GetRFIDCOM();
                    if (RFID.RFIDState)
                    {
                        main.signal = true;
                    }
                }
            }


        }

        #endregion
        private void MainInitialization()
        {
            // Reader drivers are loaded from the Drivers folder before any RFID probing.
            rfidlib_reader.RDR_LoadReaderDrivers("\\Drivers");
            // Shared register state is initialised before Bind runs and before the RFID check
            // reads tf_Meter_Config_Record.
            CashRegisterVariable.Initialization();
            // Holds today's date so PassengerFlow recounts only after the date changes.
            main.dateTime = DateTime.Now.ToString("yyyy-MM-dd");
            main.progressValue = 0.0;
            main.progressTips = "正在初始化数据...";
            Bind bind = new Bind();
            bind.Initialization(this);
            main.progressTips = "正在初始化设备...";
            main.progressValue = 0.8;
            GetSystemInfo getSystem = new GetSystemInfo();



            SetWindowsService setWindowsService = new SetWindowsService();
            // Starts the named Windows service.
            setWindowsService.ServiceStart("ZENNEDEXSynchroDataSerive");


            // At startup RFID is probed only when ISRFID is "0". The monitor timer later probes
            // whenever ISRFID is not "1".
            if (CashRegisterVariable.tf_Meter_Config_Record != null && CashRegisterVariable.tf_Meter_Config_Record.ISRFID == "0")
            {
                Log.WriteErrorLog("开始查找RFID配置");
                getSystem.GetRFIDCOM();

                if (RFID.RFIDState)
                {
                    main.signal = true;
                }
            }

            // Must be set before the monitor timer starts, because Monitortimer divides by it.
            main.Total = getSystem.GetTotalPhysicalMemory();
            main.progressValue = 0.9;

            // A 1 ms interval fires almost at once; heartbeattimer then switches the timer to 30
            // s.
            heartbeat = new Timer(1);
            heartbeat.Elapsed += new ElapsedEventHandler(heartbeattimer);//到达时间的时候执行事件；   
            heartbeat.AutoReset = true;                                       
            heartbeat.Enabled = true;                                

            monitor = new Timer(1);
            monitor.Elapsed += new ElapsedEventHandler(Monitortimer);//到达时间的时候执行事件；   
            monitor.AutoReset = true;                                        
            monitor.Enabled = true;                                          

            // Seeds the throttle, so the first high-load report can go out no sooner than a minute
            // after startup.
            main.dateOld = DateTime.Now;
            main.progressValue = 1;
            main.progressLoading = Visibility.Collapsed;
            RFID.LoadState = true;
            // Setup finishes by hiding the progress overlay and showing the login page.
            main.pageContext = "..\\Pages\\Login.xaml";


        }

        /// <summary>
        /// 同步心跳请求
        /// </summary>
        private void Heartbeat()
        {
            HttpHelper http = new HttpHelper();
            string url = string.IsNullOrEmpty(CashRegisterVariable.tf_Meter_Config_Record.SERVER_IP) ? $"{INI.Read("k-occ")}/k-occ/sync/heart" : $"{CashRegisterVariable.tf_Meter_Config_Record.SERVER_IP}:{CashRegisterVariable.tf_Meter_Config_Record.SERVER_PORT}/k-occ/sync/heart";

            string result = http.PostUrl(url);
            // An empty reply means offline. Code "00000" sets online and any other code sets
            // offline. A non-empty reply that does not deserialize leaves networkState unchanged.
            if (!string.IsNullOrEmpty(result))
            {
                heartResp heartResp = Json.JsonToObject<heartResp>(result);
                if (heartResp != null)
                {
                    if (heartResp.code == "00000")
                    {
                        main.networkState = true;
                        return;
                    }
                    else
                    {
                        main.networkState = false;
                        return;
                    }
                }
                return;
            }
            main.networkState = false;


        }


        /// <summary>
        /// 客流统计
        /// </summary>
        private void PassengerFlow()
        {
            try
            {
                // Called on every heartbeat tick, so old logs are pruned every 30 s.
                DeleteLog();
                // On the first tick after the date changes, counts today's orders with CCR_STATUS
                // '1', from midnight to the next midnight. The count goes to the cash-register
                // view model.
                if (main.dateTime != DateTime.Now.ToString("yyyy-MM-dd"))
                {
                    var vm = CommonServiceLocator.ServiceLocator.Current.GetInstance<CashRegisterViewModel>();
                    main.dateTime = DateTime.Now.ToString("yyyy-MM-dd");
                    string StartDate = DateTime.Now.ToString("yyyy-MM-dd") + " 00:00:00";
                    string EndDate = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd") + " 00:00:00";

                    int passengerFlow = SqlDbHelper.ExecuteScalar($"select count(*) from tf_consume_card_record where CREATETIME between '{StartDate}' and '{EndDate}' and CCR_STATUS='1';");

                    // A negative scalar result is shown as 0.
                    vm.cashRegister.passengerFlow = passengerFlow < 0 ? 0 : passengerFlow;
                }
            }
            catch (Exception ex)
            {
                Log.WriteErrorLog(ex.Message, ex);
            }
        }

        /// <summary>
        /// 删除多余日志
        /// </summary>
        private void DeleteLog()
        {

             List<string> names = new List<string>();
            // i runs from 0 to 9, giving ten yyyy-MM-dd names: today and the nine days before.
            for (int i = 0; i < 10; i++)
            {
                names.Add(DateTime.Now.AddDays(-i).ToString("yyyy-MM-dd"));
            }

            
            // Any .log file whose name is not one of those ten dates is deleted, including names
            // that are not dates at all. A missing folder makes GetFiles throw, which skips the
            // remaining folders for that tick and is logged by PassengerFlow.
            string[] filesInfo = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory + "Log\\LogInfo", "*.log");//文件
            MyFile myFile = new MyFile();
            foreach (string file in filesInfo)
            {
                string fileName = Path.GetFileNameWithoutExtension(file);
                if (!names.Contains(fileName))
                {
                    myFile.DeleteFile(file);
                }
            }

            string[] filesError= Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory + "Log\\LogError", "*.log");
            foreach (string file in filesError)
            {
                string fileName = Path.GetFileNameWithoutExtension(file);
                if (!names.Contains(fileName))
                {
                    myFile.DeleteFile(file);
                }
            }

            string[] filesDebug = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory + "Log\\LogDebug", "*.log");
            foreach (string file in filesDebug)
            {
                string fileName = Path.GetFileNameWithoutExtension(file);
                if (!names.Contains(fileName))
                {
                    myFile.DeleteFile(file);
                }
            }

            string[] filesLogFatal = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory + "Log\\LogFatal", "*.log");
            foreach (string file in filesLogFatal)
            {
                string fileName = Path.GetFileNameWithoutExtension(file);
                if (!names.Contains(fileName))
                {
                    myFile.DeleteFile(file);
                }
            }

            string[] filesLogWarn = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory + "Log\\LogWarn", "*.log");//文件
            foreach (string file in filesLogWarn)
            {
                string fileName = Path.GetFileNameWithoutExtension(file);
                if (!names.Contains(fileName))
                {
                    myFile.DeleteFile(file);
                }
            }






        }

        /// <summary>
        /// 检测服务器连接延迟
        /// </summary>
        private void Ping()
        {
            try
            {
                DateTime start = DateTime.UtcNow;
                // Times the server status check and stores the elapsed time in hundredths of a
                // second. For example, 0.234 s gives 23.4, stored as "23". A failure or exception
                // leaves FPS as an empty string.
                if (InternetConnectedState.CheckServeStatus() == "success")
                {
                    TimeSpan elapsed = DateTime.UtcNow - start;
                    main.FPS = Convert.ToInt64(elapsed.TotalSeconds * 100).ToString();
                }
                else
                {
                    main.FPS = "";
                }
            }
            catch (Exception)
            {
                main.FPS = "";
            }
        }

        /// <summary>
        /// 返回两个时间的相差时间
        /// </summary>
        /// <param name="DateTime1"></param>
        /// <param name="DateTime2"></param>
        /// <returns></returns>
        private TimeSpan DateDiff(DateTime DateTime1, DateTime DateTime2)
        {
            // Works on ticks and takes Duration, so the result is never negative, whichever
            // argument is later. For example, 10:00:00 and 10:00:45 give 45 s, which is under the
            // one-minute throttle.
            TimeSpan ts1 = new TimeSpan(DateTime1.Ticks);
            TimeSpan ts2 = new TimeSpan(DateTime2.Ticks);
            return ts1.Subtract(ts2).Duration();
        }

        #region 界面跳转
        private RelayCommand<string> jumpCmd;

        /// <summary>
        /// Gets the JumpCmd.
        /// </summary>
        public RelayCommand<string> JumpCmd
        {
            get
            {
                // Returns the assigned command if there is one, otherwise a new RelayCommand on
                // each get. The false argument is MvvmLight's keepTargetAlive flag.
                return jumpCmd
                    ?? new RelayCommand<string>(
                        (string p) =>
                        {
                            ExcuteJump(p);
                        }, false);
            }
            set
            {
                jumpCmd = value;
            }
        }
        public void ExcuteJump(string path)
        {
            // The cash-register page opens only during a meal time: the current HH:mm:ss is
            // matched against the STARTTIME..ENDTIME rows. With no match, the business-hours
            // dialog is shown modally and navigation is cancelled.
            if (path.Contains("CashRegister"))
            {
                List<tf_mealtimes> list=SqlDbHelper.GetList<tf_mealtimes>("select * from tf_mealtimes where '"+DateTime.Now.ToString("HH:mm:ss")+"' between STARTTIME and ENDTIME;");
                if (list.Count==0)
                {
                    BusinessHours businessHours = new BusinessHours();
                    main.loading = Visibility.Collapsed;
                    businessHours.ShowDialog();
                    return;
                }
            }
            main.loading = Visibility.Collapsed;
            main.pageContext = path;
            // For the statistics page, four sub-page view models from the service locator load
            // their first data after the page path is set.
            if (path.Contains("Statistics"))
            {
                var surveyVM = CommonServiceLocator.ServiceLocator.Current.GetInstance<SurveyViewModel>();
                surveyVM.FirstLoad();
                var detailedVM = CommonServiceLocator.ServiceLocator.Current.GetInstance<DetailedViewModel>();
                detailedVM.FirstLoad();
                var statisticsSubPageVM = CommonServiceLocator.ServiceLocator.Current.GetInstance<StatisticsSubPageViewModel>();
                statisticsSubPageVM.FirstLoad();
                var retailVM = CommonServiceLocator.ServiceLocator.Current.GetInstance<RetailViewModel>();
                retailVM.FirstLoad();
            }
        }
        #endregion

        #region 退出页面
        private RelayCommand closeCmd;

        /// <summary>
        /// Gets the CloseCmd.
        /// </summary>
        public RelayCommand CloseCmd
        {
            get
            {
                return closeCmd
                    ?? new RelayCommand(
                    () =>
                    {
                        ExcuteClose();
                    }, false);
            }
            set
            {
                closeCmd = value;
            }
        }
        public void ExcuteClose()
        {
            // On the validTime page the close button asks whether to quit; answering No returns
            // and stays on the page.
            if (main.pageContext.Contains("validTime.xaml"))
            {
                if (MessageBox.Show("是否退出系统？", "注意", MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
                {
                    // Every confirmed quit in this method sends the cancel-payment message over
                    // TCP, pauses 200 ms, then ends the process.
                    TCPHelper tCPHelper = new TCPHelper();
                    tCPHelper.SendPayFail("取消支付");
                    System.Threading.Thread.Sleep(200);
                    Environment.Exit(Environment.ExitCode);
                }
                else
                {
                    return;
                }
            }
            else if (main.pageContext.Contains("Set.xaml"))
            {
                var vm = CommonServiceLocator.ServiceLocator.Current.GetInstance<SetViewModel>();
                // While the settings page is loading, the close button is ignored.
                if (vm.set.loading)
                {
                    return;
                }
            }

            if (main.pageContext.Contains("main.xaml")|| main.pageContext.Contains("Login.xaml"))
            {
                if (MessageBox.Show("是否退出系统？", "注意", MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
                {
                    TCPHelper tCPHelper = new TCPHelper();
                    tCPHelper.SendPayFail("取消支付");
                    System.Threading.Thread.Sleep(200);
                    Environment.Exit(Environment.ExitCode);
                }
            }
            else if (main.pageContext.Contains("Set.xaml"))
            {
                // On the settings page: if logindata is present, go back to login. Otherwise a
                // UTYPE "1" user is asked to quit, and any other user goes to the main page.
                if (CashRegisterVariable.logindata != null)
                {
                    main.pageContext = "../Pages/Login.xaml";
                }
                else if (CashRegisterVariable.tf_Userinfo.UTYPE == "1")
                {
                    if (MessageBox.Show("是否退出系统？", "注意", MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
                    {
                        TCPHelper tCPHelper = new TCPHelper();
                        tCPHelper.SendPayFail("取消支付");
                        System.Threading.Thread.Sleep(200);
                        Environment.Exit(Environment.ExitCode);
                    }
                }
                else
                {
                    main.pageContext = "../Pages/main.xaml";
                }
            }
            else if (CashRegisterVariable.tf_Userinfo.UTYPE == "1")
            {
                // On any other page, UTYPE "1" users are asked to quit and other users return to
                // the main page.
                if (MessageBox.Show("是否退出系统？", "注意", MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
                {
                    TCPHelper tCPHelper = new TCPHelper();
                    tCPHelper.SendPayFail("取消支付");
                    System.Threading.Thread.Sleep(200);
                    Environment.Exit(Environment.ExitCode);
                }
            }
            else
            {
                main.pageContext = "..\\Pages\\main.xaml";
            }
        }
        #endregion

        #region 退出软件
        private RelayCommand closeingCmd;

        /// <summary>
        /// Gets the CloseingCmd.
        /// </summary>
        public RelayCommand CloseingCmd
        {
            get
            {
                return closeingCmd
                    ?? new RelayCommand(
                    () =>
                    {
                        ExcuteCloseing();
                    }, false);
            }
            set
            {
                closeingCmd = value;
            }
        }
        public void ExcuteCloseing()
        {
            // Ends the process at once, with no prompt and no TCP message.
            Environment.Exit(Environment.ExitCode);
        }
        #endregion
    }

}
