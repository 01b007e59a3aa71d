/*
 * Runs the update on a background task started when the form loads. It stops a Windows service and
 * asks a web endpoint for the version list of the product id stored in the INI file. If the first
 * listed version differs from the client version in the INI file, it downloads, unpacks and copies
 * each package in list order into the application folder, running any .sql files it copies. Exit
 * paths that pass through AutoUpdate's returns and catch handlers restart the service. On success
 * the new version is written to the INI file and the POS executable is launched.
 */
using ESBasic.Helpers;
using POS.ViewModel.DAL;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace AutoUpdate
{
    public partial class Form1 : Form
    {
        string callBackExeName = "POS.exe";
        /// <summary>
        /// Full path of the program launched after the update; StartPOS launches it only if this
        /// file exists.
        /// </summary>
        string callBackPath = AppDomain.CurrentDomain.BaseDirectory + "POS.exe";
        bool startAppAfterClose = false;

        public Form1()
        {
            InitializeComponent();

        }

        private void Form1_Load(object sender, EventArgs e)
        {
            // AutoUpdate runs on a thread-pool thread and sets label and progress bar properties
            // directly, so the cross-thread check is turned off for all forms.
            Form.CheckForIllegalCrossThreadCalls = false;

            // The product id comes from the INI key UpdataProductID and is parsed on the pool
            // thread, so the form appears while the check runs.
            Task.Run(() => AutoUpdate(Convert.ToInt32(INI.Read("UpdataProductID"))));
        }

        /// <summary>  
        /// 执行SQL脚本  
        /// </summary>  
        public static int ExecuteSqlScript(string sqlFile)
        {
            // Returns 1 when at least one statement ran and none failed, 0 when the file held no
            // statement, -1 when some but not all failed, -2 when every attempted statement
            // failed, and -1 if the file is missing; CopyDirectory treats any negative value as
            // failure.
            int result = -1;//-1 代表报错  0代表无任何执行  1代表正常 -2全部报错
            int sucessCount = 0;//成功数
            int errorCount = 0;//错误数
            if (!File.Exists(sqlFile))
            {
                MessageBox.Show(String.Format("sql file not exists!", sqlFile));
                return -1;
            }

            using (var reader = new StreamReader(sqlFile))
            {
                string line = string.Empty;
                char trimChar = ' ';
                string lineFeed = Environment.NewLine;
                string sqlspliter = ";";
                string comment1 = "/";
                string comment2 = "-";
                string sql = string.Empty;
                while ((line = reader.ReadLine()) != null)
                {
                    // Only the first character is tested, so a line is skipped when it starts with
                    // / or -, but an indented comment line is kept.
                    if (line.StartsWith(comment1) || line.StartsWith(comment2))
                        continue;

                    line = line.TrimEnd(trimChar);
                    sql += line;
                    // A statement is complete once the accumulated text ends with a semicolon
                    // after trailing spaces are trimmed; until then lines are joined with a
                    // newline. Example: INSERT INTO t followed by VALUES (1); is sent as one
                    // two-line statement.
                    if (sql.EndsWith(sqlspliter))
                    {
                        try
                        {
                            // Counted before execution, so this is the number of attempted
                            // statements and a failing one is counted both here and in errorCount;
                            // 3 statements with 1 failure give 3 and 1, hence result -1.
                            sucessCount++;
                            SqlDbHelper.ExecuteScalarDetailed(sql);
                        }
                        catch (Exception ex)
                        {
                            errorCount++;
                            MessageBox.Show(sql + lineFeed + ex.Message);
                        }
                        sql = string.Empty;
                    }
                    else
                    {
                        if (sql.Length > 0)
                            sql += lineFeed;
                    }
                }
            }
            if (sucessCount > 0 && errorCount == 0)
                result = 1;
            if (sucessCount == 0 && errorCount == 0)
                result = 0;
            else if (sucessCount > errorCount && errorCount > 0)
                result = -1;
            else if (sucessCount == errorCount)
                result = -2;

            return result;
        }

        /// <summary>
        /// 获取版本信息
        /// </summary>
        private void AutoUpdate(int productId)
        {
            SetWindowsService setWindowsService = new SetWindowsService();
            try
            {
                //停止同步数据服务
                setWindowsService.ServiceStop("ZENNEDEXSynchroDataSerive");
                // ServiceStop only requests the stop and does not wait for it, so this pause gives
                // the service time to stop before files are replaced.
                Thread.Sleep(1000);
                HttpHelper httpHelper = new HttpHelper();

                string url = string.Format(INI.Read("k-occ") + "/k-occ/version/select/by/productId/{0}", productId);
                string returnStr = httpHelper.GetUrl(url);

                autoUpdateResp autoUpdateResp = Json.JsonToObject<autoUpdateResp>(returnStr);
                // GetUrl returns null on any request error, and JsonToObject turns null, empty or
                // unparsable text into null, each after its own message box, so this branch also
                // covers network and parse failures.
                if (autoUpdateResp == null)
                {
                    MessageBox.Show("获取版本时，返回的数据有误");
                    setWindowsService.ServiceStart("ZENNEDEXSynchroDataSerive");
                    this.Close();
                    return;
                }
                if (autoUpdateResp.code != "0000")
                {
                    MessageBox.Show(autoUpdateResp.msg);
                    setWindowsService.ServiceStart("ZENNEDEXSynchroDataSerive");
                    this.Close();
                    return;
                }

                // Only the first entry's version is compared with the client version, but when
                // they differ every entry is installed in list order; an empty list gives null and
                // skips the update.
                string VERSION_NO = autoUpdateResp.data.FirstOrDefault()?.VERSION_NO;
                string VERSION_NO_CLIENT = INI.Read("VERSION_NO_CLIENT");
                if (VERSION_NO != null && VERSION_NO != VERSION_NO_CLIENT)
                {
                    lb_UpdateInfo.Text = string.Format("检测到最新版本：{0} ", autoUpdateResp.data[0].VERSION_NO);
                    Thread.Sleep(2000);
                    //显示进度条
                    pro_Update.Visible = true;

                    //遍历获取到的版本数据，挨个执行升级包升级
                    System.Net.WebClient webclient = new System.Net.WebClient();
                    for (int i = 0; i < autoUpdateResp.data.Count; i++)
                    {
                        // The package file name is the last URL segment and the unpack folder is
                        // that name cut at its first dot: a DOWNLOAD_URL ending in /v2.1.zip is
                        // saved as v2.1.zip in the base folder and read back from the folder v2.
                        try
                        {
                            //下载地址
                            string[] urlParts = autoUpdateResp.data[i].DOWNLOAD_URL.Split('/');
                            //压缩包路径
                            string filepath = AppDomain.CurrentDomain.BaseDirectory + urlParts[urlParts.Length - 1];
                            //解压后的文件路径
                            string unzipPath = AppDomain.CurrentDomain.BaseDirectory + urlParts[urlParts.Length - 1].Split('.')[0];
                            //解压后的文件夹路径
                            string folderPath = AppDomain.CurrentDomain.BaseDirectory + urlParts[urlParts.Length - 1].Split('.')[0];
                            //开始下载
                            lb_UpdateInfo.Text = string.Format("正在下载更新包：{0}", urlParts[urlParts.Length - 1]);
                            webclient.DownloadFile(new Uri(autoUpdateResp.data[i].DOWNLOAD_URL), filepath);
                            //开始解压
                            lb_UpdateInfo.Text = string.Format("正在解压更新包：{0}", urlParts[urlParts.Length - 1]);
                            Thread.Sleep(1000);
                            // ExtractToDirectory throws if a file it would write already exists,
                            // so a folder left from an earlier run is removed first.
                            if (Directory.Exists(unzipPath))
                            {
                                Directory.Delete(unzipPath, true);
                            }
                            // The archive is unpacked into the base folder itself, so it has to
                            // contain a top-level folder named like the package for the next two
                            // calls; otherwise GetFilesCount throws and the catch below ends the
                            // update.
                            ZipFile.ExtractToDirectory(filepath, AppDomain.CurrentDomain.BaseDirectory + "\\");
                            // Maximum equals the number of files CopyDirectory will visit, since
                            // it increments Value once per file whether that file is copied or
                            // skipped.
                            pro_Update.Maximum = GetFilesCount(folderPath);
                            pro_Update.Value = 0;
                            bool Updateresult = CopyDirectory(unzipPath, AppDomain.CurrentDomain.BaseDirectory + "\\", true);
                            //删除更新文件
                            lb_UpdateInfo.Text = string.Format("正在删除压缩文件");
                            File.Delete(filepath);
                            Thread.Sleep(1000);
                            lb_UpdateInfo.Text = string.Format("正在删除压缩目录");
                            Directory.Delete(folderPath, true);
                            Thread.Sleep(1000);
                            // The package and unpacked folder are deleted before this check, so a
                            // failed copy leaves neither behind; the remaining packages are not
                            // installed and the version is not written.
                            if (!Updateresult)
                            {
                                setWindowsService.ServiceStart("ZENNEDEXSynchroDataSerive");
                                this.Close();
                                return;
                            }

                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("升级失败:" + ex.Message);
                            setWindowsService.ServiceStart("ZENNEDEXSynchroDataSerive");
                            this.Close();
                            return;
                        }
                    }
                    webclient.Dispose();
                    // Written only after every package succeeded, so any failure above leaves the
                    // old version in the INI file and the update is tried again on the next run.
                    INI.Write("VERSION_NO_CLIENT", VERSION_NO);
                    lb_UpdateInfo.Text = "更新完毕";
                    Thread.Sleep(1000);
                }

                //启动同步数据服务
                setWindowsService.ServiceStart("ZENNEDEXSynchroDataSerive");

                StartPOS();
            }
            catch (Exception ex)
            {
                MessageBox.Show("程序自动升级错误:" + ex.Message);
                setWindowsService.ServiceStart("ZENNEDEXSynchroDataSerive");
                this.Close();
            }
        }

        /// <summary> 
        /// 复制Directory下所有文件和文件夹 
        /// </summary> 
        /// <param name="SourcePath">源目录</param> 
        /// <param name="DestinationPath">目标目录</param> 
        /// <param name="overwriteexisting">是否覆盖已存在的文件和文件夹</param> 
        /// <returns></returns> 
        private bool CopyDirectory(string SourcePath, string DestinationPath, bool overwriteexisting)
        {
            // These names are not overwritten: if one already exists in the destination it is
            // skipped, though it is still counted for progress.
            List<string> filePaths = new List<string>();
            filePaths.Add("POS.exe");
            filePaths.Add("POS.exe.config");
            filePaths.Add("POS.pdb");
            filePaths.Add("Newtonsoft.Json.dll");
            filePaths.Add("System.IO.Compression.dll");
            bool ret = true;
            try
            {
                SourcePath = SourcePath.EndsWith(@"\") ? SourcePath : SourcePath + @"\";
                DestinationPath = DestinationPath.EndsWith(@"\") ? DestinationPath : DestinationPath + @"\";

                if (Directory.Exists(SourcePath))
                {
                    if (Directory.Exists(DestinationPath) == false)
                        Directory.CreateDirectory(DestinationPath);

                    foreach (string fls in Directory.GetFiles(SourcePath))
                    {
                        int tryTime = 0;
                        FileInfo flinfo = new FileInfo(fls);
                        while (true)
                        {
                            try
                            {
                                lb_UpdateInfo.Text = string.Format("正在拷贝文件：{0}", flinfo.Name);
                                if (filePaths.Contains(flinfo.Name))
                                    if (File.Exists(DestinationPath + flinfo.Name))
                                    {
                                        pro_Update.Value += 1;
                                        Thread.Sleep(100);
                                        break;
                                    }
                                flinfo.CopyTo(DestinationPath + flinfo.Name, overwriteexisting);
                                pro_Update.Value += 1;
                                lb_UpdateCountInfo.Text = pro_Update.Value.ToString() + "/" + pro_Update.Maximum.ToString();
                                // SQL files are executed from their copied location; a negative
                                // result marks the copy as failed, but the remaining files are
                                // still copied.
                                if (flinfo.Extension == ".sql")
                                {
                                    if (ExecuteSqlScript(DestinationPath + flinfo.Name) < 0)
                                        ret = false;
                                }
                                Thread.Sleep(100);
                                break;
                            }
                            catch (Exception ex)
                            {
                                // For this one HResult the same file is retried once a second;
                                // after the 60th failure, about a minute, the file is reported as
                                // occupied and the method returns false. Any other exception is
                                // rethrown to the outer catch of this call, which shows it and
                                // returns false.
                                if (ex.HResult == -2147024864)
                                {
                                    tryTime = tryTime + 1;
                                    Thread.Sleep(1000);
                                    if (tryTime >= 60)
                                    {
                                        MessageBox.Show(string.Format("{0}程序被占用！", flinfo.Name));
                                        return false;
                                    }
                                }
                                else
                                {
                                    throw;
                                }
                            }
                        }
                    }

                    foreach (string drs in Directory.GetDirectories(SourcePath))
                    {
                        DirectoryInfo drinfo = new DirectoryInfo(drs);
                        // Subfolders are copied recursively into same-named folders; a false from
                        // any level makes the whole copy false, while the other subfolders are
                        // still processed.
                        if (CopyDirectory(drs, DestinationPath + drinfo.Name, overwriteexisting) == false)
                            ret = false;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                ret = false;
            }
            return ret;
        }


        /// <summary>
        /// 计算文件数量
        /// </summary>
        /// <param name="dirPath"></param>
        /// <returns></returns>
        public static int GetFilesCount(string dirPath)
        {
            // Counts files in this folder and all nested folders, not the folders themselves; a
            // missing folder throws DirectoryNotFoundException.
            DirectoryInfo Dir = new DirectoryInfo(dirPath);

            int fileCount = 0;
            fileCount += Dir.GetFiles().Length;

            foreach (DirectoryInfo dInfo in Dir.GetDirectories())
            {
                fileCount += GetFilesCount(dInfo.FullName);
            }

            return fileCount;
        }

        /// <summary>
        /// 启动POS
        /// </summary>
        private void StartPOS()
        {
            startAppAfterClose = true;
            try
            {
                // Drops the four-character .exe suffix, giving POS as the process name.
                string processName = callBackExeName.Substring(0, callBackExeName.Length - 4);
                ApplicationHelper.ReleaseAppInstance(processName);

                if (!startAppAfterClose)
                {
                    return;
                }

                // If the executable is missing, nothing is launched and the form stays open.
                if (File.Exists(callBackPath))
                {
                    System.Diagnostics.Process.Start(callBackPath);
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 判断是否管理员启动
        /// </summary>
        /// <returns></returns>
        public bool IsAdministrator()
        {
            // True only when the current Windows identity is in the built-in Administrators role.
            WindowsIdentity current = WindowsIdentity.GetCurrent();
            WindowsPrincipal windowsPrincipal = new WindowsPrincipal(current);
            return windowsPrincipal.IsInRole(WindowsBuiltInRole.Administrator);
        }

        /// <summary>
        /// 程序事例单一
        /// </summary>
        private void RunSingleInstance()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            bool createNew;
            // The mutex is named after the product name and owned on creation; createNew is false
            // when another process already holds it, and GC.KeepAlive keeps it from being
            // collected until Application.Run returns.
            System.Threading.Mutex instance = new System.Threading.Mutex(true, Application.ProductName, out createNew);

            if (createNew)
            {

                Application.Run(new Form1());
                GC.KeepAlive(instance);
            }
            else
            {
                MessageBox.Show("该程序已经启动", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }


    }
}
