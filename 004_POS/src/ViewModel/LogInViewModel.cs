/*
 * Runs the login screen. The constructor loads remembered credentials from the INI store and
 * checks the device's validity period in one of two modes. It also checks an encrypted lock
 * timestamp, then either leaves login enabled, disables it through loginState, or routes the main
 * window to the validity page. ExcuteLogin, reached through LoginCmd, checks the user against the
 * local tf_userinfo table and falls back to a remote login only when that table is empty; it then
 * picks the next page by user type. Failures are reported through MsgLoding's timed overlay.
 * UpdateMeter refreshes the local machine records from a remote bind service before the
 * constructor reads VAILD_TIME from them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using log4net;
using MySql.Data.MySqlClient;
using POS.Model.MySQL;
using POS.Model.Request;
using POS.Model.Models;
using POS.Model.Response;
using POS.ViewModel.DAL;
using POS.ViewModel.InterfaceRequest;
using POS.ViewModel.Mapping;
using HttpHelper = SynchroData.InterfaceRequest.HttpHelper;
using SqlBuilderHelper = SynchroData.DAL.SqlBuilderHelper;
using typeConversion = SynchroData.Mapping.typeConversion;
using System.Windows.Forms;
using System.Speech.Synthesis;
using System.Management;
using POS.View.Windows;
using CommonServiceLocator;
using System.Windows.Threading;
using System.Net.NetworkInformation;
using System.Net.Http;

namespace POS.ViewModel
{
    /// <summary>
    /// 登录
    /// </summary>
    public class LoginViewModel : GalaSoft.MvvmLight.ViewModelBase
    {

        /// <summary>
        /// Backing field for login; the setter raises PropertyChanged so that replacing the whole
        /// model rebinds the view.
        /// </summary>
        private Model.Models.LoginModel _login;
        /// <summary>
        /// 用户登录状态
        /// </summary>
        public Model.Models.LoginModel login
        {
            get { return _login; }
            set
            {
                _login = value;
                this.RaisePropertyChanged(() => login);
            }

        }
        /// <summary>
        /// 登录
        /// </summary>
        private RelayCommand loginCmd;
        /// <summary>
        /// 数字键盘
        /// </summary>
        private RelayCommand<string> digitalKeyboardCmd;





        #region 构造函数
        public LoginViewModel()
        {
            // Assigned to the field rather than the property, so no PropertyChanged is raised
            // here; every later step in the constructor sets members of this one instance.
            _login = new Model.Models.LoginModel();
            //版本号
            login.Version = INI.Read("VERSION_NO_CLIENT");
            //遮罩层透明度
            login.borderOpacity = 0;
            //获取上次登录的用户名密码
            login.user = INI.Read("user");
            login.password = INI.Read("password");
            // The save option starts ticked only when both a user name and a password were stored
            // by an earlier login with save on.
            if (login.user != "" && login.password != "")
            {
                login.save = true;
            }
            //登录焦点定位
            login.isFocus = true;
            //登录状态
            login.loginState = true;
            //检查有效时间
            if (CashRegisterVariable.tf_Meter_Record.U_ID != null)
            {
                // Validity checks run only when a meter record with a U_ID is loaded. Mode "0"
                // reads an encrypted code from the INI, mode "1" takes the date from the meter
                // record after UpdateMeter, and any other value disables login.
                string useTime = INI.Read("vaildTimeModel");
                //电脑码模式
                if (useTime == "0")
                {
                    //获取当前电脑码有效时间密文
                    string validTime = INI.Read("VAILD_TIME");
                    if (string.IsNullOrEmpty(validTime))
                    {
                        ServiceLocator.Current.GetInstance<validTimeViewModel>().validTime.msg = "未设置有效期";
                        ServiceLocator.Current.GetInstance<MainViewModel>().main.pageContext = "..\\Pages\\validTime.xaml";
                    }
                    else
                    {
                        //解密
                        validTime = MD5s.Decrypt(validTime);
                        //客户编码&终端编码&时间
                        string[] ss = validTime.Split('&');
                        // The decrypted text must split on '&' into exactly three fields, in the
                        // order given above; any other count sends the window to the validity
                        // page.
                        if (ss.Length == 3)
                        {
                            if (ss[0] == CashRegisterVariable.tf_Meter_Record.CLIENT_CODE && ss[1] == CashRegisterVariable.tf_Meter_Record.STORE_CODE)
                            {
                                DateTime limit;
                                if (DateTime.TryParse(ss[2], out limit))//有效期时间格式容错判断
                                {//判断有效期是否在15天内
                                    // DateDiff gives limit minus now, and Days truncates toward
                                    // zero. Example: a limit 10 days 6 hours ahead gives Days =
                                    // 10, which is below 15, so the user is warned; a limit 20
                                    // days ahead produces no message. A past limit gives a
                                    // negative Days, so the Compare below separates expired from
                                    // nearly expired.
                                    if (DateDiff(limit, DateTime.Now).Days < 15)
                                    {//判断是否超过有效期
                                        // A limit at or before now counts as expired; switching
                                        // pageContext to validTime.xaml here also stops the Vice
                                        // window from opening at the end of the constructor.
                                        if (DateTime.Compare(limit, DateTime.Now) <= 0)
                                        {
                                            ServiceLocator.Current.GetInstance<validTimeViewModel>().validTime.msg = "截止日期：" + limit.ToString() + " 23:59:59\r\n该设备已超过有效期，已停止使用";
                                            ServiceLocator.Current.GetInstance<MainViewModel>().main.pageContext = "..\\Pages\\validTime.xaml";
                                        }
                                        else
                                        {
                                            // Inside the 15-day window the user is only warned,
                                            // and loginState stays true.
                                            login.tips = "为保障系统正常使用，请及时激活\n截止日期：" + limit.ToString("yyyy-MM-dd") + " 00:00:00";
                                        }
                                    }
                                }
                                else
                                {
                                    ServiceLocator.Current.GetInstance<validTimeViewModel>().validTime.msg = "有效期格式错误";
                                    ServiceLocator.Current.GetInstance<MainViewModel>().main.pageContext = "..\\Pages\\validTime.xaml";
                                }
                            }
                            else
                            {
                                ServiceLocator.Current.GetInstance<validTimeViewModel>().validTime.msg = "该激活码不属于该机器";
                                ServiceLocator.Current.GetInstance<MainViewModel>().main.pageContext = "..\\Pages\\validTime.xaml";
                            }
                        }
                        else
                        {
                            ServiceLocator.Current.GetInstance<validTimeViewModel>().validTime.msg = "非法有效期";
                            ServiceLocator.Current.GetInstance<MainViewModel>().main.pageContext = "..\\Pages\\validTime.xaml";
                        }
                    }
                }
                //本地配置模式
                else if (useTime == "1")
                {
                    // If UpdateMeter's request or parse fails, it returns silently and the
                    // previously loaded tf_Meter_Record supplies VAILD_TIME.
                    UpdateMeter();
                    DateTime limit = Convert.ToDateTime(CashRegisterVariable.tf_Meter_Record.VAILD_TIME);
                    if (DateDiff(limit, DateTime.Now).Days < 15)
                    {//判断是否超过有效期
                        if (DateTime.Compare(limit, DateTime.Now) <= 0)
                        {
                            login.tips = "截止日期：" + limit.ToString("yyyy-MM-dd") + " 00:00:00\r\n该设备已超过有效期，已停止使用";
                            // In this mode an expired date keeps the login page shown but disables
                            // LoginCmd through loginState, instead of switching to the validity
                            // page.
                            login.loginState = false;
                        }
                        else
                        {
                            login.tips = "为保障系统正常使用，请及时激活\n截止日期：" + limit.ToString("yyyy-MM-dd") + " 00:00:00";
                        }
                    }
                }
                else
                {
                    login.loginState = false;
                    login.tips = "未设置有效期模式";
                }
            }
            //判断是否被锁定
            DateTime systemDateTime;
            // The lock check runs in every mode. The login is disabled if the INI value
            // DateTimeNow cannot be decrypted and parsed, or if it lies later than the current
            // clock. Example: a stored time of tomorrow 09:00 while the clock reads today makes
            // Compare return more than 0, so the system is locked.
            bool isSucceed = DateTime.TryParse(MD5s.Decrypt(INI.Read("DateTimeNow")), out systemDateTime);
            if (!isSucceed)
            {
                login.loginState = false;
                login.tips = "系统已锁定请联系管理员解锁";
            }
            else if (DateTime.Compare(systemDateTime, DateTime.Now) > 0)
            {
                login.loginState = false;
                login.tips = "系统已锁定请联系管理员解锁";
            }
            // The Vice window opens only when no validity failure above chose the validity page.
            if (!ServiceLocator.Current.GetInstance<MainViewModel>().main.pageContext.Contains("validTime.xaml"))
            {
                Vice v = new Vice();
                v.Show();
            }
        }
        #endregion




        #region 绑定方法
        public RelayCommand LoginCmd
        {
            set
            {
                loginCmd = value;
            }
            get
            {
                // The getter builds a new RelayCommand on every read unless one was assigned
                // through the setter, because it never stores what it builds. CanExcuteLogin
                // serves as the can-execute test.
                return loginCmd ?? new RelayCommand(() =>
                {
                    ExcuteLogin();
                }, () =>
                {
                    return CanExcuteLogin();
                });
            }
        }
        public RelayCommand<string> DigitalKeyboardCmd
        {
            set
            {
                digitalKeyboardCmd = value;
            }
            get
            {
                // Same pattern as LoginCmd; the command parameter is the key text handed to
                // ExcuteDigitalKeyboard.
                return digitalKeyboardCmd ?? new RelayCommand<string>((p) =>
                {
                    ExcuteDigitalKeyboard(p);
                });
            }
        }


        #endregion
        #region 方法
        /// <summary>
        /// 方法 登录
        /// </summary>
        public void ExcuteLogin()
        {
            string sql;
            //验证管理员账号密码
            string pw = MD5s.getMd5(login.password);
            // The user name is escaped before it is placed in the query, and a null user becomes
            // an empty string.
            sql = string.Format("select * from tf_userinfo where UNO='{0}';", MySqlHelper.EscapeString(login.user ?? ""));
            tf_userinfo userinfo = SqlDbHelper.GetData<tf_userinfo>(sql);
            if (userinfo == null)
            {
                sql = "select count(*) from tf_userinfo";
                int result = -1;
                // The count query is tried at most twice; a negative result after both tries falls
                // through to the database error message.
                for (int i = 0; i < 2; i++)
                {
                    result = SqlDbHelper.ExecuteScalar(sql);
                    if (result >= 0)
                    {
                        break;
                    }
                }
                //用户列表为空，可能是清除了数据，这里需要重新查询一次总店用户
                if (result == 0)
                {
                    // This branch runs only when the local user table holds zero rows. The
                    // credentials are serialized to JSON and placed in the query string of a POST
                    // to the base address stored under the INI key read below.
                    LoginReq loginModel = new LoginReq();
                    loginModel.phone = login.user;
                    loginModel.password = login.password;
                    string kocc = INI.Read("k-occ");
                    string url = kocc + "/k-occ/user/plos/login?data=" + Json.ObjectToJson(loginModel);
                    HttpHelper helper = new HttpHelper();
                    string jsondata = helper.PostUrl(url);
                    if (jsondata == null)
                    {
                        MsgLoding("登录失败，请检查网络设置");
                        return;
                    }
                    loginResp respObj = Json.JsonToObject<loginResp>(jsondata);
                    if (respObj == null)
                    {
                        MsgLoding("json格式有误");
                        return;
                    }
                    // Code "0000" means success. This branch stores respObj.data in logindata and
                    // opens the Set page, but it never sets tf_Userinfo.
                    if (respObj.code == "0000")
                    {
                        //本地保存账号
                        if (login.save)
                        {
                            INI.Write("user", login.user);
                            INI.Write("password", login.password);
                        }
                        else
                        {
                            INI.Write("user", "");
                            INI.Write("password", "");
                        }
                        CashRegisterVariable.logindata = respObj.data;
                        ServiceLocator.Current.GetInstance<MainViewModel>().main.pageContext = "..\\Pages\\Set.xaml";
                        // The password is re-read from the INI, so it stays filled when save is on
                        // and becomes empty when save is off.
                        login.password = INI.Read("password");
                    }
                    else
                    {
                        MsgLoding(respObj.msg);
                    }
                }
                //用户确实不存在
                else if (result > 0)
                {
                    MsgLoding("用户不存在");
                }
                //未知错误
                else
                {
                    MsgLoding("数据库异常");
                }
            }
            else
            {
                //如果密码字段为空，则查询会员信息表
                if (userinfo.UPASSWORD == "" || userinfo.UPASSWORD == null)
                {
                    sql = string.Format("select * from tf_memberinfo where MI_NO='{0}';", MySqlHelper.EscapeString(login.user ?? ""));
                    tf_memberinfo memberinfo = SqlDbHelper.GetData<tf_memberinfo>(sql);
                    // The member's password stands in for the empty one, so the checks below
                    // report a wrong or missing member password and a match logs in.
                    userinfo.UPASSWORD = memberinfo?.MI_PASSWORD;
                }
                // Both rejections return before tf_Userinfo is set and before any INI write, so a
                // failed attempt leaves the remembered credentials unchanged. UTYPE "0" is refused
                // even when the password matches.
                if (userinfo.UPASSWORD != pw)
                {
                    MsgLoding("密码错误");
                    return;
                }
                else if (userinfo.UTYPE == "0")
                {
                    MsgLoding("权限不够，无法登陆");
                    return;
                }
                CashRegisterVariable.tf_Userinfo = userinfo;

                //本地保存账号
                if (login.save)
                {
                    INI.Write("user", login.user);
                    INI.Write("password", login.password);
                }
                else
                {
                    INI.Write("user", "");
                    INI.Write("password", "");
                }
                // Type "1" reaches the cash register only if the current time falls inside some
                // tf_mealtimes row. Example: at 14:30:00, with rows 11:00–14:00 and 17:00–21:00,
                // the list is empty, so the BusinessHours dialog opens and the page stays as it
                // is. Every other type goes to main.xaml.
                if (CashRegisterVariable.tf_Userinfo.UTYPE == "1")   //判断是否是管理员
                {
                    //判断营业时间段
                    sql = "select * from tf_mealtimes where '" + DateTime.Now.ToString("HH:mm:ss") + "' between STARTTIME and ENDTIME;";
                    List<tf_mealtimes> mealtimes = SqlDbHelper.GetList<tf_mealtimes>(sql);
                    if (mealtimes.Count == 0)   //当前时间段没有，打开营业时间段页面
                    {
                        BusinessHours hours = new BusinessHours();
                        hours.ShowDialog();
                        return;
                    }
                    ServiceLocator.Current.GetInstance<MainViewModel>().main.pageContext = "..\\Pages\\CashRegister.xaml";
                }
                else
                {
                    ServiceLocator.Current.GetInstance<MainViewModel>().main.pageContext = "..\\Pages\\main.xaml";
                }
            }


        }
        // Counts the failure messages shown; only the newest one's task hides the border.
        private int msgShown;
        /// <summary>
        /// 方法 登录失败信息显示
        /// </summary>
        /// <param name="msg"></param>
        private void MsgLoding(string msg)
        {
            // The overlay shows the message at opacity 0.8, and a background task clears it after
            // one second.
            login.msg = msg;
            login.borderOpacity = 0.8;
            int shown = ++msgShown;
            Task.Run(() =>
            {
                Thread.Sleep(1000);
                // Compared against the counter so that an older task cannot hide a newer message.
                // Example: failures 0.5 s apart make the first task see shown = 1 while msgShown =
                // 2, so it does nothing; the second task clears the overlay at 1.5 s.
                if (shown == msgShown)
                    login.borderOpacity = 0;
            });
        }
        /// <summary>
        /// 方法 登录绑定判断
        /// </summary>
        /// <returns></returns>
        private bool CanExcuteLogin()
        {
            // Login stays disabled while the constructor's validity or lock checks have set
            // loginState to false, and also while either field is blank after trimming.
            if (!login.loginState)
            {
                return false;
            }
            if (login.user.Trim() == "" || login.password.Trim() == "")
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 方法 数字键盘
        /// </summary>
        /// <param name="key"></param>
        public void ExcuteDigitalKeyboard(string key)
        {
            // "C" clears a field: Tab moves focus to the next control, Ctrl+A selects its text,
            // and a Backspace sent through Win32API deletes it. Any other key must be a decimal
            // key-code string, because Convert.ToInt32 parses it before Win32API.SendKey sends it.
            if (key == "C")
            {
                SendKeys.SendWait("{TAB}");
                SendKeys.SendWait("^a");
                Win32API win32 = new Win32API();
                win32.SendKey((int)Keys.Back);
            }
            else
            {
                Win32API win32 = new Win32API();
                win32.SendKey(Convert.ToInt32(key));
            }

        }
        #endregion

        /// <summary>
        /// Returns DateTime1 minus DateTime2 built from their ticks, so the result is positive when
        /// the first date is later.
        /// </summary>
        TimeSpan DateDiff(DateTime DateTime1, DateTime DateTime2)
        {
            TimeSpan ts1 = new TimeSpan(DateTime1.Ticks);
            TimeSpan ts2 = new TimeSpan(DateTime2.Ticks);
            TimeSpan ts = ts1.Subtract(ts2);
            return ts;
        }
        /// <summary>
        /// 计算机是否在注册中心内
        /// </summary>
        public void UpdateMeter()
        {
            // The bind URL is built from the configured CRM_URL plus the current MACHINE_NO and
            // this computer's MAC address; the request carries a token header.
            GetSystemInfo systeminfo = new GetSystemInfo();
            string url = CashRegisterVariable.tf_Meter_Config_Record.CRM_URL + $"/k-crm/machine/bind?machineCode={CashRegisterVariable.tf_Meter_Record.MACHINE_NO}&mac={systeminfo.GetMacAddress()}";
            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add("token", "123");
            HttpHelper helper = new HttpHelper();
            string jsondata = helper.PostUrl(url, headers);
            if (string.IsNullOrEmpty(jsondata))
            {
                return;
            }
            bindResp respObj = Json.JsonToObject<bindResp>(jsondata);
            if (respObj == null)
            {
                return;
            }
            // Only the response code "00000" updates local data; any other code leaves
            // tf_Meter_Record as it was.
            if (respObj.code == "00000")
            {
                #region 机构模型集合转tf_meter_record
                List<tf_meter_record> lm = new List<tf_meter_record>();
                typeConversion tc = new typeConversion();
                foreach (var item in respObj.machineInformation)
                {
                    tf_meter_record m = new tf_meter_record();
                    m.SEQNO = item.SEQNO;
                    m.MACHINE_NO = item.MACHINE_NO;
                    // The server sends timestamps, which typeConversion turns into DateTime values
                    // before they are stored.
                    m.CREATETIME = tc.timestampToDateTime(item.CREATETIME);
                    m.UPDATETIME = tc.timestampToDateTime(item.UPDATETIME);
                    m.REGISTER_IP = item.REGISTER_IP;
                    m.REMARKS = item.REMARKS;
                    m.USE_STATUS = item.USE_STATUS;
                    m.U_ID = item.U_ID;
                    m.STORE_CODE = item.STORE_CODE;
                    m.CLIENT_CODE = item.CLIENT_CODE;
                    m.VAILD_TIME = tc.timestampToDateTime(item.VAILD_TIME);
                    m.MACHINE_NAME = item.MACHINE_NAME;
                    m.SYN_STATUS = item.SYN_STATUS;
                    m.ONLINE = item.ONLINE;
                    lm.Add(m);
                }
                #endregion
                string sql = "select * from tf_meter_record";
                // The existing rows are loaded once, and each incoming record is matched on SEQNO:
                // a missing one gets an insert, a present one gets an update keyed on SEQNO. All
                // statements are joined into one string and run by a single ExecuteNonQuery.
                List<tf_meter_record> list = SqlDbHelper.GetList<tf_meter_record>(sql);
                sql = "";
                foreach (var item in lm)
                {

                    tf_meter_record m = list.Find((x) =>
                    {
                        return x.SEQNO == item.SEQNO;
                    });
                    //添加数据
                    if (m == null)
                    {
                        sql += SqlBuilderHelper.InsertSql(item, "tf_meter_record");
                    }
                    //更新数据
                    else
                    {
                        sql += SqlBuilderHelper.UpdateSql(item, "tf_meter_record", "SEQNO");
                    }
                }
                SqlDbHelper.ExecuteNonQuery(sql);
                sql = "select * from tf_meter_record";
                // The global meter record is reloaded from the table after the upsert; the query
                // has no filter, so the row comes from whatever GetData returns for the full
                // table.
                CashRegisterVariable.tf_Meter_Record = SqlDbHelper.GetData<tf_meter_record>(sql);
            }
        }
    }
}
