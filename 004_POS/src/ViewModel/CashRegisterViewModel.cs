/*
 * Runs the checkout screen of a tray-based cash register. Lines reach cashRegister.list from RFID
 * tray reads, quick-pick buttons, typed item numbers, priced-good entries and a persistent
 * fixed-price item. The bound commands and the D8 card reader turn unpaid lines into consume
 * records paid by cash, member card (online over HTTP or offline against local MySQL tables),
 * scanned payment codes or staff QR codes. Each successful path stores a card record, an order
 * record and one detail record per unpaid line, calls PaySuccess to print and mark lines paid, and
 * reports the amount through TCPHelper. The tips string acts as the shared state: guards test it
 * for "中" (in progress), "成功" or "未付款", and ExcuteTipsChanged speaks it. A one-second timer starts
 * the RFID and D8 polling timers, tracks pending uploads and clears the screen after about a
 * minute without activity.
 */
namespace POS.ViewModel
{
    using AForge.Controls;
    using AForge.Video;
    using AForge.Video.DirectShow;
    using CommonServiceLocator;
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.CommandWpf;
    using GodSharp.SerialPort;
    using log4net;
    using log4net.Repository.Hierarchy;
    using MySql.Data.MySqlClient;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using POS.Common;
    using POS.Model;
    using POS.Model.Models;
    using POS.Model.MySQL;
    using POS.Model.Request;
    using POS.Model.Response;
    using POS.View;
    using POS.View.Windows;
    using POS.ViewModel.BLL;
    using POS.ViewModel.DAL;
    using POS.ViewModel.InterfaceRequest;
    using POS.ViewModel.Mapping;
    using HttpHelper = SynchroData.InterfaceRequest.HttpHelper;
    using SqlBuilderHelper = SynchroData.DAL.SqlBuilderHelper;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.IO.Ports;
    using System.Linq;
    using System.Management;
    using System.Net.Sockets;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Speech.Synthesis;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Timers;
    using System.Windows;

    /// <summary>
    /// View model behind the cash register window. All state the view binds to sits in one
    /// CashRegisterModel, while cross-screen state (fixed price, parked orders, chip IDs, counters)
    /// lives in the static CashRegisterVariable, which the RFID helper also reads and writes.
    /// </summary>
    public class CashRegisterViewModel : ViewModelBase
    {
        /// <summary>
        /// Backing field for cashRegister; every method in this class reads and writes the model
        /// through the property rather than through this field.
        /// </summary>
        private CashRegisterModel _cashRegister;
        /// <summary>
        /// Static, so every instance of this view model shares one player. OpenCamera attaches the
        /// capture device to it, and Photograph only saves a frame while it is running.
        /// </summary>
        private static VideoSourcePlayer videoSourcePlayer = new VideoSourcePlayer();
        /// <summary>
        /// Static lock taken by QueryD8. System.Timers.Timer raises Elapsed on thread-pool threads,
        /// so without it a slow poll could overlap the next tick and two threads could close,
        /// reopen and write the serial port at once.
        /// </summary>
        private static readonly object _d8Lock = new object();

        /// <summary>
        /// Backing field for TextNumberChangedCmd. Like the other command fields below, it stays
        /// null unless a caller assigns the public property.
        /// </summary>
        private RelayCommand<commodities> textNumberChangedCmd;

        /// <summary>
        /// 删除命令
        /// </summary>
        private RelayCommand<commodities> deleteCommodityCmd;

        /// <summary>
        /// tips改变命令
        /// </summary>
        private RelayCommand tipsChangedCmd;

        /// <summary>
        /// 数字键盘
        /// </summary>
        private RelayCommand<string> digitalKeyboardCmd;

        /// <summary>
        /// 定价商品
        /// </summary>
        private RelayCommand pricedGoodCmd;

        /// <summary>
        /// 常用商品
        /// </summary>
        private RelayCommand<int> commodityCmd;

        /// <summary>
        /// 常用商品的翻页
        /// </summary>
        private RelayCommand<string> pageTurningCmd;

        /// <summary>
        /// 固价
        /// </summary>
        private RelayCommand fixedPriceCmd;

        /// <summary>
        /// 结算
        /// </summary>
        private RelayCommand<double> settlementCmd;

        /// <summary>
        /// 单据操作
        /// </summary>
        private RelayCommand<string> orderCmd;

        /// <summary>
        /// 刷新
        /// </summary>
        private RelayCommand refreshCmd;

        /// <summary>
        /// 录入菜品菜号
        /// </summary>
        private RelayCommand enterCmd;

        /// <summary>
        /// 打印
        /// </summary>
        private RelayCommand printCmd;

        /// <summary>
        /// Created once in Start and polls the tray reader every 500 ms through InventoryProc.
        /// </summary>
        private System.Timers.Timer t_RFID;

        /// <summary>
        /// Created once in Start and drives QueryD8, which polls the D8 card reader over the serial
        /// port.
        /// </summary>
        private System.Timers.Timer t_D8;

        /// <summary>
        /// One-second heartbeat created in the constructor; its OneSecond handler calls Start, so
        /// the other two timers only appear after RFID.LoadState turns true.
        /// </summary>
        private System.Timers.Timer t_Second;

        /// <summary>
        /// D8读卡器
        /// </summary>
        public  GodSerialPort serial;

        /// <summary>
        /// Replacing the whole model raises PropertyChanged for cashRegister, so bindings re-read
        /// every field from the new instance; changes to fields inside the model go through the
        /// model's own setters instead.
        /// </summary>
        public CashRegisterModel cashRegister
        {
            get { return _cashRegister; }
            set
            {
                _cashRegister = value;
                this.RaisePropertyChanged(() => cashRegister);
            }
        }

        /// <summary>
        /// Order matters here: the model must exist before RefreshSome writes into it, and tips
        /// must already hold a value before any command runs, because nearly every guard calls
        /// tips.Contains or compares tips.
        /// </summary>
        public CashRegisterViewModel()
        {
            // 空闲状态：命令读到的 money、tips 不为 null
            cashRegister = new CashRegisterModel();
            // Leaves money as an empty string rather than null, so the regex in ExcutePricedGood
            // and ExcuteFixedPrice and the Length checks in ExcuteEnter receive a real string.
            RefreshSome();
            cashRegister.tips = "请放托盘";
            // 播报的提示与 PlayTipsSound 的提示音相同；循环的（次数 0）播到提示改变为止
            SpeakTextList = new List<SpeakModel>
            {
                new SpeakModel("请支付"),
                new SpeakModel("未付款", 0),
                new SpeakModel("未授权餐具", 0),
                new SpeakModel("未知餐具", 0),
                new SpeakModel("支付成功"),
                new SpeakModel("支付失败"),
                new SpeakModel("该会员已注销"),
                new SpeakModel("该会员不存在"),
                new SpeakModel("该会员卡已挂失"),
                new SpeakModel("账户被冻结"),
                new SpeakModel("账户被注销"),
                new SpeakModel("该会员卡已注销"),
                new SpeakModel("余额不足"),
                new SpeakModel("会员卡不存在"),
                new SpeakModel("金额不足"),
                new SpeakModel("无此商品"),
                new SpeakModel("请将托盘放入指定区域", 0)
            };
            // 人脸支付设备：接收它的支付数据和心跳
            CashRegisterVariable.openFace = INI.Read("openFace");
            // One TCPHelper instance serves both listeners started below; the payment methods
            // later create their own instances to send results.
            TCPHelper tcp = new TCPHelper();
            // Both servers run on thread-pool tasks, so the constructor returns without waiting
            // for them. DataServer gets this instance, so incoming payment data can call back into
            // the view model's payment methods.
            Task.Run(() =>
            {
                tcp.DataServer(this);
            });
            Task.Run(() =>
            {
                tcp.HeartbeatServer();
            });
            // 每秒：启动托盘识别和 D8 读卡器，更新时间、上传状态，超时刷新
            t_Second = new System.Timers.Timer(1000);
            t_Second.Elapsed += new System.Timers.ElapsedEventHandler(OneSecond);
            t_Second.AutoReset = true;
            // Enabling starts the timer; the first tick comes after one second, and every tick
            // returns early until RFID.LoadState is true.
            t_Second.Enabled = true;
        }

        /// <summary>
        /// When the backing field is null, each read of this property returns a new RelayCommand
        /// that wraps ExcuteTextNumberChanged; assigning the property makes later reads return that
        /// fixed instance.
        /// </summary>
        public RelayCommand<commodities> TextNumberChangedCmd
        {
            get
            {
                if (textNumberChangedCmd == null)
                {
                    return new RelayCommand<commodities>((p) =>
                    {
                        ExcuteTextNumberChanged(p);
                    });
                }
                return textNumberChangedCmd;
            }
            set { textNumberChangedCmd = value; }
        }

        /// <summary>
        /// Same lazy pattern; the command passes the clicked line to ExcuteDeleteCommodity, which
        /// refuses while a tip containing "中" is shown.
        /// </summary>
        public RelayCommand<commodities> DeleteCommodityCmd
        {
            get
            {
                if (deleteCommodityCmd == null)
                {
                    return new RelayCommand<commodities>((p) =>
                    {
                        ExcuteDeleteCommodity(p);
                    });
                }
                return deleteCommodityCmd;
            }
            set { deleteCommodityCmd = value; }
        }

        /// <summary>
        /// Bound to the tips text so every change of tips runs ExcuteTipsChanged: speech, the
        /// fixed-price restart and the numberState flag all depend on it.
        /// </summary>
        public RelayCommand TipsChangedCmd
        {
            get
            {
                if (tipsChangedCmd == null)
                {
                    return new RelayCommand(() =>
                    {
                        ExcuteTipsChanged();
                    });
                }
                return tipsChangedCmd;
            }
            set { tipsChangedCmd = value; }
        }

        /// <summary>
        /// The parameter is the on-screen key's code as a string; ExcuteDigitalKeyboard converts it
        /// with Convert.ToInt32, so a key whose parameter is not numeric would throw there.
        /// </summary>
        public RelayCommand<string> DigitalKeyboardCmd
        {
            get
            {
                if (digitalKeyboardCmd == null)
                {
                    return new RelayCommand<string>((p) =>
                    {
                        ExcuteDigitalKeyboard(p);
                    });
                }
                return digitalKeyboardCmd;
            }
            set { digitalKeyboardCmd = value; }
        }

        /// <summary>
        /// Adds the amount typed in money as a one-off priced-good line.
        /// </summary>
        public RelayCommand PricedGoodCmd
        {
            get
            {
                if (pricedGoodCmd == null)
                {
                    return new RelayCommand(() =>
                    {
                        ExcutePricedGood();
                    });
                }
                return pricedGoodCmd;
            }
            set { pricedGoodCmd = value; }
        }

        /// <summary>
        /// The parameter is the button's index into cashRegister.btnlist, the current page of
        /// common commodities, not a commodity ID.
        /// </summary>
        public RelayCommand<int> CommodityCmd
        {
            get
            {
                if (commodityCmd == null)
                {
                    return new RelayCommand<int>((p) =>
                    {
                        ExcuteCommodity(p);
                    });
                }
                return commodityCmd;
            }
            set { commodityCmd = value; }
        }

        /// <summary>
        /// The parameter is "Next" for forward; any other string pages back.
        /// </summary>
        public RelayCommand<string> PageTurningCmd
        {
            get
            {
                if (pageTurningCmd == null)
                {
                    return new RelayCommand<string>((p) =>
                    {
                        ExcutePageTurning(p);
                    });
                }
                return pageTurningCmd;
            }
            set { pageTurningCmd = value; }
        }

        /// <summary>
        /// Turns fixed-price mode on with the typed amount, or off when the amount is zero.
        /// </summary>
        public RelayCommand FixedPriceCmd
        {
            get
            {
                if (fixedPriceCmd == null)
                {
                    return new RelayCommand(() => { ExcuteFixedPrice(); });
                }
                return fixedPriceCmd;
            }
            set { fixedPriceCmd = value; }
        }

        /// <summary>
        /// The parameter is the cash handed over: zero settles for the exact amount, any other
        /// value must cover receivable.
        /// </summary>
        public RelayCommand<double> SettlementCmd
        {
            get
            {
                if (settlementCmd == null)
                {
                    return new RelayCommand<double>((p) =>
                    {
                        ExcuteSettlement(p);
                    });
                }
                return settlementCmd;
            }
            set { settlementCmd = value; }
        }

        /// <summary>
        /// Dispatches "HangOrder", "MergeOrder" or "ClearOrder"; other strings do nothing.
        /// </summary>
        public RelayCommand<string> OrderCmd
        {
            get
            {
                if (orderCmd == null)
                {
                    return new RelayCommand<string>((p) =>
                    {
                        ExcuteOrder(p);
                    });
                }
                return orderCmd;
            }
            set { orderCmd = value; }
        }

        /// <summary>
        /// The only command here with a can-execute check: CanExcuteRefresh disables it while a tip
        /// containing "中" is shown, so an in-progress payment cannot be wiped.
        /// </summary>
        public RelayCommand RefreshCmd
        {
            get
            {
                if (refreshCmd == null)
                {
                    return new RelayCommand(() =>
                    {
                        ExcuteRefresh();
                    }, CanExcuteRefresh);
                }
                return refreshCmd;
            }
            set { refreshCmd = value; }
        }

        /// <summary>
        /// Submits what was typed or scanned into money, either as an item number or as a payment
        /// or member code.
        /// </summary>
        public RelayCommand EnterCmd
        {
            get
            {
                if (enterCmd == null)
                {
                    return new RelayCommand(() =>
                    {
                        ExcuteEnter();
                    });
                }
                return enterCmd;
            }
            set { enterCmd = value; }
        }

        /// <summary>
        /// Opens the bill reprint dialog.
        /// </summary>
        public RelayCommand PrintCmd
        {
            get
            {
                if (printCmd == null)
                {
                    return new RelayCommand(() =>
                    {
                        ExcutePrint();
                    });
                }
                return printCmd;
            }
            set { printCmd = value; }
        }

        #region 交互方法
        // 修改菜品数量
        public void ExcuteTextNumberChanged(commodities data)
        {
            // Both price columns follow the new quantity, e.g. number 3 at unitPrice 8.5 gives
            // subtotal 25.5, and the member column is recomputed the same way from
            // unitPriceMember.
            data.subtotal = data.number * data.unitPrice;
            data.subtotalMember = data.number * data.unitPriceMember;
            // Scans the whole list, not only the edited line, so any line whose quantity was typed
            // down to 0 is removed here.
            List<commodities> list = cashRegister.list.Where(r => r.number == 0).ToList();
            // 没有被0删掉
            if (list.Count == 0)
            {
                // No zero-quantity lines, so the helper only recalculates the list totals.
                RFID.listChange(cashRegister);
            }
            // 删掉数量为0的菜品
            else
            {
                // Removing through the RFID helper, not List.Remove, keeps its own bookkeeping and
                // the totals in step with the list.
                RFID.RemoveList(cashRegister, list);
            }
        }
        //删除菜品
        public void ExcuteDeleteCommodity(commodities data)
        {
            // "中" appears in every in-progress tip ("支付中", "查询中"), so lines cannot be deleted
            // while a payment or member lookup is running.
            if (cashRegister.tips.Contains("中")) return;
            // Removes the line, then recalculates totals, since Remove alone is not followed by
            // listChange anywhere else in this file.
            RFID.Remove(cashRegister, data);
            RFID.listChange(cashRegister);
        }
        //tips改变触发的方法
        public void ExcuteTipsChanged()
        {
            try
            {
                // In fixed-price mode a successful payment schedules fixedPricePlay on a worker
                // thread, which waits a few seconds and then puts the fixed-price item back up for
                // the next customer.
                if (cashRegister.tips == "支付成功" && CashRegisterVariable.fixedPriceState == true)
                {
                    Task.Run(() =>
                    {
                        fixedPricePlay();
                    });
                }
                // Speaks the new tip; tips not listed in SpeakTextList stop any running speech.
                SpeakTips(cashRegister.tips);

                // Set on every tip change; MergeOrder is the method in this file that sets it back
                // to false.
                RFID.MergeOrderState = true;
                // While a payment or lookup is in progress the quantity editing flag is turned
                // off, and any other tip turns it on again.
                if (cashRegister.tips.Contains("中"))
                {
                    CashRegisterVariable.numberState = false;
                }
                else
                {
                    CashRegisterVariable.numberState = true;
                }
            }
            catch (Exception e)
            {
                Log.WriteErrorLog(e.Message, e);
            }
        }
        /// <summary>
        /// Maps each known tip to a sound file: four tips loop ("未付款", "未授权餐具", "未知餐具" and the
        /// tray-position prompt) and the rest play once. Any tip not listed stops playback, which
        /// also ends a loop when the tip moves on.
        /// </summary>
        private void PlayTipsSound(string tips)
        {
            if (tips == "请支付")
            {
                NAudioRecorder.Play("PleasePay.wav");
            }
            else if (tips == "未付款")
            {
                // Loops until a later tip reaches the final else and calls Stop.
                NAudioRecorder.PlayLooping("Unpaid.wav");
            }
            else if (tips == "未授权餐具")
            {
                NAudioRecorder.PlayLooping("UnauthorizedTableware.wav");
            }
            else if (tips == "未知餐具")
            {
                NAudioRecorder.PlayLooping("UnknownCutlery.wav");
            }
            else if (tips == "支付成功")
            {
                NAudioRecorder.Play("SuccessfulPayment.wav");
            }
            else if (tips == "支付失败")
            {
                NAudioRecorder.Play("FailureToPay.wav");
            }
            else if (tips == "该会员已注销")
            {
                NAudioRecorder.Play("MemberCancellation.wav");
            }
            else if (tips == "该会员不存在")
            {
                NAudioRecorder.Play("MemberNothingness.wav");
            }
            else if (tips == "该会员卡已挂失")
            {
                NAudioRecorder.Play("MemberCardLost.wav");
            }
            else if (tips == "账户被冻结")
            {
                NAudioRecorder.Play("AccountsFrozen.wav");
            }
            else if (tips == "账户被注销")
            {
                NAudioRecorder.Play("AccountCancelled.wav");
            }
            else if (tips == "该会员卡已注销")
            {
                NAudioRecorder.Play("MemberCardCancellation.wav");
            }
            else if (tips == "余额不足")
            {
                NAudioRecorder.Play("InsufficientBalance.wav");
            }
            else if (tips == "会员卡不存在")
            {
                NAudioRecorder.Play("MemberCardNothingness.wav");
            }
            else if (tips == "金额不足")
            {
                NAudioRecorder.Play("InsufficientAmount.wav");
            }
            else if (tips == "无此商品")
            {
                NAudioRecorder.Play("NoSuchCommodity.wav");
            }
            else if (tips == "请将托盘放入指定区域")
            {
                NAudioRecorder.PlayLooping("LocationTray.wav");
            }
            else
            {
                // Unknown or neutral tips, such as "请放托盘", silence whatever is playing.
                NAudioRecorder.Stop();
            }
        }
        /// <summary>
        /// 适用于获取配置中的文本
        /// </summary>
        private List<SpeakModel> SpeakTextList { get; set; }
        /// <summary>
        /// 播放文本
        /// </summary>
        /// <param name="tips"></param>
        public void SpeakTips(string tips)
        {
            // Exact text match; the first entry with that text wins, so duplicate entries after it
            // are never used.
            var speakText = SpeakTextList.Find(x => x.Text == tips);
            if (speakText == null)
            {
                // A tip with no configured speech stops the current speech, ending any loop
                // started by an earlier tip.
                SpeakHelper.Stop();
                return;
            }
            // A count of 0 means the text repeats until a later tip stops it, matching the looping
            // sound tips.
            if (speakText.PlayCount == 0)
            {
                SpeakHelper.PlayLoop(speakText.Text);
                return;
            }
            // A count of 1 speaks once without blocking the caller.
            if (speakText.PlayCount == 1)
            {
                SpeakHelper.PlayAsync(speakText.Text);
                return;
            }
            // Any other count repeats that many times and hands over the entry's callback.
            SpeakHelper.PlayLoop(speakText.Text, speakText.PlayCount, speakText.CallBack);
        }
        //固价播放
        public void fixedPricePlay()
        {
            try
            {
                // Reads openFace from the INI file again here rather than using
                // CashRegisterVariable.openFace. With face payment on the pause is 4 s, otherwise
                // 2 s, which leaves the success tip on screen before the item returns.
                if (INI.Read("openFace") == "1")
                {
                    Thread.Sleep(4000);
                }
                else
                {
                    Thread.Sleep(2000);
                }

                // Checked again after the sleep because ExcuteFixedPrice with 0 can switch the
                // mode off during the wait; then the item is not re-added.
                if (CashRegisterVariable.fixedPriceState)
                {
                    // Removes the lines just paid, so only the unpaid fixed-price item, which
                    // PaySuccess left unpaid, stays.
                    RFID.DeletePaid(cashRegister);
                    cashRegister.tips = "请支付";
                    cashRegister.count = CashRegisterVariable.fixedPrice.number;
                    // Count and total are taken straight from the fixed-price item, e.g. number 1
                    // and subtotal 15 show count 1 and total 15.
                    cashRegister.total = CashRegisterVariable.fixedPrice.subtotal;
                    cashRegister.tabIndex = 2;
                    // Face payment is started only when the fixed-price item is the only line
                    // left.
                    if (cashRegister.list.Count == 1)
                    {
                        RFID.OpenFace(cashRegister);
                    }
                }
            }
            catch (Exception e)
            {
                Log.WriteErrorLog(e.Message, e);
            }
        }

        /// <summary>
        /// 播放菜品交互
        /// </summary>
        public void Play()
        {
            try
            {
                // Blocks the calling thread for 1.3 s so the previous tip stays visible before it
                // is replaced.
                Thread.Sleep(1300);
                // Goes back to the idle prompt when every line is paid, or asks for payment while
                // any unpaid line is left.
                cashRegister.tips = cashRegister.list.FirstOrDefault(x => x.state == false) == null ? "请放托盘" : "请支付";
            }
            catch (Exception e)
            {
                Log.WriteErrorLog(e.Message, e);
            }
        }

        /// <summary>
        /// Turns on-screen keypad presses into keystrokes with Win32API.SendKey, which edit money
        /// through the focused input. Codes 8, 96 and 110 are used here as backspace, zero and
        /// decimal point. The rules keep at most one decimal point and one digit after it, and make
        /// a leading zero or point start as "0.".
        /// </summary>
        public void ExcuteDigitalKeyboard(string key)
        {
            // Only a payment in progress blocks the keypad; a member lookup ("会员查询中...") does not.
            if (cashRegister.tips.Contains("支付中")) return;
            Win32API win32API = new Win32API();
            // Branch for an amount that already has a decimal point; the null check comes first so
            // Contains is not called on null.
            if (cashRegister.money != null && cashRegister.money.Contains("."))
            {
                if (key == "8")
                {
                    // Backspace on "0." clears the field at once, since "0." was produced in one
                    // step by the empty-field branches below.
                    if (cashRegister.money == "0.")
                    {
                        cashRegister.money = "";
                        return;
                    }
                    win32API.SendKey(8);
                }
                else if (key == "00")
                {
                    //判断“.”后面有几位
                    if (cashRegister.money.Length - cashRegister.money.IndexOf('.') > 1)
                    {
                        // Reached when a digit already follows the point, e.g. "3.5" has length 3
                        // and the point at index 1, and 3 - 1 = 2 > 1, so no second decimal digit
                        // is added.
                        return;
                    }
                    // With "3." the difference is 1, so a single zero is sent and "00" acts as "0"
                    // after the point.
                    win32API.SendKey(96);
                }
                else if (key == "110")
                {
                    // A second decimal point is ignored.
                    return;
                }
                //判断“.”后面有几位
                else if (cashRegister.money.Length - cashRegister.money.IndexOf('.') > 1)
                {
                    // Same one-decimal-digit limit for ordinary digit keys, e.g. "12.5" rejects
                    // further digits.
                    return;
                }
                else
                {
                    // Any other key is passed through as its numeric code.
                    win32API.SendKey(Convert.ToInt32(key));
                }
            }
            else
            {
                // Branch for an amount without a decimal point yet, including null or empty.
                if (key == "00")
                {
                    if (cashRegister.money == null || cashRegister.money == "")
                    {
                        // On an empty field "00" becomes "0." instead of a leading "00".
                        win32API.SendKey(96);
                        win32API.SendKey(110);
                    }
                    else
                    {
                        // After existing digits, "00" sends two zeros, e.g. "5" becomes "500".
                        win32API.SendKey(96);
                        win32API.SendKey(96);
                    }
                }
                else if (key == "96")
                {
                    if (cashRegister.money == null || cashRegister.money == "")
                    {
                        // A lone zero on an empty field also becomes "0.", so an integer amount
                        // cannot start with 0.
                        win32API.SendKey(96);
                        win32API.SendKey(110);
                    }
                    else
                    {
                        win32API.SendKey(96);
                    }
                }
                else if (key == "110")
                {
                    if (cashRegister.money == null || cashRegister.money == "")
                    {
                        // A point on an empty field gets a zero before it, giving "0.".
                        win32API.SendKey(96);
                        win32API.SendKey(110);
                    }
                    else
                    {
                        win32API.SendKey(110);
                    }
                }
                else
                {
                    // Digit keys with no special rule are sent unchanged.
                    win32API.SendKey(Convert.ToInt32(key));
                }
            }
        }

        /// <summary>
        /// 定价商品
        /// </summary>
        public void ExcutePricedGood()
        {
            // 先判断是不是数字
            if (!Regex.IsMatch(cashRegister.money, @"^[+-]?\d*[.]?\d*$"))
            {
                // The pattern allows an optional sign, digits and at most one point, e.g. "12.5"
                // and "-3" pass and "1.2.3" fails; an empty string also passes and is caught by
                // the checks below.
                return;
            }
            // No new line while a payment or lookup is running or while the unpaid-tray prompt is
            // shown.
            if (cashRegister.tips.Contains("中") || cashRegister.tips == "未付款")
            {
                return;
            }
            // A blank or zero amount adds nothing.
            if (cashRegister.money == null || cashRegister.money.Trim() == "" || Convert.ToDouble(cashRegister.money) == 0)
            {
                return;
            }

            double money = Convert.ToDouble(cashRegister.money);
            // The tip changes before the line is added, so ExcuteTipsChanged runs with "请支付"
            // already set.
            cashRegister.tips = "请支付";
            //删除已经支付的商品 
            RFID.DeletePaid(cashRegister);
            // Each press adds a separate type "3" line; unlike common commodities these lines are
            // never merged, so two presses of 10 give two lines of 10.
            commodities commodities = new commodities();
            commodities.type = "3";
            commodities.tradeName = "定价商品";
            commodities.number = 1;
            commodities.unitPrice = money;
            commodities.subtotal = commodities.unitPrice;
            commodities.unitPriceMember = money;
            commodities.subtotalMember = commodities.unitPriceMember;
            commodities.state = false;
            commodities.close = true;
            // PRICING from store config is the commodity number written into the detail record for
            // every priced line.
            commodities.CDR_NO = CashRegisterVariable.store_Config.PRICING;   // 约定写死
            // Adding through the RFID helper keeps totals and its own bookkeeping in step; a plain
            // list Add would skip that.
            RFID.Add(cashRegister, commodities);
        }

        /// <summary>
        /// 常用商品
        /// </summary>
        /// <param name="i"></param>
        public void ExcuteCommodity(int i)
        {
            // The same "中" guard as the other line-editing commands.
            if (cashRegister.tips.Contains("中")) return;
            // Clears the keypad field so a half-typed amount does not carry into the next action.
            cashRegister.money = "";
            cashRegister.tabIndex = 2;
            cashRegister.tips = "请支付";
            // Removing paid lines first starts a new sale when the previous one was already paid.
            RFID.DeletePaid(cashRegister);
            // 判断已有的list中是否有
            commodity_record commodity_Record = cashRegister.btnlist[i];
            // Looks for an unpaid quick-pick line of the same commodity. PaySuccess turns paid
            // type "2" lines into type "4", so lines from an earlier paid sale never match.
            List<commodities> list = cashRegister.list.Where(r => r.type == "2" && r.CDR_NO == commodity_Record.CI_ID.ToString()).ToList();
            if (list.Count > 0)
            {
                // A repeat press raises the quantity, e.g. 1 to 2, and ExcuteTextNumberChanged
                // recomputes subtotal and totals.
                list[0].number++;
                ExcuteTextNumberChanged(list[0]);
            }
            else
            {
                // First press: a new type "2" line whose CDR_NO holds the commodity ID as a
                // string, which the merge check above compares against.
                commodities commodities = new commodities();
                commodities.CDR_NO = commodity_Record.CI_ID.ToString();
                commodities.state = false;
                commodities.close = true;
                commodities.type = "2";
                commodities.tradeName = commodity_Record.CI_NAME;
                commodities.number = 1;
                // Prices are stored as strings in commodity_record and converted here; a value
                // that is not numeric would throw.
                commodities.unitPrice = Convert.ToDouble(commodity_Record.CI_PRICE);
                commodities.subtotal = commodities.unitPrice;
                commodities.unitPriceMember = Convert.ToDouble(commodity_Record.CI_MEMBERPRICE);
                commodities.subtotalMember = commodities.unitPriceMember;

                // Adds through the RFID helper so totals update.
                RFID.Add(cashRegister, commodities);
            }
        }

        /// <summary>
        /// 常用商品的翻页
        /// </summary>
        /// <param name="key"></param>
        public void ExcutePageTurning(string key)
        {
            // Nothing to page through when the commodity cache is empty.
            if (CashRegisterVariable.commoditys == null || CashRegisterVariable.commoditys.Count == 0)
            {
                return;
            }
            if (key == "Next")
            {
                // Pages are counted by ceiling division, e.g. 25 commodities with pagesize 10 give
                // 25/10 = 2 plus 1 for the remainder of 5, so 3 pages.
                int pageTotal = CashRegisterVariable.commoditys.Count / CashRegisterVariable.pagesize;
                if (CashRegisterVariable.commoditys.Count % CashRegisterVariable.pagesize > 0)
                {
                    pageTotal++;
                }
                // Changes the page count into the last zero-based index, 2 in that example, to
                // compare with pagecount.
                pageTotal -= 1;
                // Already on the last page, so "Next" does nothing.
                if (CashRegisterVariable.pagecount == pageTotal)
                {
                    return;
                }
                CashRegisterVariable.pagecount++;
                // Takes the page at the new index, e.g. index 2 skips 20 and takes the last 5 of
                // 25.
                cashRegister.btnlist = CashRegisterVariable.commoditys.Skip(CashRegisterVariable.pagecount * CashRegisterVariable.pagesize).Take(CashRegisterVariable.pagesize).ToList();
            }
            else
            {
                // Already on page 0, so going back does nothing.
                if (CashRegisterVariable.pagecount == 0)
                {
                    return;
                }
                CashRegisterVariable.pagecount--;
                // Rebuilding btnlist replaces the buttons, so ExcuteCommodity indices always refer
                // to the page on screen.
                cashRegister.btnlist = CashRegisterVariable.commoditys.Skip(CashRegisterVariable.pagecount * CashRegisterVariable.pagesize).Take(CashRegisterVariable.pagesize).ToList();
            }
        }

        /// <summary>
        /// 固价
        /// </summary>
        public void ExcuteFixedPrice()
        {
            // Fixed-price mode cannot change during a payment or lookup or while the unpaid prompt
            // is shown.
            if (cashRegister.tips.Contains("中") || cashRegister.tips == "未付款")
            {
                return;
            }
            // Checked before the regex, because Regex.IsMatch does not accept a null input.
            if (cashRegister.money == null || cashRegister.money.Trim() == "")
            {
                return;
            }
            // 先判断是不是数字
            if (!Regex.IsMatch(cashRegister.money, @"^[+-]?\d*[.]?\d*$"))
            {
                // Non-numeric text leaves the mode unchanged.
                return;
            }
            // Entering 0 is the way to leave fixed-price mode.
            if (Convert.ToDouble(cashRegister.money) == 0)
            {
                // The shared fixed-price object is taken off the list by the RFID helper so totals
                // update.
                RFID.Remove(cashRegister, CashRegisterVariable.fixedPrice);
                CashRegisterVariable.fixedPriceState = false;
                cashRegister.fixedPriceTips = "";
                cashRegister.money = "";
                // Clearing the stored value keeps the mode from being restored from the INI file.
                INI.Write("fixedPrice", "");
                // Returns to the payment prompt if other lines remain, otherwise to the idle
                // prompt.
                cashRegister.tips = cashRegister.list.Count > 0 ? "请支付" : "请放托盘";
                return;
            }
            // The same shared object is reused for every fixed-price sale, so any copy already on
            // the list is removed before it is reconfigured and added again, which keeps it from
            // appearing twice.
            if (cashRegister.list.Contains(CashRegisterVariable.fixedPrice))
            {
                cashRegister.list.Remove(CashRegisterVariable.fixedPrice);
            }
            // Saved to the INI file so the amount is kept outside this session.
            INI.Write("fixedPrice", cashRegister.money);
            // The one shared CashRegisterVariable.fixedPrice object is rewritten in place; the
            // same reference is re-added after each payment by fixedPricePlay and ExcuteRefresh.
            CashRegisterVariable.fixedPrice.state = false;
            // close is false here, while priced and quick-pick lines use true.
            CashRegisterVariable.fixedPrice.close = false;
            // Type "1" marks the fixed-price line: PaySuccess never sets it paid, and HangOrder
            // parks a type "3" copy instead of this object.
            CashRegisterVariable.fixedPrice.type = "1";
            CashRegisterVariable.fixedPrice.tradeName = "定价商品";
            CashRegisterVariable.fixedPrice.number = 1;
            CashRegisterVariable.fixedPrice.unitPrice = Convert.ToDouble(cashRegister.money);
            CashRegisterVariable.fixedPrice.subtotal = CashRegisterVariable.fixedPrice.unitPrice;
            CashRegisterVariable.fixedPrice.unitPriceMember = Convert.ToDouble(cashRegister.money);
            CashRegisterVariable.fixedPrice.subtotalMember = CashRegisterVariable.fixedPrice.unitPriceMember;
            // Same commodity number as the one-off priced goods.
            CashRegisterVariable.fixedPrice.CDR_NO = CashRegisterVariable.store_Config.PRICING;  // 要求编号写死
            // Paid lines go first, so the new fixed-price sale starts with an empty list.
            RFID.DeletePaid(cashRegister);
            RFID.Add(cashRegister, CashRegisterVariable.fixedPrice);
            CashRegisterVariable.fixedPriceState = true;
            // Shows the active amount, e.g. money "15" gives "固价模式：15元".
            cashRegister.fixedPriceTips = "固价模式：" + CashRegisterVariable.fixedPrice.unitPrice.ToString() + "元";
            cashRegister.tips = "请支付";
            cashRegister.tabIndex = 2;
        }

        /// <summary>
        /// 结算
        /// </summary>
        public void ExcuteSettlement(double key)
        {
            // Settlement only runs when no payment or lookup is in progress and the unpaid prompt
            // is not shown.
            if (cashRegister.tips != "未付款" && !cashRegister.tips.Contains("中"))
            {
                // Nothing to settle when the list is empty or a success tip is still on screen.
                if (cashRegister.list.Count == 0 || cashRegister.tips.Contains("成功"))
                {
                    return;
                }
                // Every line already paid, so there is nothing to charge.
                if (cashRegister.list.Where(x => !x.state).ToList().Count == 0)
                {
                    return;
                }
                // Switches the view to the settlement tab; RefreshSome and failures set it back to
                // 2.
                cashRegister.tabIndex = 1;
                // Zero means exact payment: no change is due, and CashPay sets netReceipts to the
                // charged amount.
                if (key == 0)
                {
                    cashRegister.giveChange = 0;
                    CashPay();
                }
                else
                {
                    // receivable is nullable; when it has no value the comparison is false and the
                    // insufficient-amount branch runs.
                    if (key >= cashRegister.receivable)
                    {
                        cashRegister.netReceipts = key;
                        // Change is tendered minus receivable, e.g. 50 against 23.5 gives 26.5;
                        // CashPay later recomputes it from the amount actually charged.
                        cashRegister.giveChange = cashRegister.netReceipts - cashRegister.receivable;
                        CashPay();
                    }
                    else
                    {
                        // Clears the typed amount and goes back to the input tab so the cashier
                        // can enter a larger sum.
                        cashRegister.money = "";
                        cashRegister.tabIndex = 2;
                        cashRegister.tips = "金额不足";
                    }
                }
            }
        }

        /// <summary>
        /// 现金支付
        /// </summary>
        public void CashPay()
        {
            // Amounts sent through TCPHelper are whole numbers in hundredths of the currency unit,
            // e.g. 25.5 becomes 2550.
            int priceTimes = 100;
            // This tip contains "中", so from here until the result tip every guarded command and
            // the refresh command stay locked.
            cashRegister.tips = "现金支付中...";

            MyRandom myRandom = new MyRandom();
            tf_consume_order_record tf_Consume_Order_Record = new tf_consume_order_record();
            // One generated ID links the order, its details and the card record through COR_ID.
            tf_Consume_Order_Record.COR_ID = myRandom.GetID();
            tf_Consume_Order_Record.CREATETIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            tf_Consume_Order_Record.MACHINE_NO = CashRegisterVariable.tf_Meter_Record.MACHINE_NO;
            tf_Consume_Order_Record.U_ID = CashRegisterVariable.tf_Userinfo.U_ID;
            // ISM_STATUS "0" together with CCR_STATUS "1" on the card record is what OneSecond
            // counts as waiting for upload.
            tf_Consume_Order_Record.ISM_STATUS = "0";
            tf_Consume_Order_Record.STORE_CODE = CashRegisterVariable.tf_Meter_Record.STORE_CODE;
            tf_Consume_Order_Record.CLIENT_CODE = CashRegisterVariable.tf_Meter_Record.CLIENT_CODE;
            tf_Consume_Order_Record.COR_TYPE = "0";
            tf_Consume_Order_Record.COR_STATUS = "0";
            tf_Consume_Order_Record.UPDATETIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            int totalNumber = 0;
            List<tf_consume_details_record> tf_Consume_Details_Records = new List<tf_consume_details_record>();
            // DISCOUNT_TYPE "0" applies the store rate, e.g. DISCOUNT_RATE_C1 90 gives 0.9; any
            // other type charges cash at full price.
            double discount = CashRegisterVariable.tf_Discount_Record.DISCOUNT_TYPE == "0" ? Convert.ToDouble(CashRegisterVariable.tf_Discount_Record.DISCOUNT_RATE_C1) / 100 : 1;
            decimal totalPrice = 0;
            // Only unpaid lines become detail records; paid lines still on screen are skipped.
            foreach (commodities commodities in cashRegister.list)
            {
                if (!commodities.state)
                {
                    tf_consume_details_record tf_Consume_Details_Record = new tf_consume_details_record();
                    tf_Consume_Details_Record.CDR_ID = myRandom.GetID();
                    tf_Consume_Details_Record.COR_ID = tf_Consume_Order_Record.COR_ID;
                    tf_Consume_Details_Record.CREATETIME = tf_Consume_Order_Record.CREATETIME;
                    // The detail keeps the undiscounted unit price with one decimal; the discount
                    // appears only in CDR_MONEY.
                    tf_Consume_Details_Record.CDR_UNIT_PRICE = commodities.unitPrice.ToString("0.0");
                    tf_Consume_Details_Record.CDR_NUMBER = commodities.number.ToString();
                    // Each line is rounded to one decimal before it is summed, e.g. 12.5 x 2 x 0.9
                    // = 22.5 gives "22.5" and 3.3 x 1 x 0.9 = 2.97 gives "3.0".
                    tf_Consume_Details_Record.CDR_MONEY = (commodities.unitPrice * discount * commodities.number).ToString("0.0");
                    //current商品具体信息
                    tf_Consume_Details_Record.CDR_NO = commodities.CDR_NO;
                    tf_Consume_Details_Record.CDR_TYPE = commodities.type;
                    tf_Consume_Details_Record.ISM_STATUS = "0";
                    tf_Consume_Details_Record.STORE_CODE = CashRegisterVariable.tf_Meter_Record.STORE_CODE;
                    tf_Consume_Details_Record.CLIENT_CODE = CashRegisterVariable.tf_Meter_Record.CLIENT_CODE;
                    tf_Consume_Details_Record.DROP_STATUS = "1";
                    tf_Consume_Details_Record.CHIP_ID = commodities.CHIP_ID;
                    tf_Consume_Details_Records.Add(tf_Consume_Details_Record);
                    // COR_AMOUNT counts units, not lines, e.g. lines of 2 and 1 give 3.
                    totalNumber += commodities.number;
                    // The total adds the rounded strings, so it equals the sum of the printed line
                    // amounts, 25.5 in the example above.
                    totalPrice += Convert.ToDecimal(tf_Consume_Details_Record.CDR_MONEY);
                }
            }

            tf_Consume_Order_Record.COR_AMOUNT = totalNumber;

            tf_consume_card_record tf_Consume_Card_Record = new tf_consume_card_record();
            tf_Consume_Card_Record.CCR_ID = myRandom.GetID();
            // Cash has no stored balance, so the balance after payment is recorded as 0.
            tf_Consume_Card_Record.CCR_ORIGINALAMOUNT = 0;
            tf_Consume_Card_Record.CREATETIME = tf_Consume_Order_Record.CREATETIME;
            tf_Consume_Card_Record.U_ID = CashRegisterVariable.tf_Userinfo.U_ID;
            tf_Consume_Card_Record.COR_ID = tf_Consume_Order_Record.COR_ID;
            tf_Consume_Card_Record.MACHINE_NO = CashRegisterVariable.tf_Meter_Record.MACHINE_NO;
            tf_Consume_Card_Record.CCR_STATUS = "1";
            tf_Consume_Card_Record.CCR_UPLOAD_STATUS = null;
            tf_Consume_Card_Record.CCR_DATABASE_STATUS = "0";
            tf_Consume_Card_Record.MT_ID = CashRegisterVariable.mealtimes.MT_ID;
            // Pay type "0" is cash; the card payments below use "1".
            tf_Consume_Card_Record.CCR_PAY_TYPE = "0";
            tf_Consume_Card_Record.ISM_STATUS = "0";
            tf_Consume_Card_Record.STORE_CODE = CashRegisterVariable.tf_Meter_Record.STORE_CODE;
            tf_Consume_Card_Record.CLIENT_CODE = CashRegisterVariable.tf_Meter_Record.CLIENT_CODE;
            tf_Consume_Card_Record.ELAPSEDTIME = 0;

            tf_Consume_Card_Record.REFUND_MONEY = 0;
            tf_Consume_Card_Record.REFUND_STATUS = "0";
            tf_Consume_Card_Record.PUSH_REMARK = "0";
            // Stored as a percentage, e.g. discount 0.9 gives "90".
            tf_Consume_Card_Record.DISCOUNT_REMARK = (discount * 100).ToString();
            tf_Consume_Card_Record.PAY_REMARK = "消费(" + CashRegisterVariable.tf_Store_Record.STORE_NAME + ") 折扣:" + discount.ToString("0.0");
            // Rounds the total to one decimal again, which keeps it in the same format as the line
            // amounts.
            totalPrice = Convert.ToDecimal(totalPrice.ToString("0.0"));
            tf_Consume_Card_Record.CCR_MONEY = totalPrice;
            tf_Consume_Order_Record.COR_MONERY = totalPrice;

            // Card record, order and all details go in one batch, and any positive affected-row
            // count counts as success.
            if (SqlDbHelper.ExecuteNonQuery(SqlBuilderHelper.InsertSql(tf_Consume_Card_Record, "tf_consume_card_record") + SqlBuilderHelper.InsertSql(tf_Consume_Order_Record, "tf_consume_order_record") + SqlBuilderHelper.BulkInsertSql(tf_Consume_Details_Records, "tf_consume_details_record")) > 0)
            {
                // receivable is overwritten with the amount actually charged, which the scan
                // payment paths later copy into netReceipts.
                cashRegister.receivable = Convert.ToDouble(totalPrice);
                cashRegister.money = "";
                // Photograph names the saved frame after this order ID.
                CashRegisterVariable.photoName = tf_Consume_Card_Record.COR_ID;
                cashRegister.tips = "支付成功";
                // giveChange 0 marks exact payment, so the amount received equals the charge.
                if (cashRegister.giveChange == 0)
                {
                    cashRegister.netReceipts = Convert.ToDouble(tf_Consume_Card_Record.CCR_MONEY);
                }
                else
                {
                    // With tendered cash, change is recomputed from the stored amount, e.g. 50 -
                    // 25.5 = 24.5.
                    cashRegister.giveChange = cashRegister.netReceipts - Convert.ToDouble(tf_Consume_Card_Record.CCR_MONEY);
                }
                cashRegister.total2 = Convert.ToDouble(tf_Consume_Card_Record.CCR_MONEY);

                // PaySuccess prints and marks lines paid before the TCP notice is sent.
                PaySuccess(tf_Consume_Card_Record, discount, tf_Consume_Order_Record);
                //通知防盗柜 支付成功
                MobileFacePayResultData mobileFacePayResult = new MobileFacePayResultData();
                mobileFacePayResult.type = "0";
                // Cash sends amount and cash_money as the same hundredths value and no balance or
                // user name.
                mobileFacePayResult.amount =Convert.ToInt32( tf_Consume_Card_Record.CCR_MONEY * priceTimes);
                mobileFacePayResult.balance = 0;
                mobileFacePayResult.cash_money = mobileFacePayResult.amount;
                mobileFacePayResult.user_name = null;
                var tcp = new TCPHelper();
                // Sent on a worker thread, so the UI does not wait on the network.
                Task.Run(() =>
                {
                    tcp.SendPaySuccess(mobileFacePayResult);
                });
            }
            else
            {
                // A batch that affected no rows reports failure and leaves the lines unpaid for
                // another attempt.
                cashRegister.money = "";
                cashRegister.tips = "支付失败";
            }

        }

        /// <summary>
        /// 支付成功后操作
        /// </summary>
        public void PaySuccess(tf_consume_card_record tf_Consume_Card_Record, double discount, tf_consume_order_record tf_Consume_Order_Record)
        {
            // Counts one customer per successful payment, whatever the payment path.
            cashRegister.passengerFlow++;
            // Receipts print only when ISPRINT is "0".
            if (CashRegisterVariable.tf_Meter_Config_Record.ISPRINT == "0")
            {
                PrintModel printModel = new PrintModel();
                printModel.COR_ID = tf_Consume_Card_Record.COR_ID;
                printModel.STORE_NAME = CashRegisterVariable.tf_Store_Record.STORE_NAME;
                printModel.MACHINE_NO = CashRegisterVariable.tf_Meter_Record.MACHINE_NO;
                printModel.U_NAME = CashRegisterVariable.tf_Userinfo.UNAME;
                printModel.dateTime = tf_Consume_Card_Record.CREATETIME;
                foreach (commodities commodities in cashRegister.list)
                {
                    if (!commodities.state)
                    {
                        PrintData printData = new PrintData();
                        printData.name = commodities.tradeName;
                        printData.number = commodities.number.ToString();
                        // The receipt shows the member price when it is set and falls back to the
                        // normal price when it is 0.
                        printData.price = commodities.unitPriceMember == 0 ? commodities.unitPrice.ToString("0.0") : commodities.unitPriceMember.ToString("0.0");
                        double price = (commodities.unitPriceMember == 0 ? commodities.unitPrice : commodities.unitPriceMember);
                        // The unit price is discounted and rounded before it is multiplied by the
                        // quantity, e.g. 12 x 0.85 = 10.2, times 2 gives "20.4".
                        printData.money = (Convert.ToDouble((price * discount).ToString("0.0")) * commodities.number).ToString("0.0");

                        printModel.list.Add(printData);
                    }
                }
                // The unit count comes from the model's count, not from the order record passed
                // in.
                printModel.amount = cashRegister.count.ToString();
                printModel.totalPrice = tf_Consume_Card_Record.CCR_MONEY.ToString();
                // The payment name is looked up by the card record's pay type code.
                printModel.payType = CashRegisterVariable.payType[tf_Consume_Card_Record.CCR_PAY_TYPE];

                // A nullable double that has no value prints as an empty string; otherwise it is
                // rounded to 2 places and formatted with one decimal.
                printModel.netReceipts = cashRegister.netReceipts == null ? cashRegister.netReceipts.ToString() : Math.Round((decimal)cashRegister.netReceipts, 2).ToString("0.0");
                // The receipt computes change again from netReceipts; when netReceipts has no
                // value the result has none and prints empty.
                printModel.giveChange = (cashRegister.netReceipts - Convert.ToDouble(tf_Consume_Card_Record.CCR_MONEY)).ToString();
                printModel.balance = tf_Consume_Card_Record.CCR_ORIGINALAMOUNT == null ? tf_Consume_Card_Record.CCR_ORIGINALAMOUNT.ToString() : Math.Round((decimal)tf_Consume_Card_Record.CCR_ORIGINALAMOUNT, 2).ToString("0.0");
                printModel.remarks = "消费(" + CashRegisterVariable.tf_Store_Record.STORE_NAME + ")";
                printModel.discount = discount.ToString("0.00");
                printModel.address = CashRegisterVariable.tf_Store_Record.STORE_ADDR;


                // Print reads the data set here, so it must be assigned before PrintBill is
                // called.
                Print.data = printModel;
                Print.PrintBill();
            }
            // After printing, every line is settled so the next payment cannot charge it again.
            foreach (var item in cashRegister.list)
            {
                // The type "1" fixed-price line stays unpaid, so it can be charged again for the
                // next customer.
                if (item.type != "1")
                    item.state = true;
                // Paid quick-pick lines become type "4", so ExcuteCommodity and ExcuteEnter start
                // new lines instead of raising a paid quantity.
                if (item.type == "2")
                    item.type = "4";
                item.close = false;
            }
            RecentFlow recentFlow = new RecentFlow();
            recentFlow.number = tf_Consume_Order_Record.COR_AMOUNT;
            recentFlow.money = tf_Consume_Order_Record.COR_MONERY;
            // Keeps the three most recent payments: the oldest is dropped before a fourth is
            // added.
            if (cashRegister.recentFlow.Count == 3)
            {
                cashRegister.recentFlow.Remove(cashRegister.recentFlow[0]);
            }
            cashRegister.recentFlow.Add(recentFlow);
            // Records when these chip IDs were paid; lines without a chip (manual lines) are
            // filtered out.
            States states = new States();
            states.time = DateTime.Now;
            states.list = cashRegister.list.Select(r => r.CHIP_ID).ToList().Where(x => x != null).ToList();
            CashRegisterVariable.listState.Add(states);
        }

        /// <summary>
        /// 单据操作
        /// </summary>
        /// <param name="key"></param>
        public void ExcuteOrder(string key)
        {
            // Unknown keys fall through to default and do nothing.
            switch (key)
            {
                //挂单
                case "HangOrder":
                    HangOrder();
                    break;
                //合单
                case "MergeOrder":
                    MergeOrder();
                    break;
                //清单
                case "ClearOrder":
                    ClearOrder();
                    break;
                default:
                    break;
            }
        }

        //挂单
        public void HangOrder()
        {
            // Lines cannot be parked once paid or while a payment is running.
            if (cashRegister.tips == "已支付" || cashRegister.tips == "支付成功" || cashRegister.tips.Contains("支付中"))
            {
                return;
            }
            foreach (var item in cashRegister.list)
            {
                // Only unpaid lines are parked; paid lines are dropped by the refresh below.
                if (!item.state)
                {
                    // The shared fixed-price object is never parked itself; a type "3" copy with
                    // the same price goes to the parked list instead.
                    if (item.type == "1")
                    {
                        commodities commodities = new commodities();
                        commodities.type = "3";
                        commodities.tradeName = "定价商品";
                        commodities.number = 1;
                        commodities.unitPrice = item.unitPrice;
                        commodities.subtotal = item.subtotal;
                        commodities.state = false;
                        commodities.close = true;
                        commodities.CDR_NO = CashRegisterVariable.store_Config.PRICING;   // 约定写死
                        CashRegisterVariable.orderList.Add(commodities);
                    }
                    else
                    {
                        // Other lines are parked as the same objects, so their CHIP_ID and
                        // quantities come back unchanged on merge.
                        CashRegisterVariable.orderList.Add(item);
                    }
                    // The parked totals add up across repeated hangs until MergeOrder or
                    // ClearOrder resets them, e.g. 2 units at 20 then 1 at 8 show 3 and 28.
                    cashRegister.upOrderNumber += item.number;
                    cashRegister.upOrderMoney += item.subtotal;
                }
            }
            // Clears the screen for the next customer, and restores the fixed-price item if that
            // mode is on.
            ExcuteRefresh();
        }

        //合单
        public void MergeOrder()
        {
            // Nothing parked, so the merge does nothing.
            if (CashRegisterVariable.orderList.Count == 0)
            {
                return;
            }
            // Parked lines join the current list through the RFID helper so totals update.
            RFID.AddList(cashRegister, CashRegisterVariable.orderList);

            // Chip IDs of merged lines are kept in MergeOrderList for the RFID helper.
            foreach (var item in CashRegisterVariable.orderList)
            {
                if (item.CHIP_ID != null)
                {
                    CashRegisterVariable.MergeOrderList.Add(item.CHIP_ID);
                }
            }
            // The same chip IDs are taken out of listID, the chip set that ExcuteRefresh also
            // clears.
            foreach (var item in CashRegisterVariable.orderList.Where(x => x.CHIP_ID != null).Select(x => x.CHIP_ID).ToList())
            {
                CashRegisterVariable.listID.Remove(item);
            }
            // The parked list and its totals are emptied only after the lines were merged.
            CashRegisterVariable.orderList.Clear();
            cashRegister.upOrderNumber = 0;
            cashRegister.upOrderMoney = 0;
            // Asks for payment only if something unpaid is now on the list.
            if (cashRegister.list.Where(x => !x.state).ToList().Count > 0)
            {
                cashRegister.tips = "请支付";
            }
            // Cleared here and set back to true by the next tip change in ExcuteTipsChanged.
            RFID.MergeOrderState = false;
        }

        //清单
        public void ClearOrder()
        {
            // Discards parked lines without merging them and zeroes the parked totals.
            CashRegisterVariable.orderList.Clear();
            cashRegister.upOrderNumber = 0;
            cashRegister.upOrderMoney = 0;
        }

        /// <summary>
        /// 刷新
        /// </summary>
        public void ExcuteRefresh()
        {
            // Clears the lines, the chip sets and the merge chip list together, so tray reads
            // start from empty.
            cashRegister.list.Clear();
            CashRegisterVariable.listID.Clear();
            CashRegisterVariable.MergeOrderList.Clear();
            // Stops any looping sound left over from the previous customer.
            NAudioRecorder.Stop();
            RefreshSome();
            // In fixed-price mode the fixed-price item is put straight back, so the screen always
            // shows something to pay.
            if (CashRegisterVariable.fixedPriceState)
            {
                RFID.Add(cashRegister, CashRegisterVariable.fixedPrice);
                cashRegister.count = CashRegisterVariable.fixedPrice.number;
                cashRegister.total = CashRegisterVariable.fixedPrice.subtotal;
            }
            // The resulting tip follows the mode: fixed-price mode asks for payment, otherwise the
            // idle tray prompt.
            cashRegister.tips = CashRegisterVariable.fixedPriceState ? "请支付" : "请放托盘";

            //服务器支付失败
            TCPHelper tcp = new TCPHelper();
            // Sends a cancellation through TCPHelper on a worker thread whenever the screen is
            // refreshed.
            Task.Run(() =>
            {
                tcp.SendPayFail("支付取消");
            });

        }

        /// <summary>
        /// Read by RefreshCmd; refresh is disabled while any tip containing "中" is shown.
        /// </summary>
        private bool CanExcuteRefresh()
        {
            return !cashRegister.tips.Contains("中");
        }

        /// <summary>
        /// Clears the amounts and member details on screen without touching the line list.
        /// </summary>
        private void RefreshSome()
        {
            cashRegister.money = "";
            cashRegister.count = null;
            cashRegister.total = null;
            cashRegister.total2 = null;
            cashRegister.number = null;
            cashRegister.name = null;
            cashRegister.balance = null;
            cashRegister.receivable = null;
            cashRegister.netReceipts = null;
            cashRegister.giveChange = null;

            // Tab 2 is the idle input tab; OneSecond only resets its idle counter while this tab
            // is shown.
            cashRegister.tabIndex = 2;
        }

        /// <summary>
        /// 打印
        /// </summary>
        public void ExcutePrint()
        {
            // The print view model comes from the service locator, so its list is reloaded and its
            // selection cleared before each opening.
            PrintBillViewModel printBillVM = ServiceLocator.Current.GetInstance<PrintBillViewModel>();
            printBillVM.GetList();
            printBillVM.SelectedItem = null;

            PrintBill printBill = new PrintBill();
            printBillVM.myWindow = printBill;
            // Opened modally; the calling thread waits here until the dialog closes.
            printBill.ShowDialog();
        }

        /// <summary>
        /// 录入菜品菜号
        /// </summary>
        public void ExcuteEnter()
        {
            // money holds what was typed or scanned; it is cleared at once so the next scan starts
            // empty, even when the code is rejected.
            string code = cashRegister.money;
            cashRegister.money = "";
            // Codes are ignored while a payment or lookup is running or the unpaid prompt is
            // shown.
            if (cashRegister.tips != "未付款" && !cashRegister.tips.Contains("中"))
            {
                // At least two characters are needed, since the prefix below takes a two-character
                // substring.
                if (code.Length < 2)
                {
                    cashRegister.tips = "无效输入";
                    return;
                }
                Log.WriteLog("扫码内容：" + code);
                // The prefix is lowercased only for the "wb" test, so "WB" and "wb" both count.
                string prefix = code.Substring(0, 2).ToLower();
                // These lengths or the "wb" prefix mark a payment or member code; anything else is
                // treated as a commodity number.
                if (code.Length == 10 || code.Length == 17 || code.Length == 18 || code.Length >= 28 || prefix == "wb")
                {
                    // No payment code over a success tip; a "wb" code shorter than 10 is also
                    // dropped here.
                    if (cashRegister.tips.Contains("成功") || code.Length < 10)
                    {
                        return;
                    }
                    List<commodities> list = cashRegister.list.Where(x => !x.state).ToList();
                    if (list.Count > 0)
                    {
                        // Any scan-based payment settles the exact amount, so no change is due.
                        cashRegister.giveChange = 0;
                        // The payment runs on a worker thread, so the UI stays live while HTTP or
                        // database calls block.
                        Task.Run(() =>
                        {
                            Pay(code);
                        });
                    }
                    else if (list.Count == 0 && code.Length == 10 || list.Count == 0 && code.Substring(0, 2) == "18")
                    {
                        // No unpaid lines and a card-style code (length 10 or prefix "18") looks
                        // up the member's balance instead of paying.
                        MainViewModel mainVM = ServiceLocator.Current.GetInstance<MainViewModel>();
                        cashRegister.giveChange = 0;
                        // The network flag chooses the server lookup or the local database lookup.
                        if (mainVM.main.networkState)
                        {
                            Task.Run(() =>
                            {
                                OnGetinfo(code);
                            });
                        }
                        else
                        {
                            Task.Run(() =>
                            {
                                UnGetinfo(code);
                            });
                        }
                    }
                    else
                    {
                        // A payment code with no unpaid lines and not card-style is rejected.
                        cashRegister.tips = "无效订单";
                        cashRegister.giveChange = 0;
                    }
                }
                else
                {
                    // Item numbers are matched against CI_NO in the cached commodity list.
                    commodity_record com = CashRegisterVariable.commoditys.Find(x => x.CI_NO == code);

                    if (com == null)
                    {
                        cashRegister.tips = "无此商品";
                        return;
                    }
                    // Paid lines are removed first, so a scan after a finished sale starts a new
                    // one.
                    RFID.DeletePaid(cashRegister);
                    // Same merge rule as ExcuteCommodity: an unpaid type "2" line of the same
                    // commodity has its quantity raised.
                    List<commodities> list = cashRegister.list.Where(r => r.type == "2" && r.CDR_NO == com.CI_ID.ToString()).ToList();
                    if (list.Count > 0)
                    {
                        list[0].number++;
                        ExcuteTextNumberChanged(list[0]);
                    }
                    else
                    {
                        commodities commodities = new commodities();
                        commodities.CDR_NO = com.CI_ID.ToString();
                        commodities.state = false;
                        commodities.close = true;
                        commodities.type = "2";
                        commodities.tradeName = com.CI_NAME;
                        commodities.number = 1;
                        commodities.unitPrice = Convert.ToDouble(com.CI_PRICE);
                        commodities.subtotal = commodities.unitPrice;
                        commodities.unitPriceMember = Convert.ToDouble(com.CI_MEMBERPRICE);
                        commodities.subtotalMember = commodities.unitPriceMember;

                        RFID.Add(cashRegister, commodities);
                    }
                }
            }
        }

        /// <summary>
        /// Routes a payment code by length and prefix: card-style codes go to member card payment,
        /// 18-character codes to the WeChat/Alipay scan, and the "PX", "ZF" and "WB" prefixes to
        /// staff payments. A code matching none of these returns without changing tips.
        /// </summary>
        public void Pay(string code)
        {
            MainViewModel mainVM = ServiceLocator.Current.GetInstance<MainViewModel>();
            // An empty code cannot be routed, and the Substring calls below need at least two
            // characters.
            if (code == null || code == "")
            {
                cashRegister.tips = "无效订单";
                return;
            }
            // 会员卡支付
            if (code.Length == 10 || code.Substring(0, 2) == "18")
            {
                // Online payment goes through the server, offline payment writes straight to the
                // local tables.
                if (mainVM.main.networkState)
                {
                    OnlineMembershipCardPayment(code);
                }
                else
                {
                    UnlineMembershipCardPayment(code, null);
                }
                return;
            }
            // Reached only by 18-character codes not starting with "18", since those were taken as
            // card codes above.
            if (code.Length == 18)
            {
                Scanpay(code);
                return;
            }

            //预留接口
            if (code.Substring(0, 2) == "PX")
            {
                // These prefix checks are separate ifs, but the prefixes exclude each other, so at
                // most one runs.
                Scanpay_PX(code);
            }
            //企业微信收款码
            if (code.Substring(0, 2) == "ZF")
            {
                if (mainVM.main.networkState)
                {
                    // Online ZF codes are first validated by the server; a rejected code leaves
                    // the tip set by Checked_ZF.
                    if (Checked_ZF(code))
                    {
                        Scanpay_ZF(code);
                    }
                }
                else
                {
                    // Offline ZF codes are resolved against the local member table through
                    // GetMemberForCode.
                    UnlineScanpay_ZF(code, null);
                }
            }
            //外包人员
            if (code.Substring(0, 2).ToUpper() == "WB")
            {
                // Compared case-insensitively, matching the "wb" test in ExcuteEnter.
                Scanpay_WB(code);
            }
        }

        #region 会员卡
        /// <summary>
        /// 查询会员卡余额（在线）
        /// </summary>
        /// <param name="cardNo"></param>
        public void OnGetinfo(string cardNo)
        {
            // 删掉没有支付的list
            List<commodities> list = cashRegister.list.Where(x => x.CHIP_ID == null && x.state).ToList();
            // Removes lines that are already paid and carry no chip ID, so only tray items and
            // unpaid lines stay beside the member panel.
            RFID.RemoveList(cashRegister, list);

            // Clears the previous member and amounts before the lookup result fills them.
            RefreshSome();
            cashRegister.tips = "会员查询中...";
            // The URL has the form {server}:{port}/k-occ/member/info/{client}/{store}/icId/{card}.
            string url = string.Format("{0}/k-occ/member/info/{1}/{2}/icId/{3}", CashRegisterVariable.tf_Meter_Config_Record.SERVER_IP + ":" + CashRegisterVariable.tf_Meter_Config_Record.SERVER_PORT, CashRegisterVariable.store_Config.CLIENT_CODE, CashRegisterVariable.store_Config.STORE_CODE, cardNo);
            HttpHelper httpHelper = new HttpHelper();
            string json = httpHelper.GetUrl(url);
            // A null reply from GetUrl asks the user to try again.
            if (json == null)
            {
                cashRegister.money = "";
                cashRegister.tips = "请重试";
                return;
            }
            // A reply that does not parse gives a null object and an error tip.
            infoResp resp = Json.JsonToObject<infoResp>(json);
            if (resp == null)
            {
                cashRegister.tips = "json格式有误，请联系管理员查看日志";
                return;
            }
            // "0000" is the success code the server returns in every reply checked in this file.
            if (resp.code == "0000")
            {
                double money = 0;
                // The shown balance is the sum of all accounts, e.g. cash 20 plus subsidy 15 shows
                // 35.
                foreach (var item in resp.data.account)
                {
                    money += Convert.ToDouble(item.BALANCE);
                }
                cashRegister.money = "";
                cashRegister.number = resp.data.member.MI_PHONE;
                cashRegister.name = resp.data.member.MI_NAME;
                cashRegister.balance = money;
                cashRegister.tips = "请放托盘";
                // Tab 0 is the member tab; OneSecond refreshes the screen after about a minute on
                // it.
                cashRegister.tabIndex = 0;
            }
            else
            {
                cashRegister.money = "";
                // Any other code shows the server's message as the tip.
                cashRegister.tips = resp.msg;
            }
        }

        /// <summary>
        /// 查询会员卡余额（线下）
        /// </summary>
        /// <param name="cardNo"></param>
        public void UnGetinfo(string cardNo)
        {
            // Offline balance lookup straight from the local tables, used when networkState is
            // false.
            cashRegister.tips = "会员查询中...";
            // The card number is escaped before it is put into the SQL text.
            tf_cardinfo tf_Cardinfo = SqlDbHelper.GetData<tf_cardinfo>(string.Format("select MI_ID,IC_STATUS from tf_cardinfo where IC_ID='{0}'", MySqlHelper.EscapeString(cardNo)));
            // A missing card row or empty member ID counts as an unknown member.
            if (tf_Cardinfo == null || tf_Cardinfo.MI_ID == null || tf_Cardinfo.MI_ID == "")
            {
                cashRegister.tips = "该会员不存在";
                return;
            }
            // Card status "0" is usable; "1" is shown as lost and any other value as cancelled.
            if (tf_Cardinfo.IC_STATUS != "0")
            {
                cashRegister.tips = tf_Cardinfo.IC_STATUS == "1" ? "该会员卡已挂失" : "该会员卡已注销";
                return;
            }
            // The member ID comes from the card row, not from user input.
            tf_memberinfo tf_Memberinfo = SqlDbHelper.GetData<tf_memberinfo>(string.Format("select * from tf_memberinfo where MI_ID='{0}'", tf_Cardinfo.MI_ID));
            if (tf_Memberinfo == null)
            {
                cashRegister.tips = "系统内部错误";
                return;
            }
            // Member status "1" is shown as cancelled.
            if (tf_Memberinfo.MI_STATUS == "1")
            {
                cashRegister.tips = "该会员已注销";
                return;
            }
            cashRegister.number = tf_Memberinfo.MI_PHONE;
            cashRegister.name = tf_Memberinfo.MI_NAME;

            // A member is expected to have exactly two account rows.
            List<tf_member_account_record> tf_Member_Account_Records = SqlDbHelper.GetList<tf_member_account_record>(string.Format("select * from tf_member_account_record where MI_ID='{0}'", tf_Cardinfo.MI_ID));
            if (tf_Member_Account_Records == null)
            {
                cashRegister.tips = "系统内部错误";
                return;
            }
            // Any other number of rows stops with a data error.
            if (tf_Member_Account_Records.Count != 2)
            {
                cashRegister.tips = "数据有误";
                return;
            }
            // Only the first row's status is checked; "1" is frozen, anything else not "0" is
            // cancelled.
            if (tf_Member_Account_Records[0].ACCOUNT_STATUS != "0")
            {
                cashRegister.tips = tf_Member_Account_Records[0].ACCOUNT_STATUS == "1" ? "账户被冻结" : "账户被注销";
                return;
            }
            // The shown balance is both rows added, e.g. 20 + 15 = 35.
            double balance = Convert.ToDouble(tf_Member_Account_Records[0].BALANCE) + Convert.ToDouble(tf_Member_Account_Records[1].BALANCE);
            cashRegister.money = "";
            cashRegister.number = tf_Memberinfo.MI_PHONE;
            cashRegister.name = tf_Memberinfo.MI_NAME;
            cashRegister.balance = balance;
            cashRegister.tips = "请放托盘";
            // Shows the member tab with the balance.
            cashRegister.tabIndex = 0;
        }

        /// <summary>
        /// 线下支付
        /// </summary>
        /// <param name="cardNo"></param>
        /// <returns></returns>
        public lineCardResp UncheckCard(string cardNo, string COR_ID = null)
        {
            // Builds, without saving, an offline member-card payment: it validates card, member
            // and accounts, computes the discounted total, and splits the charge between cash and
            // subsidy balances. On any failure it sets tips and returns null, and
            // UnlineMembershipCardPayment writes the result.
            tf_consume_card_record tf_Consume_Card_Record = new tf_consume_card_record();

            tf_consume_order_record tf_Consume_Order_Record = new tf_consume_order_record();
            // 这个订单支付过商品的记录
            List<tf_consume_details_record> tf_Consume_Details_Records = new List<tf_consume_details_record>();
            // 全部金额
            List<tf_member_account_record> tf_Member_Account_Records = new List<tf_member_account_record>();
            tf_memberinfo tf_Memberinfo = new tf_memberinfo();
            //折扣
            double discount = 1;
            // The store discount applies when DISCOUNT_TYPE is "0", e.g. rate 90 gives 0.9.
            if (CashRegisterVariable.tf_Discount_Record.DISCOUNT_TYPE == "0")
            {
                discount = Convert.ToDouble(CashRegisterVariable.tf_Discount_Record.DISCOUNT_RATE_C1) / 100;
            }

            // This tip contains "中", so other commands stay locked until a result tip replaces it.
            cashRegister.tips = "会员卡支付中...";
            // Reads the whole card row, since MI_ID and status are needed.
            tf_cardinfo tf_Cardinfo = SqlDbHelper.GetData<tf_cardinfo>(string.Format("select * from tf_cardinfo where IC_ID='{0}'", MySqlHelper.EscapeString(cardNo)));
            if (tf_Cardinfo == null)
            {
                cashRegister.tips = "该会员不存在";
                return null;
            }
            // Same card-status rule as UnGetinfo.
            if (tf_Cardinfo.IC_STATUS != "0")
            {
                cashRegister.tips = tf_Cardinfo.IC_STATUS == "1" ? "该会员卡已挂失" : "该会员卡已注销";
                return null;
            }
            // The member row supplies MI_TYPE for the member-type discount and the name and phone
            // shown.
            tf_Memberinfo = SqlDbHelper.GetData<tf_memberinfo>(string.Format("select * from tf_memberinfo where MI_ID='{0}'", tf_Cardinfo.MI_ID));
            if (tf_Memberinfo == null)
            {
                cashRegister.tips = "系统内部错误";
                return null;
            }
            // Member status "1" stops the payment.
            if (tf_Memberinfo.MI_STATUS == "1")
            {
                cashRegister.tips = "该会员已注销";
                return null;
            }
            // A member-type discount uses the member type's rate, as the online payment does.
            if (CashRegisterVariable.tf_Discount_Record.DISCOUNT_TYPE == "1")
            {
                // The member type's rate is also divided by 100, e.g. 85 gives 0.85.
                discount = Convert.ToDouble(SqlDbHelper.ExecuteDataTable("select DISCOUNT_RATE from member_type_record where SEQNO=@SEQNO", new MySqlParameter("@SEQNO", tf_Memberinfo.MI_TYPE)).Rows[0][0]) / 100;
            }
            // Name and phone show even if a later check fails.
            cashRegister.number = tf_Memberinfo.MI_PHONE;
            cashRegister.name = tf_Memberinfo.MI_NAME;
            // Both accounts are needed to split the charge.
            tf_Member_Account_Records = SqlDbHelper.GetList<tf_member_account_record>(string.Format("select * from tf_member_account_record where MI_ID='{0}'", tf_Cardinfo.MI_ID));
            if (tf_Member_Account_Records == null)
            {
                cashRegister.tips = "系统内部错误";
                return null;
            }
            // This error is shown in a message box, not as a tip.
            if (tf_Member_Account_Records.Count != 2)
            {
                MessageBox.Show("数据有误");
                return null;
            }
            // Only the first account's status is checked.
            if (tf_Member_Account_Records[0].ACCOUNT_STATUS != "0")
            {
                cashRegister.tips = tf_Member_Account_Records[0].ACCOUNT_STATUS == "1" ? "账户被冻结" : "账户被注销";
                return null;
            }
            // The balance is the sum of the two accounts.
            double balance = Convert.ToDouble(tf_Member_Account_Records[0].BALANCE) + Convert.ToDouble(tf_Member_Account_Records[1].BALANCE);
            // The balance is compared with the model's member total, not with the discounted total
            // computed below.
            if (balance < cashRegister.totalMember)
            {
                cashRegister.money = "";
                cashRegister.number = tf_Memberinfo.MI_PHONE;
                cashRegister.balance = balance;
                cashRegister.name = tf_Memberinfo.MI_NAME;
                cashRegister.tips = "余额不足";
                cashRegister.tabIndex = 0;
                return null;
            }
            // The split below needs STORE_TYPE from store_Config, so a missing config stops here.
            if (CashRegisterVariable.store_Config == null)
            {
                cashRegister.tips = "店铺未配置";
                return null;
            }
            // The split needs the cash account (type "0") and the subsidy account (type "1") by
            // type, not by row order.
            tf_member_account_record cash = tf_Member_Account_Records.FirstOrDefault(x => x.ACCOUNT_TYPE == "0");
            tf_member_account_record subsidy = tf_Member_Account_Records.FirstOrDefault(x => x.ACCOUNT_TYPE == "1");
            // 判断哪个账户有钱

            if (cash == null || subsidy == null)
            {
                cashRegister.tips = "系统内部错误";
                return null;
            }
            // 写入本消费单到DB
            MyRandom myRandom = new MyRandom();

            // When online payment fails with no reply, its order ID is passed in, so the offline
            // record keeps the same ID.
            tf_Consume_Order_Record.COR_ID = COR_ID == null ? myRandom.GetID() : COR_ID;
            tf_Consume_Order_Record.CREATETIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            tf_Consume_Order_Record.MACHINE_NO = CashRegisterVariable.tf_Meter_Record.MACHINE_NO;
            tf_Consume_Order_Record.U_ID = CashRegisterVariable.tf_Userinfo.U_ID;
            tf_Consume_Order_Record.ISM_STATUS = "0";
            tf_Consume_Order_Record.STORE_CODE = CashRegisterVariable.tf_Meter_Record.STORE_CODE;
            tf_Consume_Order_Record.CLIENT_CODE = CashRegisterVariable.tf_Meter_Record.CLIENT_CODE;
            tf_Consume_Order_Record.COR_TYPE = "0";
            tf_Consume_Order_Record.COR_STATUS = "0";
            tf_Consume_Order_Record.UPDATETIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            int totalNumber = 0;
            decimal totalPrice = 0;
            foreach (commodities commodities in cashRegister.list)
            {
                if (!commodities.state)
                {
                    tf_consume_details_record tf_Consume_Details_Record = new tf_consume_details_record();
                    tf_Consume_Details_Record.CDR_ID = myRandom.GetID();
                    tf_Consume_Details_Record.COR_ID = tf_Consume_Order_Record.COR_ID;
                    tf_Consume_Details_Record.CREATETIME = tf_Consume_Order_Record.CREATETIME;
                    tf_Consume_Details_Record.CDR_UNIT_PRICE = commodities.unitPrice.ToString("0.0");
                    tf_Consume_Details_Record.CDR_NUMBER = commodities.number.ToString();
                    // The line amount uses the member price when it is set, e.g. member price 10 x
                    // 0.9 x 2 = 18.0.
                    tf_Consume_Details_Record.CDR_MONEY = commodities.unitPriceMember == 0 ? (commodities.unitPrice * discount * commodities.number).ToString("0.0") : (commodities.unitPriceMember * discount * commodities.number).ToString("0.0");
                    tf_Consume_Details_Record.CDR_NO = commodities.CDR_NO;
                    tf_Consume_Details_Record.CDR_TYPE = commodities.type;
                    tf_Consume_Details_Record.ISM_STATUS = "0";
                    tf_Consume_Details_Record.STORE_CODE = CashRegisterVariable.tf_Meter_Record.STORE_CODE;
                    tf_Consume_Details_Record.CLIENT_CODE = CashRegisterVariable.tf_Meter_Record.CLIENT_CODE;
                    tf_Consume_Details_Record.DROP_STATUS = "1";
                    tf_Consume_Details_Record.CHIP_ID = commodities.CHIP_ID;

                    tf_Consume_Details_Records.Add(tf_Consume_Details_Record);

                    totalNumber += commodities.number;
                    // Totals add the rounded line strings.
                    totalPrice += Convert.ToDecimal(tf_Consume_Details_Record.CDR_MONEY);
                }
            }
            tf_Consume_Card_Record.IC_ID = cardNo;
            tf_Consume_Card_Record.CCR_ID = myRandom.GetID();
            //当前余额 查询到余额 用余额减去支付金额
            tf_Consume_Card_Record.CCR_ORIGINALAMOUNT = Convert.ToDecimal(cash.BALANCE) + Convert.ToDecimal(subsidy.BALANCE) - totalPrice;
            tf_Consume_Card_Record.CREATETIME = tf_Consume_Order_Record.CREATETIME;
            tf_Consume_Card_Record.U_ID = CashRegisterVariable.tf_Userinfo.U_ID;
            tf_Consume_Card_Record.COR_ID = tf_Consume_Order_Record.COR_ID;
            tf_Consume_Card_Record.MACHINE_NO = CashRegisterVariable.tf_Meter_Record.MACHINE_NO;
            tf_Consume_Card_Record.CCR_STATUS = "1";
            tf_Consume_Card_Record.CCR_UPLOAD_STATUS = null;
            tf_Consume_Card_Record.CCR_DATABASE_STATUS = "0";
            tf_Consume_Card_Record.MI_ID = tf_Cardinfo.MI_ID;
            tf_Consume_Card_Record.MT_ID = CashRegisterVariable.mealtimes.MT_ID;
            tf_Consume_Card_Record.ISM_STATUS = "0";
            tf_Consume_Card_Record.STORE_CODE = CashRegisterVariable.tf_Meter_Record.STORE_CODE;
            tf_Consume_Card_Record.CLIENT_CODE = CashRegisterVariable.tf_Meter_Record.CLIENT_CODE;
            tf_Consume_Card_Record.ELAPSEDTIME = 0;

            tf_Consume_Card_Record.REFUND_MONEY = 0;
            tf_Consume_Card_Record.REFUND_STATUS = "0";
            tf_Consume_Card_Record.PUSH_REMARK = "0";
            // The account IDs are set here, but UnlineMembershipCardPayment clears them before
            // saving.
            tf_Consume_Card_Record.CASH_ACCOUNT_ID = cash.ACCOUNT_ID;
            tf_Consume_Card_Record.SUBSIDY_ACCOUNT_ID = subsidy.ACCOUNT_ID;
            tf_Consume_Card_Record.CCR_PAY_TYPE = "1";//0=现金支付，1=卡支付，2=微信支付，3支付宝支付，5储值卡支付，6钱包余额支付,8=培训人员支付,9=工作人员支付
            tf_Consume_Card_Record.DISCOUNT_REMARK = (discount * 100).ToString();
            // STORE_TYPE "0" charges cash first. Example cash 20, subsidy 15, total 25: cash is
            // short, so cash is emptied (CASH_MONEY 20) and the subsidy keeps 20 + 15 - 25 = 10,
            // so SUBSIDY_MONEY is 15 - 10 = 5.
            if (CashRegisterVariable.store_Config.STORE_TYPE == "0")
            {
                if (Convert.ToDecimal(cash.BALANCE) < totalPrice)
                {
                    tf_Consume_Card_Record.CASH_ORIGINALAMOUNT = 0;
                    tf_Consume_Card_Record.SUBSIDY_ORIGINALAMOUNT = Convert.ToDecimal(cash.BALANCE) + Convert.ToDecimal(subsidy.BALANCE) - totalPrice;
                    tf_Consume_Card_Record.CASH_MONEY = Convert.ToDecimal(cash.BALANCE);
                    tf_Consume_Card_Record.SUBSIDY_MONEY = Convert.ToDecimal(subsidy.BALANCE) - tf_Consume_Card_Record.SUBSIDY_ORIGINALAMOUNT;
                }
                else
                {
                    // Cash covers it all, e.g. cash 30 and total 25 leave 5 in cash and the
                    // subsidy unchanged.
                    tf_Consume_Card_Record.CASH_ORIGINALAMOUNT = Convert.ToDecimal(cash.BALANCE) - totalPrice;
                    tf_Consume_Card_Record.SUBSIDY_ORIGINALAMOUNT = Convert.ToDecimal(subsidy.BALANCE);
                    tf_Consume_Card_Record.CASH_MONEY = totalPrice;
                    tf_Consume_Card_Record.SUBSIDY_MONEY = 0;

                }
            }
            else
            {
                //有漏斗门的店铺 优先自补扣
                if (Convert.ToDecimal(subsidy.BALANCE) < totalPrice)
                {
                    // Other store types charge the subsidy first. With cash 20, subsidy 15, total
                    // 25 the subsidy is emptied (SUBSIDY_MONEY 15), cash keeps 10, so CASH_MONEY
                    // is 20 - 10 = 10.
                    tf_Consume_Card_Record.SUBSIDY_ORIGINALAMOUNT = 0;
                    tf_Consume_Card_Record.CASH_ORIGINALAMOUNT = Convert.ToDecimal(cash.BALANCE) + Convert.ToDecimal(subsidy.BALANCE) - totalPrice;
                    tf_Consume_Card_Record.CASH_MONEY = Convert.ToDecimal(cash.BALANCE) - tf_Consume_Card_Record.CASH_ORIGINALAMOUNT;
                    tf_Consume_Card_Record.SUBSIDY_MONEY = Convert.ToDecimal(subsidy.BALANCE);
                }
                else
                {
                    // Subsidy covers it all, e.g. subsidy 30 and total 25 leave 5 and cash
                    // unchanged.
                    tf_Consume_Card_Record.SUBSIDY_ORIGINALAMOUNT = Convert.ToDecimal(subsidy.BALANCE) - totalPrice;
                    tf_Consume_Card_Record.CASH_ORIGINALAMOUNT = Convert.ToDecimal(cash.BALANCE);
                    tf_Consume_Card_Record.SUBSIDY_MONEY = totalPrice;
                    tf_Consume_Card_Record.CASH_MONEY = 0;

                }
            }
            tf_Consume_Card_Record.PAY_REMARK = "消费(" + CashRegisterVariable.tf_Store_Record.STORE_NAME + ") 折扣:" + discount.ToString("0.0");
            // Rounded to one decimal after the split, so the split uses the unrounded sum of the
            // rounded lines.
            totalPrice = Convert.ToDecimal(totalPrice.ToString("0.0"));
            tf_Consume_Card_Record.CCR_MONEY = totalPrice;
            tf_Consume_Order_Record.COR_MONERY = totalPrice;


            tf_Consume_Order_Record.COR_AMOUNT = totalNumber;
            // Packs all records, copied into new lists, with the discount and the member for the
            // caller.
            lineCardResp lineCardResp = new lineCardResp();
            lineCardResp.tf_Consume_Card_Record = tf_Consume_Card_Record;
            lineCardResp.tf_Consume_Order_Record = tf_Consume_Order_Record;
            lineCardResp.tf_Consume_Details_Records = new List<tf_consume_details_record>();
            foreach (var item in tf_Consume_Details_Records)
            {
                lineCardResp.tf_Consume_Details_Records.Add(item);
            }
            lineCardResp.tf_Member_Account_Records = new List<tf_member_account_record>();
            foreach (var item in tf_Member_Account_Records)
            {
                lineCardResp.tf_Member_Account_Records.Add(item);
            }
            // The discount is returned so PaySuccess prints the same rate.
            lineCardResp.discount = discount;
            lineCardResp.tf_Memberinfo = tf_Memberinfo;
            return lineCardResp;
        }

        /// <summary>
        /// 线上支付
        /// </summary>
        /// <param name="cardNo"></param>
        /// <returns></returns>
        public lineCardResp OncheckCard(string cardNo)
        {
            // Builds the online member-card payment records without checking balances locally; the
            // server decides whether the card can pay. Returns null with a tip when the card,
            // member or needed member type is missing.
            tf_consume_card_record tf_Consume_Card_Record = new tf_consume_card_record();
            tf_consume_order_record tf_Consume_Order_Record = new tf_consume_order_record();
            // 这个订单支付过商品的记录
            List<tf_consume_details_record> tf_Consume_Details_Records = new List<tf_consume_details_record>();
            // 全部金额
            List<tf_member_account_record> tf_Member_Account_Records = new List<tf_member_account_record>();
            tf_memberinfo tf_Memberinfo = new tf_memberinfo();
            cashRegister.tips = "会员卡支付中...";
            // Only the card's existence is checked here; status checks are left to the server.
            tf_cardinfo tf_Cardinfo = SqlDbHelper.GetData<tf_cardinfo>(string.Format("select * from tf_cardinfo where IC_ID='{0}'", MySqlHelper.EscapeString(cardNo)));
            if (tf_Cardinfo == null)
            {
                cashRegister.tips = "该会员不存在";
                return null;
            }
            // The member row is needed for MI_TYPE.
            tf_memberinfo memberinfo = SqlDbHelper.GetData<tf_memberinfo>(string.Format("select * from tf_memberinfo where MI_ID='{0}'", tf_Cardinfo.MI_ID));
            if (memberinfo == null)
            {
                cashRegister.tips = "系统内部错误";
                return null;
            }
            // Loaded before the discount choice; only DISCOUNT_TYPE "1" requires it.
            member_type_record member_Type_Record = SqlDbHelper.GetData<member_type_record>(string.Format("select * from member_type_record  where SEQNO='{0}'", memberinfo.MI_TYPE));
            // 写入本消费单到DB
            MyRandom myRandom = new MyRandom();
            //应收账款的生成规则为：应收账款＝价目折扣率乘以应收销售额乘以消费折扣
            double discount = 1;
            // Member-type pricing uses the member type's rate, e.g. 85 gives 0.85.
            if (CashRegisterVariable.tf_Discount_Record.DISCOUNT_TYPE == "1")
            {
                // Without a member type row, a member-type discount cannot be computed.
                if (member_Type_Record == null)
                {
                    cashRegister.tips = "系统内部错误";
                    return null;
                }
                discount = Convert.ToDouble(member_Type_Record.DISCOUNT_RATE) / 100;
            }
            else if (CashRegisterVariable.tf_Discount_Record.DISCOUNT_TYPE == "0")
            {
                // Store-wide pricing uses the configured rate.
                discount = Convert.ToDouble(CashRegisterVariable.tf_Discount_Record.DISCOUNT_RATE_C1) / 100;
            }
            // Always a fresh order ID; if the server does not reply, the caller passes this ID to
            // the offline path.
            tf_Consume_Order_Record.COR_ID = myRandom.GetID();
            tf_Consume_Order_Record.CREATETIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            tf_Consume_Order_Record.MACHINE_NO = CashRegisterVariable.tf_Meter_Record.MACHINE_NO;
            tf_Consume_Order_Record.U_ID = CashRegisterVariable.tf_Userinfo.U_ID;
            tf_Consume_Order_Record.ISM_STATUS = "0";
            tf_Consume_Order_Record.STORE_CODE = CashRegisterVariable.tf_Meter_Record.STORE_CODE;
            tf_Consume_Order_Record.CLIENT_CODE = CashRegisterVariable.tf_Meter_Record.CLIENT_CODE;
            tf_Consume_Order_Record.COR_TYPE = "0";
            tf_Consume_Order_Record.COR_STATUS = "0";
            tf_Consume_Order_Record.UPDATETIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            int totalNumber = 0;
            decimal totalPrice = 0;
            foreach (commodities commodities in cashRegister.list)
            {
                if (!commodities.state)
                {
                    tf_consume_details_record tf_Consume_Details_Record = new tf_consume_details_record();
                    tf_Consume_Details_Record.CDR_ID = myRandom.GetID();
                    tf_Consume_Details_Record.COR_ID = tf_Consume_Order_Record.COR_ID;
                    tf_Consume_Details_Record.CREATETIME = tf_Consume_Order_Record.CREATETIME;
                    // Unlike the offline builder, the unit price stored here is the member price
                    // when set.
                    tf_Consume_Details_Record.CDR_UNIT_PRICE = commodities.unitPriceMember == 0 ? commodities.unitPrice.ToString("0.0") : commodities.unitPriceMember.ToString("0.0");
                    tf_Consume_Details_Record.CDR_NUMBER = commodities.number.ToString();
                    // Line amount uses the member price when set, discounted and rounded, e.g. 10
                    // x 0.85 x 1 = 8.5.
                    tf_Consume_Details_Record.CDR_MONEY = commodities.unitPriceMember == 0 ? (commodities.unitPrice * discount * commodities.number).ToString("0.0") : (commodities.unitPriceMember * discount * commodities.number).ToString("0.0");
                    //current商品具体信息
                    tf_Consume_Details_Record.CDR_NO = commodities.CDR_NO;
                    tf_Consume_Details_Record.CDR_TYPE = commodities.type;
                    tf_Consume_Details_Record.ISM_STATUS = "0";
                    tf_Consume_Details_Record.STORE_CODE = CashRegisterVariable.tf_Meter_Record.STORE_CODE;
                    tf_Consume_Details_Record.CLIENT_CODE = CashRegisterVariable.tf_Meter_Record.CLIENT_CODE;
                    tf_Consume_Details_Record.DROP_STATUS = "1";
                    tf_Consume_Details_Record.CHIP_ID = commodities.CHIP_ID;
                    tf_Consume_Details_Records.Add(tf_Consume_Details_Record);
                    totalNumber += commodities.number;
                    totalPrice += Convert.ToDecimal(tf_Consume_Details_Record.CDR_MONEY);
                }
            }
            // The card number is kept on the card record.
            tf_Consume_Card_Record.IC_ID = cardNo;
            tf_Consume_Card_Record.CCR_ID = myRandom.GetID();
            tf_Consume_Card_Record.CREATETIME = tf_Consume_Order_Record.CREATETIME;
            tf_Consume_Card_Record.U_ID = CashRegisterVariable.tf_Userinfo.U_ID;
            tf_Consume_Card_Record.COR_ID = tf_Consume_Order_Record.COR_ID;
            tf_Consume_Card_Record.MACHINE_NO = CashRegisterVariable.tf_Meter_Record.MACHINE_NO;
            tf_Consume_Card_Record.CCR_STATUS = "1";
            tf_Consume_Card_Record.CCR_UPLOAD_STATUS = null;
            tf_Consume_Card_Record.CCR_DATABASE_STATUS = "0";
            tf_Consume_Card_Record.MT_ID = CashRegisterVariable.mealtimes.MT_ID;
            tf_Consume_Card_Record.ISM_STATUS = "0";
            tf_Consume_Card_Record.STORE_CODE = CashRegisterVariable.tf_Meter_Record.STORE_CODE;
            tf_Consume_Card_Record.CLIENT_CODE = CashRegisterVariable.tf_Meter_Record.CLIENT_CODE;
            tf_Consume_Card_Record.ELAPSEDTIME = 0;

            tf_Consume_Card_Record.REFUND_MONEY = 0;
            tf_Consume_Card_Record.REFUND_STATUS = "0";
            tf_Consume_Card_Record.PUSH_REMARK = "0";
            // Pay type "1" is card payment.
            tf_Consume_Card_Record.CCR_PAY_TYPE = "1";
            tf_Consume_Card_Record.DISCOUNT_REMARK = (discount * 100).ToString();
            tf_Consume_Card_Record.MI_ID = tf_Cardinfo.MI_ID;
            tf_Consume_Card_Record.PAY_REMARK = "消费(" + CashRegisterVariable.tf_Store_Record.STORE_NAME + ") 折扣:" + discount.ToString("0.0");
            // One-decimal total, as in the other builders.
            totalPrice = Convert.ToDecimal(totalPrice.ToString("0.0"));
            tf_Consume_Card_Record.CCR_MONEY = totalPrice;
            tf_Consume_Order_Record.COR_MONERY = totalPrice;

            tf_Consume_Order_Record.COR_AMOUNT = totalNumber;
            lineCardResp lineCardResp = new lineCardResp();
            lineCardResp.tf_Consume_Card_Record = tf_Consume_Card_Record;
            lineCardResp.tf_Consume_Order_Record = tf_Consume_Order_Record;
            lineCardResp.tf_Consume_Details_Records = new List<tf_consume_details_record>();
            foreach (var item in tf_Consume_Details_Records)
            {
                lineCardResp.tf_Consume_Details_Records.Add(item);
            }
            // No account rows are loaded here, so this list stays empty.
            lineCardResp.tf_Member_Account_Records = new List<tf_member_account_record>();
            foreach (var item in tf_Member_Account_Records)
            {
                lineCardResp.tf_Member_Account_Records.Add(item);

            }
            lineCardResp.discount = discount;
            lineCardResp.tf_Memberinfo = tf_Memberinfo;
            return lineCardResp;
        }

        /// <summary>
        /// 会员卡线下支付
        /// </summary>
        public void UnlineMembershipCardPayment(string cardNo, string COR_ID = null)
        {
            // Hundredths multiplier for the TCP report, as in CashPay.
            int priceTimes = 100;
            // The builder has set tips for any failure, so a null result just returns.
            lineCardResp lineCardResp = UncheckCard(cardNo, COR_ID);
            if (lineCardResp == null)
            {
                return;
            }
            // The post-payment balances computed by the builder become the new account balances; a
            // missing value counts as 0.
            decimal cash = lineCardResp.tf_Consume_Card_Record.CASH_ORIGINALAMOUNT == null ? 0 : Convert.ToDecimal(lineCardResp.tf_Consume_Card_Record.CASH_ORIGINALAMOUNT);
            decimal subsidy = lineCardResp.tf_Consume_Card_Record.SUBSIDY_ORIGINALAMOUNT == null ? 0 : Convert.ToDecimal(lineCardResp.tf_Consume_Card_Record.SUBSIDY_ORIGINALAMOUNT);
            // The split and balance fields are cleared before saving, so the card record stored
            // holds only the total and the remaining balance.
            lineCardResp.tf_Consume_Card_Record.CCR_BEFOREAMOUNT = null;
            lineCardResp.tf_Consume_Card_Record.CASH_MONEY = null;
            lineCardResp.tf_Consume_Card_Record.SUBSIDY_MONEY = null;
            lineCardResp.tf_Consume_Card_Record.CASH_BEFOREAMOUNT = null;
            lineCardResp.tf_Consume_Card_Record.CASH_ORIGINALAMOUNT = null;
            lineCardResp.tf_Consume_Card_Record.SUBSIDY_BEFOREAMOUNT = null;
            lineCardResp.tf_Consume_Card_Record.SUBSIDY_ORIGINALAMOUNT = null;
            lineCardResp.tf_Consume_Card_Record.CASH_ACCOUNT_ID = null;
            lineCardResp.tf_Consume_Card_Record.SUBSIDY_ACCOUNT_ID = null;
            // The accounts are chosen by type again, so each UPDATE hits the right account
            // regardless of row order.
            tf_member_account_record cashAccount = lineCardResp.tf_Member_Account_Records.FirstOrDefault(x => x.ACCOUNT_TYPE == "0");
            tf_member_account_record subsidyAccount = lineCardResp.tf_Member_Account_Records.FirstOrDefault(x => x.ACCOUNT_TYPE == "1");
            // Each account gets its new balance, the update time and the operator's U_ID.
            string sql = string.Format("update tf_member_account_record set BALANCE='{0}',UPDATETIME='{1}',U_ID='{2}' where ACCOUNT_ID='{3}' and ACCOUNT_TYPE='{4}';", cash, DateTime.Now.ToString(), CashRegisterVariable.tf_Userinfo.U_ID, cashAccount.ACCOUNT_ID, cashAccount.ACCOUNT_TYPE);
            sql += string.Format("update tf_member_account_record set BALANCE='{0}',UPDATETIME='{1}',U_ID='{2}' where ACCOUNT_ID='{3}' and ACCOUNT_TYPE='{4}';", subsidy, DateTime.Now.ToString(), CashRegisterVariable.tf_Userinfo.U_ID, subsidyAccount.ACCOUNT_ID, subsidyAccount.ACCOUNT_TYPE);
            // The account updates and all inserts run as one batch.
            sql += SqlBuilderHelper.InsertSql(lineCardResp.tf_Consume_Card_Record, "tf_consume_card_record");
            sql += SqlBuilderHelper.InsertSql(lineCardResp.tf_Consume_Order_Record, "tf_consume_order_record");
            sql += SqlBuilderHelper.BulkInsertSql(lineCardResp.tf_Consume_Details_Records, "tf_consume_details_record");
            Log.WriteLog("会员卡线下支付:" + sql);
            // Any affected row counts as success.
            if (SqlDbHelper.ExecuteNonQuery(sql) > 0)
            {
                cashRegister.money = "";
                CashRegisterVariable.photoName = lineCardResp.tf_Consume_Card_Record.COR_ID;
                cashRegister.tips = "支付成功";
                cashRegister.number = lineCardResp.tf_Memberinfo.MI_PHONE;
                // The shown balance is the remaining balance the builder computed, e.g. 10.
                cashRegister.balance = Convert.ToDouble(lineCardResp.tf_Consume_Card_Record.CCR_ORIGINALAMOUNT);
                cashRegister.total2 = Convert.ToDouble(lineCardResp.tf_Consume_Card_Record.CCR_MONEY);
                cashRegister.name = lineCardResp.tf_Memberinfo.MI_NAME;
                // Prints and marks lines paid before the TCP notice.
                PaySuccess(lineCardResp.tf_Consume_Card_Record, lineCardResp.discount, lineCardResp.tf_Consume_Order_Record);
                // Stays on the member tab to show the remaining balance.
                cashRegister.tabIndex = 0;

                MobileFacePayResultData mobileFacePayResult = new MobileFacePayResultData();
                mobileFacePayResult.type = "1";
                // Amount and balance go out in hundredths, e.g. 25 becomes 2500 and 10 becomes
                // 1000.
                mobileFacePayResult.amount = Convert.ToInt32(lineCardResp.tf_Consume_Card_Record.CCR_MONEY * priceTimes);
                mobileFacePayResult.balance = Convert.ToInt32(cashRegister.balance* priceTimes);
                // cash_money here is the model's member total, not the computed charge.
                mobileFacePayResult.cash_money = Convert.ToInt32(cashRegister.totalMember * priceTimes);
                mobileFacePayResult.user_name = cashRegister.name;
                var tcp = new TCPHelper();
                Task.Run(() =>
                {
                    tcp.SendPaySuccess(mobileFacePayResult);
                });

            }
            else
            {
                // The failure notice is sent on this thread, unlike the success notice.
                TCPHelper tcp = new TCPHelper();
                tcp.SendPayFail("支付失败");
                cashRegister.money = "";
                cashRegister.tips = "支付失败";
                cashRegister.giveChange = 0;
                // The shown balance goes back to the balances read before the payment.
                cashRegister.balance = Convert.ToDouble(cashAccount.BALANCE) + Convert.ToDouble(subsidyAccount.BALANCE);
            }
        }


        /// <summary>
        /// 会员卡线上支付
        /// </summary>
        public void OnlineMembershipCardPayment(string cardNo)
        {
            // Hundredths multiplier for the TCP report.
            int priceTimes = 100;
            lineCardResp lineCardResp = OncheckCard(cardNo);
            if (lineCardResp == null)
            {
                return;
            }
            // The split and balance fields are cleared before the records go to the server.
            lineCardResp.tf_Consume_Card_Record.CCR_BEFOREAMOUNT = null;
            lineCardResp.tf_Consume_Card_Record.CASH_MONEY = null;
            lineCardResp.tf_Consume_Card_Record.SUBSIDY_MONEY = null;
            lineCardResp.tf_Consume_Card_Record.CASH_BEFOREAMOUNT = null;
            lineCardResp.tf_Consume_Card_Record.CASH_ORIGINALAMOUNT = null;
            lineCardResp.tf_Consume_Card_Record.SUBSIDY_BEFOREAMOUNT = null;
            lineCardResp.tf_Consume_Card_Record.SUBSIDY_ORIGINALAMOUNT = null;
            lineCardResp.tf_Consume_Card_Record.CASH_ACCOUNT_ID = null;
            lineCardResp.tf_Consume_Card_Record.SUBSIDY_ACCOUNT_ID = null;
            // The request carries the card record, the order and every detail record.
            onlineReq onlineReq = new onlineReq();
            onlineReq.tf_consume_card_record = lineCardResp.tf_Consume_Card_Record;
            onlineReq.tf_consume_order_record = lineCardResp.tf_Consume_Order_Record;
            foreach (var item in lineCardResp.tf_Consume_Details_Records)
            {
                onlineReq.tf_consume_details_record.Add(item);
            }
            // Sent as a form field named data holding JSON.
            string postdata = "data=" + Json.ObjectToJson(onlineReq);
            string url = CashRegisterVariable.tf_Meter_Config_Record.SERVER_IP + ":" + CashRegisterVariable.tf_Meter_Config_Record.SERVER_PORT + "/k-occ/consume/online";
            // Start time for the round trip that becomes ELAPSEDTIME.
            DateTime UtcNowTime = DateTime.UtcNow;
            HttpHelper httpHelper = new HttpHelper();
            string json = httpHelper.PostUrl(url, postdata);
            // A null reply means the server did not answer.
            if (json == null)
            {
                // Falls back to offline payment with the same order ID, so both paths use one
                // order number.
                UnlineMembershipCardPayment(cardNo, lineCardResp.tf_Consume_Order_Record.COR_ID);
                return;
            }
            // A reply that does not parse gives an error tip without a local record.
            onlineResp onlineResp = Json.JsonToObject<onlineResp>(json);
            if (onlineResp == null)
            {
                cashRegister.tips = "json格式有误，请联系管理员查看日志";
                return;
            }
            if (onlineResp.code == "0000")
            {
                // ELAPSEDTIME is seconds times 100, e.g. a 1.23 s round trip stores 123.
                TimeSpan timeSpan = DateTime.UtcNow - UtcNowTime;
                lineCardResp.tf_Consume_Card_Record.ELAPSEDTIME = Convert.ToInt32(timeSpan.TotalSeconds * 100);
                // ISM_STATUS "1" keeps this record out of the pending-upload count in OneSecond.
                lineCardResp.tf_Consume_Card_Record.ISM_STATUS = "1";
                onlineAccount cashAccount = onlineResp.data.account.FirstOrDefault(x => x.ACCOUNT_TYPE == "0");
                onlineAccount subsidyAccount = onlineResp.data.account.FirstOrDefault(x => x.ACCOUNT_TYPE == "1");
                // The remaining balance is the first two accounts in the reply added together.
                lineCardResp.tf_Consume_Card_Record.CCR_ORIGINALAMOUNT = ChangeToDecimal(onlineResp.data.account[0].BALANCE) + ChangeToDecimal(onlineResp.data.account[1].BALANCE);
                // Local account rows are updated to the balances the server returned.
                string sql = string.Format("update tf_member_account_record set BALANCE='{0}',UPDATETIME='{1}',U_ID='{2}' where ACCOUNT_ID='{3}' and ACCOUNT_TYPE='{4}';", cashAccount.BALANCE, DateTime.Now.ToString(), CashRegisterVariable.tf_Userinfo.U_ID, cashAccount.ACCOUNT_ID, cashAccount.ACCOUNT_TYPE);
                sql += string.Format("update tf_member_account_record set BALANCE='{0}',UPDATETIME='{1}',U_ID='{2}' where ACCOUNT_ID='{3}' and ACCOUNT_TYPE='{4}';", subsidyAccount.BALANCE, DateTime.Now.ToString(), CashRegisterVariable.tf_Userinfo.U_ID, subsidyAccount.ACCOUNT_ID, subsidyAccount.ACCOUNT_TYPE);
                sql += SqlBuilderHelper.InsertSql(lineCardResp.tf_Consume_Card_Record, "tf_consume_card_record");
                sql += SqlBuilderHelper.InsertSql(lineCardResp.tf_Consume_Order_Record, "tf_consume_order_record");
                sql += SqlBuilderHelper.BulkInsertSql(lineCardResp.tf_Consume_Details_Records, "tf_consume_details_record");
                Log.WriteLog("会员卡线上支付:" + sql);
                // The batch is repeated until a call reports a nonzero count; the calling thread
                // stays in this loop until then.
                while (SqlDbHelper.ExecuteNonQuery(sql) == 0)
                {
                }
                cashRegister.money = "";
                CashRegisterVariable.photoName = lineCardResp.tf_Consume_Card_Record.COR_ID;
                // The flag in the reply selects the overdraft success message instead of the plain
                // one.
                if (onlineResp.operateFilg)
                {
                    cashRegister.tips = "余额不足，透支支付成功，请及时充值";
                }
                else
                {
                    cashRegister.tips = "支付成功";
                }
                // Name, phone and balance are taken from the first account entry in the reply.
                cashRegister.balance = Convert.ToDouble(onlineResp.data.account[0].BALANCE) + Convert.ToDouble(onlineResp.data.account[1].BALANCE);
                cashRegister.number = onlineResp.data.account[0].MI_PHONE;
                cashRegister.name = onlineResp.data.account[0].MI_NAME;
                cashRegister.total2 = Convert.ToDouble(onlineResp.cardJson.CCR_MONEY);
                cashRegister.tabIndex = 0;

                MobileFacePayResultData mobileFacePayResult = new MobileFacePayResultData();
                mobileFacePayResult.type = "1";
                // Here amount and cash_money both come from total2, the server's charged amount,
                // in hundredths.
                mobileFacePayResult.amount = Convert.ToInt32(cashRegister.total2* priceTimes);
                mobileFacePayResult.balance = Convert.ToInt32(cashRegister.balance* priceTimes);
                mobileFacePayResult.cash_money = Convert.ToInt32(cashRegister.total2* priceTimes);
                mobileFacePayResult.user_name = cashRegister.name;
                var tcp = new TCPHelper();
                Task.Run(() =>
                {
                    tcp.SendPaySuccess(mobileFacePayResult);
                });

                // PaySuccess runs after the local write and after the notice is queued.
                PaySuccess(lineCardResp.tf_Consume_Card_Record, lineCardResp.discount, lineCardResp.tf_Consume_Order_Record);
            }
            else if (onlineResp.code == "0073")
            {
                // On this reply code the failure is reported, and the current balances are fetched
                // so the local rows and the screen can show why the card cannot pay.
                TCPHelper tcp = new TCPHelper();
                tcp.SendPayFail(onlineResp.msg);
                // The same member-info URL as OnGetinfo.
                url = string.Format("{0}/k-occ/member/info/{1}/{2}/icId/{3}", CashRegisterVariable.tf_Meter_Config_Record.SERVER_IP + ":" + CashRegisterVariable.tf_Meter_Config_Record.SERVER_PORT, CashRegisterVariable.store_Config.CLIENT_CODE, CashRegisterVariable.store_Config.STORE_CODE, cardNo);
                json = httpHelper.GetUrl(url);
                if (json == null)
                {
                    cashRegister.money = "";
                    cashRegister.tips = "请重试";
                    return;
                }
                infoResp resp = Json.JsonToObject<infoResp>(json);
                if (resp == null)
                {
                    cashRegister.tips = "json格式有误，请联系管理员查看日志";
                    return;
                }
                // On success the local rows are brought in line with the server.
                if (resp.code == "0000")
                {
                    Account cashAccount = resp.data.account.FirstOrDefault(x => x.ACCOUNT_TYPE == "0");
                    Account subsidyAccount = resp.data.account.FirstOrDefault(x => x.ACCOUNT_TYPE == "1");
                    // Both account types must be in the reply.
                    if (cashAccount == null || subsidyAccount == null)
                    {
                        cashRegister.tips = "系统内部异常";
                        return;
                    }
                    // Overwrites both local balances with the server's values; the affected-row
                    // count is not checked here.
                    string sql = string.Format("update tf_member_account_record set BALANCE='{0}',UPDATETIME='{1}',U_ID='{2}' where ACCOUNT_ID='{3}' and ACCOUNT_TYPE='{4}';", cashAccount.BALANCE, DateTime.Now.ToString(), CashRegisterVariable.tf_Userinfo.U_ID, cashAccount.ACCOUNT_ID, cashAccount.ACCOUNT_TYPE);
                    sql += string.Format("update tf_member_account_record set BALANCE='{0}',UPDATETIME='{1}',U_ID='{2}' where ACCOUNT_ID='{3}' and ACCOUNT_TYPE='{4}';", subsidyAccount.BALANCE, DateTime.Now.ToString(), CashRegisterVariable.tf_Userinfo.U_ID, subsidyAccount.ACCOUNT_ID, subsidyAccount.ACCOUNT_TYPE);
                    SqlDbHelper.ExecuteNonQuery(sql);
                    cashRegister.number = resp.data.member.MI_PHONE;
                    cashRegister.balance = Convert.ToDouble(cashAccount.BALANCE) + Convert.ToDouble(subsidyAccount.BALANCE);
                    cashRegister.name = resp.data.member.MI_NAME;
                    // Shows insufficient balance on the member tab.
                    cashRegister.tips = "余额不足";
                    cashRegister.tabIndex = 0;
                }
                else
                {
                    cashRegister.money = "";
                    // A failed info call shows the payment reply's message.
                    cashRegister.tips = onlineResp.msg;
                }
            }
            else
            {
                // Any other reply code shows the server message and reports failure.
                cashRegister.money = "";
                cashRegister.tips = onlineResp.msg;

                // Failure is reported on this thread.
                TCPHelper tcp = new TCPHelper();
                tcp.SendPayFail(onlineResp.msg);
            }
        }
        #endregion

        #region 扫码支付

        /// <summary>
        /// Pays WeChat or Alipay codes through the server's reverse-scan call, then stores the
        /// order in every outcome: CCR_STATUS "1" on success, "0" on timeout or refusal. The
        /// database write blocks until it reports rows.
        /// </summary>
        public void Scanpay(string code)
        {
            int priceTimes = 100;
            MainViewModel MainView = ServiceLocator.Current.GetInstance<MainViewModel>();
            // No network means no scan payment.
            if (!MainView.main.networkState)
            {
                cashRegister.tips = "请检查网络设置";
                return;
            }
            // Codes starting "13" are treated as WeChat, others as Alipay; the same test sets the
            // pay type below.
            cashRegister.tips = code.Substring(0, 2) == "13" ? "微信支付中..." : "支付宝支付中...";
            // Store discount only when DISCOUNT_TYPE is "0".
            double discount = CashRegisterVariable.tf_Discount_Record.DISCOUNT_TYPE == "0" ? Convert.ToDouble(CashRegisterVariable.tf_Discount_Record.DISCOUNT_RATE_C1) / 100 : 1;
            double totalPrice = 0;
            // The charge comes from the lines' subtotals times the discount, summed unrounded,
            // e.g. 22.5 x 0.9 + 10 x 0.9 = 29.25.
            foreach (commodities commodities in cashRegister.list)
            {
                if (!commodities.state)
                {
                    totalPrice += commodities.subtotal * discount;
                }
            }
            scanReq scanReq = new scanReq();
            MyRandom myRandom = new MyRandom();
            HttpHelper httpHelper = new HttpHelper();
            scanReq.clientCode = CashRegisterVariable.tf_Meter_Record.CLIENT_CODE;
            scanReq.storeCode = CashRegisterVariable.tf_Meter_Record.STORE_CODE;
            scanReq.authCode = code;
            // The amount is sent with one decimal.
            scanReq.transamt = totalPrice.ToString("0.0");
            scanReq.requestNum = myRandom.GetID();
            // The request JSON is appended to the URL as the data parameter.
            string url = CashRegisterVariable.tf_Meter_Config_Record.SERVER_IP + ":" + CashRegisterVariable.tf_Meter_Config_Record.SERVER_PORT + "/k-occ/pay/reverse/scan?data=";
            url += Json.ObjectToJson(scanReq);
            // A null or empty reply leaves jObject null, which counts as timeout below.
            string json = httpHelper.PostUrl(url);
            JObject jObject = null;
            if (!string.IsNullOrEmpty(json))
            {
                jObject = Json.JsonToObject<JObject>(json);
            }
            // 写入本消费单到DB
            tf_consume_order_record tf_Consume_Order_Record = new tf_consume_order_record();
            // The order ID equals the request number, so the local order matches the server
            // request.
            tf_Consume_Order_Record.COR_ID = scanReq.requestNum;

            tf_Consume_Order_Record.CREATETIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            tf_Consume_Order_Record.MACHINE_NO = CashRegisterVariable.tf_Meter_Record.MACHINE_NO;
            // The order amount is the rounded amount that was sent.
            tf_Consume_Order_Record.COR_MONERY = Convert.ToDecimal(scanReq.transamt);
            tf_Consume_Order_Record.U_ID = CashRegisterVariable.tf_Userinfo.U_ID;
            tf_Consume_Order_Record.ISM_STATUS = "0";
            tf_Consume_Order_Record.STORE_CODE = CashRegisterVariable.tf_Meter_Record.STORE_CODE;
            tf_Consume_Order_Record.CLIENT_CODE = CashRegisterVariable.tf_Meter_Record.CLIENT_CODE;
            tf_Consume_Order_Record.COR_TYPE = "0";
            tf_Consume_Order_Record.COR_STATUS = "0";
            tf_Consume_Order_Record.UPDATETIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            int totalNumber = 0;
            List<tf_consume_details_record> tf_Consume_Details_Records = new List<tf_consume_details_record>();
            foreach (commodities commodities in cashRegister.list)
            {
                if (!commodities.state)
                {
                    tf_consume_details_record tf_Consume_Details_Record = new tf_consume_details_record();
                    tf_Consume_Details_Record.CDR_ID = myRandom.GetID();
                    tf_Consume_Details_Record.COR_ID = tf_Consume_Order_Record.COR_ID;
                    tf_Consume_Details_Record.CREATETIME = tf_Consume_Order_Record.CREATETIME;
                    tf_Consume_Details_Record.CDR_UNIT_PRICE = commodities.unitPrice.ToString("0.0");
                    tf_Consume_Details_Record.CDR_NUMBER = commodities.number.ToString();
                    // Details use the normal unit price and discount, not the member price.
                    tf_Consume_Details_Record.CDR_MONEY = (commodities.unitPrice * discount * commodities.number).ToString("0.0");
                    //current商品具体信息
                    tf_Consume_Details_Record.CDR_NO = commodities.CDR_NO;
                    tf_Consume_Details_Record.CDR_TYPE = commodities.type;
                    tf_Consume_Details_Record.ISM_STATUS = "0";
                    tf_Consume_Details_Record.STORE_CODE = CashRegisterVariable.tf_Meter_Record.STORE_CODE;
                    tf_Consume_Details_Record.CLIENT_CODE = CashRegisterVariable.tf_Meter_Record.CLIENT_CODE;
                    tf_Consume_Details_Record.DROP_STATUS = "1";
                    tf_Consume_Details_Record.CHIP_ID = commodities.CHIP_ID;
                    tf_Consume_Details_Records.Add(tf_Consume_Details_Record);
                    totalNumber += commodities.number;
                }
            }
            tf_Consume_Order_Record.COR_AMOUNT = totalNumber;
            tf_consume_card_record tf_Consume_Card_Record = new tf_consume_card_record();
            tf_Consume_Card_Record.CCR_ID = myRandom.GetID();
            //当前余额 自己抵扣完余额
            tf_Consume_Card_Record.CCR_ORIGINALAMOUNT = 0;
            // Card record amount equals the amount sent.
            tf_Consume_Card_Record.CCR_MONEY = Convert.ToDecimal(scanReq.transamt);
            tf_Consume_Card_Record.CREATETIME = tf_Consume_Order_Record.CREATETIME;
            tf_Consume_Card_Record.U_ID = CashRegisterVariable.tf_Userinfo.U_ID;
            tf_Consume_Card_Record.COR_ID = tf_Consume_Order_Record.COR_ID;
            tf_Consume_Card_Record.MACHINE_NO = CashRegisterVariable.tf_Meter_Record.MACHINE_NO;
            tf_Consume_Card_Record.CCR_UPLOAD_STATUS = null;
            tf_Consume_Card_Record.CCR_DATABASE_STATUS = "0";
            tf_Consume_Card_Record.MT_ID = CashRegisterVariable.mealtimes.MT_ID;
            tf_Consume_Card_Record.ISM_STATUS = "0";
            tf_Consume_Card_Record.STORE_CODE = CashRegisterVariable.tf_Meter_Record.STORE_CODE;
            tf_Consume_Card_Record.CLIENT_CODE = CashRegisterVariable.tf_Meter_Record.CLIENT_CODE;
            tf_Consume_Card_Record.ELAPSEDTIME = 0;
            tf_Consume_Card_Record.REFUND_MONEY = 0;
            tf_Consume_Card_Record.REFUND_STATUS = "0";
            tf_Consume_Card_Record.PUSH_REMARK = "0";
            tf_Consume_Card_Record.DISCOUNT_REMARK = (discount * 100).ToString();
            // "2" for WeChat, "3" for Alipay, matching the prefix test above.
            tf_Consume_Card_Record.CCR_PAY_TYPE = code.Substring(0, 2) == "13" ? "2" : "3";
            tf_Consume_Card_Record.PAY_REMARK = "消费(" + CashRegisterVariable.tf_Store_Record.STORE_NAME + ") 折扣:" + discount.ToString("0.0");
            string sql = "";
            if (jObject == null)
            {
                // Timeout is saved with CCR_STATUS "0", which the upload count ignores.
                tf_Consume_Card_Record.CCR_STATUS = "0";
                sql += SqlBuilderHelper.InsertSql(tf_Consume_Card_Record, "tf_consume_card_record");
                sql += SqlBuilderHelper.InsertSql(tf_Consume_Order_Record, "tf_consume_order_record");
                sql += SqlBuilderHelper.BulkInsertSql(tf_Consume_Details_Records, "tf_consume_details_record");
                //关键代码阻塞
                while (SqlDbHelper.ExecuteNonQuery(sql) == 0)
                {
                }
                // The lines stay unpaid, so the customer can pay another way.
                cashRegister.tips = "支付超时";
                cashRegister.netReceipts =cashRegister.receivable;
                cashRegister.giveChange = 0;
            }
            else
            {
                // The reply code is read as text; "0000" means success.
                if (jObject["code"] + "" == "0000")
                {
                    // Success goes back to the input tab.
                    cashRegister.tabIndex = 2;
                    tf_Consume_Card_Record.CCR_STATUS = "1";
                    sql += SqlBuilderHelper.InsertSql(tf_Consume_Card_Record, "tf_consume_card_record");
                    sql += SqlBuilderHelper.InsertSql(tf_Consume_Order_Record, "tf_consume_order_record");
                    sql += SqlBuilderHelper.BulkInsertSql(tf_Consume_Details_Records, "tf_consume_details_record");
                    // Lines are marked paid before the records are written.
                    PaySuccess(tf_Consume_Card_Record, discount, tf_Consume_Order_Record);
                    //关键代码阻塞
                    while (SqlDbHelper.ExecuteNonQuery(sql) == 0)
                    {
                    }
                    CashRegisterVariable.photoName = tf_Consume_Card_Record.COR_ID;
                    cashRegister.tips = "支付成功";
                    cashRegister.total2 = Convert.ToDouble(tf_Consume_Card_Record.CCR_MONEY);
                    cashRegister.netReceipts = cashRegister.receivable;
                    cashRegister.giveChange = 0;

                    MobileFacePayResultData mobileFacePayResult = new MobileFacePayResultData();
                    mobileFacePayResult.type = code.Substring(0, 2) == "13" ? "2" : "3";
                    mobileFacePayResult.amount =Convert.ToInt32( tf_Consume_Card_Record.CCR_MONEY * priceTimes);
                    mobileFacePayResult.balance = 0;
                    mobileFacePayResult.cash_money = mobileFacePayResult.amount;
                    mobileFacePayResult.user_name = null;
                    var tcp = new TCPHelper();
                    Task.Run(() =>
                    {
                        tcp.SendPaySuccess(mobileFacePayResult);
                    });
                }
                else
                {
                    // A refused payment is saved with status "0".
                    tf_Consume_Card_Record.CCR_STATUS = "0";
                    sql += SqlBuilderHelper.InsertSql(tf_Consume_Card_Record, "tf_consume_card_record");
                    sql += SqlBuilderHelper.InsertSql(tf_Consume_Order_Record, "tf_consume_order_record");
                    sql += SqlBuilderHelper.BulkInsertSql(tf_Consume_Details_Records, "tf_consume_details_record");
                    //关键代码阻塞
                    while (SqlDbHelper.ExecuteNonQuery(sql) == 0)
                    {
                    }
                    // Shows the server's message.
                    cashRegister.tips = jObject["msg"] + "";
                    cashRegister.netReceipts = cashRegister.receivable;
                    cashRegister.giveChange = 0;
                }
            }
        }



        /// <summary>
        /// 指定员工支付
        /// </summary>
        /// <param name="code"></param>
        public void Scanpay_PX(string code)
        {
            // Trainee staff payment: the QR code and unpaid lines go to the server, and the order
            // is saved locally in every outcome, with CCR_STATUS "1" only on success.
            int priceTimes = 100;
            MainViewModel MainView = ServiceLocator.Current.GetInstance<MainViewModel>();
            if (!MainView.main.networkState)
            {
                cashRegister.tips = "请检查网络设置";
                return;
            }
            cashRegister.tips = "培训人员支付中...";
            // No discount for this payment type.
            double discount = 1;
            double totalPrice = 0;
            foreach (commodities commodities in cashRegister.list)
            {
                if (!commodities.state)
                {
                    totalPrice += commodities.subtotal * discount;
                }
            }
            MyRandom myRandom = new MyRandom();
            HttpHelper httpHelper = new HttpHelper();
            TrainReq trainReq = new TrainReq();
            // URL-encoded "@" characters in the scanned code are restored before sending.
            code = code.Replace("%40", "@");
            trainReq.QRCODE_URL = code;
            // Amount with one decimal, e.g. 29.5 becomes "29.5".
            trainReq.TRAIN_MONEY = totalPrice.ToString("0.0");
            trainReq.commodity = new List<CommodityItem>();
            // Each unpaid line is listed with ID, name and unit price.
            foreach (commodities comm in cashRegister.list)
            {
                CommodityItem citem = new CommodityItem();
                if (!comm.state)
                {
                    citem.CI_ID = comm.CDR_NO;
                    citem.CI_NAME = comm.tradeName;
                    citem.CI_PRICE = comm.unitPrice.ToString("0.0");
                    trainReq.commodity.Add(citem);
                }
            }
            // Posts to the train decrypt endpoint.
            string url = CashRegisterVariable.tf_Meter_Config_Record.SERVER_IP + ":" + CashRegisterVariable.tf_Meter_Config_Record.SERVER_PORT + "/k-occ/wechat/public/decrypt/train/decrypt";
            string postData = Json.ObjectToJson(trainReq);

            // A null or empty reply leaves trainResp null, which counts as timeout below.
            string json = httpHelper.PostUrlJson(url, postData);
            TrainResp trainResp = null;
            if (!string.IsNullOrEmpty(json))
            {
                trainResp = Json.JsonToObject<TrainResp>(json);
            }
            // 写入本消费单到DB
            tf_consume_order_record tf_Consume_Order_Record = new tf_consume_order_record();
            // A fresh order ID, not tied to the request.
            tf_Consume_Order_Record.COR_ID = myRandom.GetID();

            tf_Consume_Order_Record.CREATETIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            tf_Consume_Order_Record.MACHINE_NO = CashRegisterVariable.tf_Meter_Record.MACHINE_NO;
            tf_Consume_Order_Record.COR_MONERY = Convert.ToDecimal(trainReq.TRAIN_MONEY);
            tf_Consume_Order_Record.U_ID = CashRegisterVariable.tf_Userinfo.U_ID;
            tf_Consume_Order_Record.ISM_STATUS = "0";
            tf_Consume_Order_Record.STORE_CODE = CashRegisterVariable.tf_Meter_Record.STORE_CODE;
            tf_Consume_Order_Record.CLIENT_CODE = CashRegisterVariable.tf_Meter_Record.CLIENT_CODE;
            tf_Consume_Order_Record.COR_TYPE = "0";
            tf_Consume_Order_Record.COR_STATUS = "0";
            tf_Consume_Order_Record.UPDATETIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            int totalNumber = 0;
            List<tf_consume_details_record> tf_Consume_Details_Records = new List<tf_consume_details_record>();
            foreach (commodities commodities in cashRegister.list)
            {
                if (!commodities.state)
                {
                    tf_consume_details_record tf_Consume_Details_Record = new tf_consume_details_record();
                    tf_Consume_Details_Record.CDR_ID = myRandom.GetID();
                    tf_Consume_Details_Record.COR_ID = tf_Consume_Order_Record.COR_ID;
                    tf_Consume_Details_Record.CREATETIME = tf_Consume_Order_Record.CREATETIME;
                    tf_Consume_Details_Record.CDR_UNIT_PRICE = commodities.unitPrice.ToString("0.0");
                    tf_Consume_Details_Record.CDR_NUMBER = commodities.number.ToString();
                    tf_Consume_Details_Record.CDR_MONEY = (commodities.unitPrice * discount * commodities.number).ToString("0.0");
                    //current商品具体信息
                    tf_Consume_Details_Record.CDR_NO = commodities.CDR_NO;
                    tf_Consume_Details_Record.CDR_TYPE = commodities.type;
                    tf_Consume_Details_Record.ISM_STATUS = "0";
                    tf_Consume_Details_Record.STORE_CODE = CashRegisterVariable.tf_Meter_Record.STORE_CODE;
                    tf_Consume_Details_Record.CLIENT_CODE = CashRegisterVariable.tf_Meter_Record.CLIENT_CODE;
                    tf_Consume_Details_Record.DROP_STATUS = "1";
                    tf_Consume_Details_Record.CHIP_ID = commodities.CHIP_ID;
                    tf_Consume_Details_Records.Add(tf_Consume_Details_Record);
                    totalNumber += commodities.number;
                }
            }
            tf_Consume_Order_Record.COR_AMOUNT = totalNumber;

            tf_consume_card_record tf_Consume_Card_Record = new tf_consume_card_record();
            tf_Consume_Card_Record.CCR_ID = myRandom.GetID();
            //当前余额 自己抵扣完余额
            tf_Consume_Card_Record.CCR_ORIGINALAMOUNT = 0;
            tf_Consume_Card_Record.CCR_MONEY = Convert.ToDecimal(trainReq.TRAIN_MONEY);
            tf_Consume_Card_Record.CREATETIME = tf_Consume_Order_Record.CREATETIME;
            tf_Consume_Card_Record.U_ID = CashRegisterVariable.tf_Userinfo.U_ID;
            tf_Consume_Card_Record.COR_ID = tf_Consume_Order_Record.COR_ID;
            tf_Consume_Card_Record.MACHINE_NO = CashRegisterVariable.tf_Meter_Record.MACHINE_NO;
            tf_Consume_Card_Record.CCR_UPLOAD_STATUS = null;
            tf_Consume_Card_Record.CCR_DATABASE_STATUS = "0";
            tf_Consume_Card_Record.MT_ID = CashRegisterVariable.mealtimes.MT_ID;
            tf_Consume_Card_Record.ISM_STATUS = "0";
            tf_Consume_Card_Record.STORE_CODE = CashRegisterVariable.tf_Meter_Record.STORE_CODE;
            tf_Consume_Card_Record.CLIENT_CODE = CashRegisterVariable.tf_Meter_Record.CLIENT_CODE;
            tf_Consume_Card_Record.ELAPSEDTIME = 0;

            tf_Consume_Card_Record.REFUND_MONEY = 0;
            tf_Consume_Card_Record.REFUND_STATUS = "0";
            tf_Consume_Card_Record.PUSH_REMARK = "0";
            tf_Consume_Card_Record.DISCOUNT_REMARK = (discount * 100).ToString();
            // Pay type "8" marks trainee payment.
            tf_Consume_Card_Record.CCR_PAY_TYPE = "8";
            tf_Consume_Card_Record.PAY_REMARK = "消费(" + CashRegisterVariable.tf_Store_Record.STORE_NAME + ") 折扣:" + discount.ToString("0.0");
            string sql = "";
            // No reply: status "0" and a timeout tip.
            if (trainResp == null)
            {
                tf_Consume_Card_Record.CCR_STATUS = "0";
                sql += SqlBuilderHelper.InsertSql(tf_Consume_Card_Record, "tf_consume_card_record");
                sql += SqlBuilderHelper.InsertSql(tf_Consume_Order_Record, "tf_consume_order_record");
                sql += SqlBuilderHelper.BulkInsertSql(tf_Consume_Details_Records, "tf_consume_details_record");
                //关键代码阻塞
                while (SqlDbHelper.ExecuteNonQuery(sql) == 0)
                {
                }
                cashRegister.tips = "支付超时";
                cashRegister.netReceipts = cashRegister.receivable;
                cashRegister.giveChange = 0;
            }
            else
            {
                // "0000" means success.
                if (trainResp.code.ToString() == "0000")
                {
                    // Shows the member tab with the payer's name.
                    cashRegister.tabIndex = 0;
                    tf_Consume_Card_Record.CCR_STATUS = "1";
                    sql += SqlBuilderHelper.InsertSql(tf_Consume_Card_Record, "tf_consume_card_record");
                    sql += SqlBuilderHelper.InsertSql(tf_Consume_Order_Record, "tf_consume_order_record");
                    sql += SqlBuilderHelper.BulkInsertSql(tf_Consume_Details_Records, "tf_consume_details_record");
                    PaySuccess(tf_Consume_Card_Record, discount, tf_Consume_Order_Record);
                    //关键代码阻塞
                    while (SqlDbHelper.ExecuteNonQuery(sql) == 0)
                    {
                    }
                    CashRegisterVariable.photoName = tf_Consume_Card_Record.COR_ID;
                    cashRegister.tips = "支付成功";
                    cashRegister.name = trainResp.data.MI_NAME;
                    // The balance field shows the amount paid.
                    cashRegister.balance = totalPrice;
                    cashRegister.total2 = Convert.ToDouble(tf_Consume_Card_Record.CCR_MONEY);
                    cashRegister.netReceipts = cashRegister.receivable;
                    cashRegister.giveChange = 0;
                    MobileFacePayResultData mobileFacePayResult = new MobileFacePayResultData();
                    // Reported with type "2" and no balance.
                    mobileFacePayResult.type = "2";
                    mobileFacePayResult.amount = Convert.ToInt32(tf_Consume_Card_Record.CCR_MONEY* priceTimes);
                    mobileFacePayResult.balance = 0;
                    mobileFacePayResult.cash_money = mobileFacePayResult.amount;
                    mobileFacePayResult.user_name = null;
                    var tcp = new TCPHelper();
                    Task.Run(() =>
                    {
                        tcp.SendPaySuccess(mobileFacePayResult);
                    });
                }
                else
                {
                    tf_Consume_Card_Record.CCR_STATUS = "0";
                    sql += SqlBuilderHelper.InsertSql(tf_Consume_Card_Record, "tf_consume_card_record");
                    sql += SqlBuilderHelper.InsertSql(tf_Consume_Order_Record, "tf_consume_order_record");
                    sql += SqlBuilderHelper.BulkInsertSql(tf_Consume_Details_Records, "tf_consume_details_record");
                    //关键代码阻塞
                    while (SqlDbHelper.ExecuteNonQuery(sql) == 0)
                    {
                    }
                    // A refusal shows the server's message.
                    cashRegister.tips = trainResp.msg + "";
                    cashRegister.netReceipts = cashRegister.receivable;
                    cashRegister.giveChange = 0;
                }
            }
        }


        /// <summary>
        /// 会员缓存
        /// </summary>
        private List<tf_memberinfo> Memberinfos { get; set; }
        /// <summary>
        /// Finds the member whose ID matches a ZF code by hashing member IDs, since the code
        /// carries a hash rather than the ID. Returns null for codes that do not match the pattern
        /// or when no member matches.
        /// </summary>
        private tf_memberinfo GetMemberForCode(string code)
        {
            // The first group is greedy, so it takes everything up to the last underscore, e.g.
            // "ZF_abc_def_1" gives "abc_def".
            Regex reg = new Regex(@"ZF_(.*)_.*$");
            Match m = reg.Match(code);
            if (!m.Success) return null;

            string cardMd5 = m.Groups[1].Value.ToLower();
            // The member table is loaded once into the cache and reused while it is not empty;
            // members added later are not seen until the cache is empty.
            if (Memberinfos == null || Memberinfos.Count == 0)
            {
                string sqlText = string.Format(@"select * from tf_memberinfo");
                Memberinfos = SqlDbHelper.GetList<tf_memberinfo>(sqlText);
            }
            foreach (var member in Memberinfos)
            {
                // Each member ID plus a fixed suffix is hashed with MD5 and compared in lower case
                // with the code's group.
                if (Md5.Encrypt32(member.MI_ID+"<MEMBER_CODE_SALT>").ToLower() ==cardMd5)
                {
                    return member;
                }
            }

            // No member matched.
            return null;
        }

        /// <summary>
        /// 检测企业微信收款码
        /// </summary>
        /// <param name="Code"></param>
        /// <returns></returns>
        public lineCardResp UncheckScanpay_ZFCode(string Code, string COR_ID = null)
        {
            // Offline builder for ZF codes. It matches the member through GetMemberForCode, then
            // follows the same checks and cash/subsidy split as UncheckCard. It sets tips and
            // returns null on failure.
            tf_consume_card_record tf_Consume_Card_Record = new tf_consume_card_record();

            tf_consume_order_record tf_Consume_Order_Record = new tf_consume_order_record();
            // 这个订单支付过商品的记录
            List<tf_consume_details_record> tf_Consume_Details_Records = new List<tf_consume_details_record>();
            // 全部金额
            List<tf_member_account_record> tf_Member_Account_Records = new List<tf_member_account_record>();
            tf_memberinfo tf_Memberinfo = new tf_memberinfo();
            //折扣
            double discount = 1;
            // Both discount types use the store rate here, unlike UncheckCard.
            if (CashRegisterVariable.tf_Discount_Record.DISCOUNT_TYPE == "0" || CashRegisterVariable.tf_Discount_Record.DISCOUNT_TYPE == "1")
            {
                discount = Convert.ToDouble(CashRegisterVariable.tf_Discount_Record.DISCOUNT_RATE_C1) / 100;
            }

            // Sets an in-progress tip for the duration of the check.
            cashRegister.tips = "扫码支付中...";
            //检测签名
            tf_Memberinfo = GetMemberForCode(Code);
            // An unmatched code is shown as an internal error.
            if (tf_Memberinfo == null)
            {
                cashRegister.tips = "系统内部错误";
                return null;
            }
            if (tf_Memberinfo.MI_STATUS == "1")
            {
                cashRegister.tips = "该会员已注销";
                return null;
            }
            cashRegister.number = tf_Memberinfo.MI_PHONE;
            cashRegister.name = tf_Memberinfo.MI_NAME;
            // The member's accounts are looked up by the matched member ID.
            tf_Member_Account_Records = SqlDbHelper.GetList<tf_member_account_record>(string.Format("select * from tf_member_account_record where MI_ID='{0}'", tf_Memberinfo.MI_ID));
            if (tf_Member_Account_Records == null)
            {
                cashRegister.tips = "系统内部错误";
                return null;
            }
            // Two account rows expected; otherwise a message box.
            if (tf_Member_Account_Records.Count != 2)
            {
                MessageBox.Show("数据有误");
                return null;
            }
            if (tf_Member_Account_Records[0].ACCOUNT_STATUS != "0")
            {
                cashRegister.tips = tf_Member_Account_Records[0].ACCOUNT_STATUS == "1" ? "账户被冻结" : "账户被注销";
                return null;
            }
            double balance = Convert.ToDouble(tf_Member_Account_Records[0].BALANCE) + Convert.ToDouble(tf_Member_Account_Records[1].BALANCE);
            // Balance is compared with the model's member total.
            if (balance < cashRegister.totalMember)
            {
                cashRegister.money = "";
                cashRegister.number = tf_Memberinfo.MI_PHONE;
                cashRegister.balance = balance;
                cashRegister.name = tf_Memberinfo.MI_NAME;
                cashRegister.tips = "余额不足";
                cashRegister.tabIndex = 0;
                return null;
            }
            if (CashRegisterVariable.store_Config == null)
            {
                cashRegister.tips = "店铺未配置";
                return null;
            }
            tf_member_account_record cash = tf_Member_Account_Records.FirstOrDefault(x => x.ACCOUNT_TYPE == "0");
            tf_member_account_record subsidy = tf_Member_Account_Records.FirstOrDefault(x => x.ACCOUNT_TYPE == "1");
            // 判断哪个账户有钱

            if (cash == null || subsidy == null)
            {
                cashRegister.tips = "系统内部错误";
                return null;
            }
            // 写入本消费单到DB
            MyRandom myRandom = new MyRandom();

            // Reuses a passed order ID, or makes a new one.
            tf_Consume_Order_Record.COR_ID = COR_ID == null ? myRandom.GetID() : COR_ID;
            tf_Consume_Order_Record.CREATETIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            tf_Consume_Order_Record.MACHINE_NO = CashRegisterVariable.tf_Meter_Record.MACHINE_NO;
            tf_Consume_Order_Record.U_ID = CashRegisterVariable.tf_Userinfo.U_ID;
            tf_Consume_Order_Record.ISM_STATUS = "0";
            tf_Consume_Order_Record.STORE_CODE = CashRegisterVariable.tf_Meter_Record.STORE_CODE;
            tf_Consume_Order_Record.CLIENT_CODE = CashRegisterVariable.tf_Meter_Record.CLIENT_CODE;
            tf_Consume_Order_Record.COR_TYPE = "0";
            tf_Consume_Order_Record.COR_STATUS = "0";
            tf_Consume_Order_Record.UPDATETIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            int totalNumber = 0;
            decimal totalPrice = 0;
            foreach (commodities commodities in cashRegister.list)
            {
                if (!commodities.state)
                {
                    tf_consume_details_record tf_Consume_Details_Record = new tf_consume_details_record();
                    tf_Consume_Details_Record.CDR_ID = myRandom.GetID();
                    tf_Consume_Details_Record.COR_ID = tf_Consume_Order_Record.COR_ID;
                    tf_Consume_Details_Record.CREATETIME = tf_Consume_Order_Record.CREATETIME;
                    tf_Consume_Details_Record.CDR_UNIT_PRICE = commodities.unitPrice.ToString("0.0");
                    tf_Consume_Details_Record.CDR_NUMBER = commodities.number.ToString();
                    // Member price when set, discounted, rounded to one decimal.
                    tf_Consume_Details_Record.CDR_MONEY = commodities.unitPriceMember == 0 ? (commodities.unitPrice * discount * commodities.number).ToString("0.0") : (commodities.unitPriceMember * discount * commodities.number).ToString("0.0");
                    tf_Consume_Details_Record.CDR_NO = commodities.CDR_NO;
                    tf_Consume_Details_Record.CDR_TYPE = commodities.type;
                    tf_Consume_Details_Record.ISM_STATUS = "0";
                    tf_Consume_Details_Record.STORE_CODE = CashRegisterVariable.tf_Meter_Record.STORE_CODE;
                    tf_Consume_Details_Record.CLIENT_CODE = CashRegisterVariable.tf_Meter_Record.CLIENT_CODE;
                    tf_Consume_Details_Record.DROP_STATUS = "1";
                    tf_Consume_Details_Record.CHIP_ID = commodities.CHIP_ID;

                    tf_Consume_Details_Records.Add(tf_Consume_Details_Record);

                    totalNumber += commodities.number;
                    totalPrice += Convert.ToDecimal(tf_Consume_Details_Record.CDR_MONEY);
                }
            }
            // The whole scanned code is stored as the card number.
            tf_Consume_Card_Record.IC_ID = Code;
            tf_Consume_Card_Record.CCR_ID = myRandom.GetID();
            //当前余额 查询到余额 用余额减去支付金额
            tf_Consume_Card_Record.CCR_ORIGINALAMOUNT = Convert.ToDecimal(cash.BALANCE) + Convert.ToDecimal(subsidy.BALANCE) - totalPrice;
            tf_Consume_Card_Record.CREATETIME = tf_Consume_Order_Record.CREATETIME;
            tf_Consume_Card_Record.U_ID = CashRegisterVariable.tf_Userinfo.U_ID;
            tf_Consume_Card_Record.COR_ID = tf_Consume_Order_Record.COR_ID;
            tf_Consume_Card_Record.MACHINE_NO = CashRegisterVariable.tf_Meter_Record.MACHINE_NO;
            tf_Consume_Card_Record.CCR_STATUS = "1";
            tf_Consume_Card_Record.CCR_UPLOAD_STATUS = null;
            tf_Consume_Card_Record.CCR_DATABASE_STATUS = "0";
            tf_Consume_Card_Record.MI_ID = tf_Memberinfo.MI_ID;
            tf_Consume_Card_Record.MT_ID = CashRegisterVariable.mealtimes.MT_ID;
            tf_Consume_Card_Record.ISM_STATUS = "0";
            tf_Consume_Card_Record.STORE_CODE = CashRegisterVariable.tf_Meter_Record.STORE_CODE;
            tf_Consume_Card_Record.CLIENT_CODE = CashRegisterVariable.tf_Meter_Record.CLIENT_CODE;
            tf_Consume_Card_Record.ELAPSEDTIME = 0;

            tf_Consume_Card_Record.REFUND_MONEY = 0;
            tf_Consume_Card_Record.REFUND_STATUS = "0";
            tf_Consume_Card_Record.PUSH_REMARK = "0";
            tf_Consume_Card_Record.CASH_ACCOUNT_ID = cash.ACCOUNT_ID;
            tf_Consume_Card_Record.SUBSIDY_ACCOUNT_ID = subsidy.ACCOUNT_ID;
            tf_Consume_Card_Record.CCR_PAY_TYPE = "1";//0=现金支付，1=卡支付，2=微信支付，3支付宝支付，5储值卡支付，6钱包余额支付,8=培训人员支付
            tf_Consume_Card_Record.DISCOUNT_REMARK = (discount * 100).ToString();
            // Same split rule as UncheckCard: STORE_TYPE "0" charges cash first, otherwise subsidy
            // first.
            if (CashRegisterVariable.store_Config.STORE_TYPE == "0")
            {
                if (Convert.ToDecimal(cash.BALANCE) < totalPrice)
                {
                    tf_Consume_Card_Record.CASH_ORIGINALAMOUNT = 0;
                    tf_Consume_Card_Record.SUBSIDY_ORIGINALAMOUNT = Convert.ToDecimal(cash.BALANCE) + Convert.ToDecimal(subsidy.BALANCE) - totalPrice;
                    tf_Consume_Card_Record.CASH_MONEY = Convert.ToDecimal(cash.BALANCE);
                    tf_Consume_Card_Record.SUBSIDY_MONEY = Convert.ToDecimal(subsidy.BALANCE) - tf_Consume_Card_Record.SUBSIDY_ORIGINALAMOUNT;
                }
                else
                {
                    tf_Consume_Card_Record.CASH_ORIGINALAMOUNT = Convert.ToDecimal(cash.BALANCE) - totalPrice;
                    tf_Consume_Card_Record.SUBSIDY_ORIGINALAMOUNT = Convert.ToDecimal(subsidy.BALANCE);
                    tf_Consume_Card_Record.CASH_MONEY = totalPrice;
                    tf_Consume_Card_Record.SUBSIDY_MONEY = 0;

                }
            }
            else
            {
                //有漏斗门的店铺 优先自补扣
                if (Convert.ToDecimal(subsidy.BALANCE) < totalPrice)
                {
                    tf_Consume_Card_Record.SUBSIDY_ORIGINALAMOUNT = 0;
                    tf_Consume_Card_Record.CASH_ORIGINALAMOUNT = Convert.ToDecimal(cash.BALANCE) + Convert.ToDecimal(subsidy.BALANCE) - totalPrice;
                    tf_Consume_Card_Record.CASH_MONEY = Convert.ToDecimal(cash.BALANCE) - tf_Consume_Card_Record.CASH_ORIGINALAMOUNT;
                    tf_Consume_Card_Record.SUBSIDY_MONEY = Convert.ToDecimal(subsidy.BALANCE);
                }
                else
                {
                    tf_Consume_Card_Record.SUBSIDY_ORIGINALAMOUNT = Convert.ToDecimal(subsidy.BALANCE) - totalPrice;
                    tf_Consume_Card_Record.CASH_ORIGINALAMOUNT = Convert.ToDecimal(cash.BALANCE);
                    tf_Consume_Card_Record.SUBSIDY_MONEY = totalPrice;
                    tf_Consume_Card_Record.CASH_MONEY = 0;

                }
            }
            tf_Consume_Card_Record.PAY_REMARK = "消费(" + CashRegisterVariable.tf_Store_Record.STORE_NAME + ") 折扣:" + discount.ToString("0.0");
            // One-decimal total after the split.
            totalPrice = Convert.ToDecimal(totalPrice.ToString("0.0"));
            tf_Consume_Card_Record.CCR_MONEY = totalPrice;
            tf_Consume_Order_Record.COR_MONERY = totalPrice;


            tf_Consume_Order_Record.COR_AMOUNT = totalNumber;
            lineCardResp lineCardResp = new lineCardResp();
            lineCardResp.tf_Consume_Card_Record = tf_Consume_Card_Record;
            lineCardResp.tf_Consume_Order_Record = tf_Consume_Order_Record;
            lineCardResp.tf_Consume_Details_Records = new List<tf_consume_details_record>();
            foreach (var item in tf_Consume_Details_Records)
            {
                lineCardResp.tf_Consume_Details_Records.Add(item);
            }
            lineCardResp.tf_Member_Account_Records = new List<tf_member_account_record>();
            foreach (var item in tf_Member_Account_Records)
            {
                lineCardResp.tf_Member_Account_Records.Add(item);

            }
            lineCardResp.discount = discount;
            lineCardResp.tf_Memberinfo = tf_Memberinfo;
            return lineCardResp;
        }





        /// <summary>
        /// 扫码线下支付 企业微信收款码
        /// </summary>
        /// <param name="Code"></param>
        public void UnlineScanpay_ZF(string Code, string COR_ID = null)
        {
            // Saves an offline ZF payment the same way UnlineMembershipCardPayment saves a card
            // payment.
            int priceTimes = 100;
            lineCardResp lineCardResp = UncheckScanpay_ZFCode(Code, COR_ID);
            if (lineCardResp == null)
            {
                return;
            }
            // Post-payment balances become the new account balances; missing values count as 0.
            decimal cash = lineCardResp.tf_Consume_Card_Record.CASH_ORIGINALAMOUNT == null ? 0 : Convert.ToDecimal(lineCardResp.tf_Consume_Card_Record.CASH_ORIGINALAMOUNT);
            decimal subsidy = lineCardResp.tf_Consume_Card_Record.SUBSIDY_ORIGINALAMOUNT == null ? 0 : Convert.ToDecimal(lineCardResp.tf_Consume_Card_Record.SUBSIDY_ORIGINALAMOUNT);
            lineCardResp.tf_Consume_Card_Record.CCR_BEFOREAMOUNT = null;
            lineCardResp.tf_Consume_Card_Record.CASH_MONEY = null;
            lineCardResp.tf_Consume_Card_Record.SUBSIDY_MONEY = null;
            lineCardResp.tf_Consume_Card_Record.CASH_BEFOREAMOUNT = null;
            lineCardResp.tf_Consume_Card_Record.CASH_ORIGINALAMOUNT = null;
            lineCardResp.tf_Consume_Card_Record.SUBSIDY_BEFOREAMOUNT = null;
            lineCardResp.tf_Consume_Card_Record.SUBSIDY_ORIGINALAMOUNT = null;
            lineCardResp.tf_Consume_Card_Record.CASH_ACCOUNT_ID = null;
            lineCardResp.tf_Consume_Card_Record.SUBSIDY_ACCOUNT_ID = null;
            tf_member_account_record cashAccount = lineCardResp.tf_Member_Account_Records.FirstOrDefault(x => x.ACCOUNT_TYPE == "0");
            tf_member_account_record subsidyAccount = lineCardResp.tf_Member_Account_Records.FirstOrDefault(x => x.ACCOUNT_TYPE == "1");
            // Updates both accounts and inserts the records in one batch.
            string sql = string.Format("update tf_member_account_record set BALANCE='{0}',UPDATETIME='{1}',U_ID='{2}' where ACCOUNT_ID='{3}' and ACCOUNT_TYPE='{4}';", cash, DateTime.Now.ToString(), CashRegisterVariable.tf_Userinfo.U_ID, cashAccount.ACCOUNT_ID, cashAccount.ACCOUNT_TYPE);
            sql += string.Format("update tf_member_account_record set BALANCE='{0}',UPDATETIME='{1}',U_ID='{2}' where ACCOUNT_ID='{3}' and ACCOUNT_TYPE='{4}';", subsidy, DateTime.Now.ToString(), CashRegisterVariable.tf_Userinfo.U_ID, subsidyAccount.ACCOUNT_ID, subsidyAccount.ACCOUNT_TYPE);
            sql += SqlBuilderHelper.InsertSql(lineCardResp.tf_Consume_Card_Record, "tf_consume_card_record");
            sql += SqlBuilderHelper.InsertSql(lineCardResp.tf_Consume_Order_Record, "tf_consume_order_record");
            sql += SqlBuilderHelper.BulkInsertSql(lineCardResp.tf_Consume_Details_Records, "tf_consume_details_record");
            Log.WriteLog("扫码线下支付:" + sql);
            // Any affected row is success.
            if (SqlDbHelper.ExecuteNonQuery(sql) > 0)
            {
                cashRegister.money = "";
                CashRegisterVariable.photoName = lineCardResp.tf_Consume_Card_Record.COR_ID;
                cashRegister.tips = "支付成功";
                cashRegister.number = lineCardResp.tf_Memberinfo.MI_PHONE;
                cashRegister.balance = Convert.ToDouble(lineCardResp.tf_Consume_Card_Record.CCR_ORIGINALAMOUNT);
                cashRegister.total2 = Convert.ToDouble(lineCardResp.tf_Consume_Card_Record.CCR_MONEY);
                cashRegister.name = lineCardResp.tf_Memberinfo.MI_NAME;
                PaySuccess(lineCardResp.tf_Consume_Card_Record, lineCardResp.discount, lineCardResp.tf_Consume_Order_Record);
                cashRegister.tabIndex = 0;

                MobileFacePayResultData mobileFacePayResult = new MobileFacePayResultData();
                mobileFacePayResult.type = "1";
                mobileFacePayResult.amount = Convert.ToInt32(lineCardResp.tf_Consume_Card_Record.CCR_MONEY* priceTimes);
                mobileFacePayResult.balance = Convert.ToInt32(cashRegister.balance* priceTimes);
                // cash_money uses the model's member total.
                mobileFacePayResult.cash_money = Convert.ToInt32(cashRegister.totalMember * priceTimes);
                mobileFacePayResult.user_name = cashRegister.name;
                var tcp = new TCPHelper();
                Task.Run(() =>
                {
                    tcp.SendPaySuccess(mobileFacePayResult);
                });

            }
            else
            {
                // Failure is reported on this thread and the old balance is shown again.
                TCPHelper tcp = new TCPHelper();
                tcp.SendPayFail("支付失败");
                cashRegister.money = "";
                cashRegister.tips = "支付失败";
                cashRegister.giveChange = 0;
                cashRegister.balance = Convert.ToDouble(cashAccount.BALANCE) + Convert.ToDouble(subsidyAccount.BALANCE);
            }
        }


        /// <summary>
        /// Asks the server whether a ZF code is acceptable before Scanpay_ZF charges it. It returns
        /// false with a tip on no network, no reply, an unreadable reply or a refusal.
        /// </summary>
        public bool Checked_ZF(string code)
        {

            MainViewModel MainView = ServiceLocator.Current.GetInstance<MainViewModel>();
            // Without network nothing is checked.
            if (!MainView.main.networkState)
            {
                cashRegister.tips = "请检查网络设置";
                return false;
            }

            string url = CashRegisterVariable.tf_Meter_Config_Record.SERVER_IP + ":" + CashRegisterVariable.tf_Meter_Config_Record.SERVER_PORT + "/k-occ/wechat/public/decrypt/judge/qrcode";
            HttpHelper httpHelper = new HttpHelper();
            // The code is placed in a JSON body by string concatenation.
            string postData = "{\"QRCODE_URL\":\"" + code + "\"}";
            string json = httpHelper.PostUrlJson(url, postData);
            // A null reply asks the user to retry.
            if (json == null)
            {
                cashRegister.money = "";
                cashRegister.tips = "请重试";
                return false;
            }
            qrcodeCheckResp resp = Json.JsonToObject<qrcodeCheckResp>(json);
            if (resp == null)
            {
                cashRegister.tips = "查询会员ID异常";
                return false;
            }

            // true only when the server returns result true.
            if (resp.result)
            {
                return true;
            }

            // Otherwise the server's message becomes the tip.
            cashRegister.tips = resp.msg;
            return false;
        }

        /// <summary>
        /// 企业微信收款码
        /// </summary>
        /// <param name="code"></param>
        public void Scanpay_ZF(string code)
        {
            // Online ZF payment: builds the complete records and sends them with the code to the
            // server, then saves them locally in every outcome and, on success, updates local
            // balances from the reply.
            int priceTimes = 100;
            MainViewModel MainView = ServiceLocator.Current.GetInstance<MainViewModel>();
            if (!MainView.main.networkState)
            {
                cashRegister.tips = "请检查网络设置";
                return;
            }
            cashRegister.tips = "企业微信收款码支付中...";
            // No discount for this type.
            double discount = 1;
            double totalPrice = 0;
            foreach (commodities commodities in cashRegister.list)
            {
                if (!commodities.state)
                {
                    totalPrice += commodities.subtotal * discount;
                }
            }
            MyRandom myRandom = new MyRandom();
            tf_consume_order_record tf_Consume_Order_Record = new tf_consume_order_record();
            tf_Consume_Order_Record.COR_ID = myRandom.GetID();

            tf_Consume_Order_Record.CREATETIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            tf_Consume_Order_Record.MACHINE_NO = CashRegisterVariable.tf_Meter_Record.MACHINE_NO;
            // The order amount is the line subtotals summed and rounded to one decimal.
            tf_Consume_Order_Record.COR_MONERY = Convert.ToDecimal(totalPrice.ToString("0.0"));
            tf_Consume_Order_Record.U_ID = CashRegisterVariable.tf_Userinfo.U_ID;
            tf_Consume_Order_Record.ISM_STATUS = "0";
            tf_Consume_Order_Record.STORE_CODE = CashRegisterVariable.tf_Meter_Record.STORE_CODE;
            tf_Consume_Order_Record.CLIENT_CODE = CashRegisterVariable.tf_Meter_Record.CLIENT_CODE;
            tf_Consume_Order_Record.COR_TYPE = "0";
            tf_Consume_Order_Record.COR_STATUS = "0";
            tf_Consume_Order_Record.UPDATETIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // Columns with no value here are set to empty or zero, so every field of the records
            // has a value when serialized for the server.
            tf_Consume_Order_Record.DESK_NO = "";
            tf_Consume_Order_Record.EATTIME = "";            
            tf_Consume_Order_Record.COR_AMOUNT = 0;
            tf_Consume_Order_Record.ADDR_ID = 0;

            int totalNumber = 0;
            List<tf_consume_details_record> tf_Consume_Details_Records = new List<tf_consume_details_record>();
            foreach (commodities commodities in cashRegister.list)
            {
                if (!commodities.state)
                {
                    tf_consume_details_record tf_Consume_Details_Record = new tf_consume_details_record();
                    tf_Consume_Details_Record.CDR_ID = myRandom.GetID();
                    tf_Consume_Details_Record.COR_ID = tf_Consume_Order_Record.COR_ID;
                    tf_Consume_Details_Record.CREATETIME = tf_Consume_Order_Record.CREATETIME;
                    tf_Consume_Details_Record.CDR_UNIT_PRICE = commodities.unitPrice.ToString("0.0");
                    tf_Consume_Details_Record.CDR_NUMBER = commodities.number.ToString();
                    tf_Consume_Details_Record.CDR_MONEY = (commodities.unitPrice * discount * commodities.number).ToString("0.0");
                    //current商品具体信息
                    tf_Consume_Details_Record.CDR_NO = commodities.CDR_NO;
                    tf_Consume_Details_Record.CDR_TYPE = commodities.type;
                    tf_Consume_Details_Record.ISM_STATUS = "0";
                    tf_Consume_Details_Record.STORE_CODE = CashRegisterVariable.tf_Meter_Record.STORE_CODE;
                    tf_Consume_Details_Record.CLIENT_CODE = CashRegisterVariable.tf_Meter_Record.CLIENT_CODE;
                    tf_Consume_Details_Record.DROP_STATUS = "1";
                    // Detail records for this path carry an empty chip ID.
                    tf_Consume_Details_Record.CHIP_ID = "";
                    tf_Consume_Details_Record.REMARKS = "";
                    tf_Consume_Details_Records.Add(tf_Consume_Details_Record);
                    totalNumber += commodities.number;
                }
            }
            tf_Consume_Order_Record.COR_AMOUNT = totalNumber;

            tf_consume_card_record tf_Consume_Card_Record = new tf_consume_card_record();
            tf_Consume_Card_Record.CCR_ID = myRandom.GetID();
            //当前余额 自己抵扣完余额
            tf_Consume_Card_Record.CCR_ORIGINALAMOUNT = 0;
            tf_Consume_Card_Record.CCR_MONEY = Convert.ToDecimal(totalPrice.ToString("0.0"));
            tf_Consume_Card_Record.CREATETIME = tf_Consume_Order_Record.CREATETIME;
            tf_Consume_Card_Record.U_ID = CashRegisterVariable.tf_Userinfo.U_ID;
            tf_Consume_Card_Record.COR_ID = tf_Consume_Order_Record.COR_ID;
            tf_Consume_Card_Record.MACHINE_NO = CashRegisterVariable.tf_Meter_Record.MACHINE_NO;
            tf_Consume_Card_Record.CCR_UPLOAD_STATUS = "";
            tf_Consume_Card_Record.CCR_DATABASE_STATUS = "0";            
            // Status "1" is set before sending; the branches below set it again for the local
            // copy.
            tf_Consume_Card_Record.CCR_STATUS = "1";
            tf_Consume_Card_Record.MT_ID = CashRegisterVariable.mealtimes.MT_ID;
            tf_Consume_Card_Record.ISM_STATUS = "0";
            tf_Consume_Card_Record.STORE_CODE = CashRegisterVariable.tf_Meter_Record.STORE_CODE;
            tf_Consume_Card_Record.CLIENT_CODE = CashRegisterVariable.tf_Meter_Record.CLIENT_CODE;
            tf_Consume_Card_Record.ELAPSEDTIME = 0;           
            tf_Consume_Card_Record.REFUND_MONEY = 0;
            tf_Consume_Card_Record.REFUND_STATUS = "0";
            tf_Consume_Card_Record.PUSH_REMARK = "0";
            tf_Consume_Card_Record.DISCOUNT_REMARK = (discount * 100).ToString();
            // Pay type "1", as for a card payment.
            tf_Consume_Card_Record.CCR_PAY_TYPE = "1";
            tf_Consume_Card_Record.PAY_REMARK = "消费(" + CashRegisterVariable.tf_Store_Record.STORE_NAME + ") 折扣:" + discount.ToString("0.0");
            // Every remaining field of the card record gets an empty or zero default.
            tf_Consume_Card_Record.IC_SERIAL_NUMBER = "";
            tf_Consume_Card_Record.DISCOUNT_MONEY = decimal.Zero;
            tf_Consume_Card_Record.OPEN_ID = "";
            tf_Consume_Card_Record.TEMPORARY1 = "";
            tf_Consume_Card_Record.TEMPORARY2 = "";
            tf_Consume_Card_Record.TEMPORARY3 = "";
            tf_Consume_Card_Record.TEMPORARY4 = "";
            tf_Consume_Card_Record.CASH_BEFOREAMOUNT = 0;
            tf_Consume_Card_Record.SUBSIDY_BEFOREAMOUNT = 0;
            tf_Consume_Card_Record.CASH_ACCOUNT_ID = "";
            tf_Consume_Card_Record.SUBSIDY_ACCOUNT_ID = "";
            tf_Consume_Card_Record.SUBSIDY_ORIGINALAMOUNT = 0;
            tf_Consume_Card_Record.CASH_ORIGINALAMOUNT = 0;
            tf_Consume_Card_Record.SUBSIDY_MONEY = 0;
            tf_Consume_Card_Record.CASH_MONEY = 0;
            tf_Consume_Card_Record.MI_ID = "";
            tf_Consume_Card_Record.CCR_BEFOREAMOUNT = 0;
            tf_Consume_Card_Record.IC_ID = "";

            HttpHelper httpHelper = new HttpHelper();
            outsourceReq outsourceReq = new outsourceReq();
            // The code is sent as QRCODE_URL with the one-decimal amount.
            outsourceReq.QRCODE_URL = code;
            outsourceReq.TRAIN_MONEY = totalPrice.ToString("0.0");
            outsourceReq.tf_consume_card_record = tf_Consume_Card_Record;
            outsourceReq.tf_consume_order_record = tf_Consume_Order_Record;
            outsourceReq.tf_consume_details_record = tf_Consume_Details_Records;
            // Posts to the outsource decrypt endpoint, the same endpoint Scanpay_WB uses.
            string url = CashRegisterVariable.tf_Meter_Config_Record.SERVER_IP + ":" + CashRegisterVariable.tf_Meter_Config_Record.SERVER_PORT + "/k-occ/wechat/public/decrypt/outsource/decrypt";
            string postData = Json.ObjectToJson(outsourceReq);

            string json = httpHelper.PostUrlJson(url, postData);
            outsourceResp outsourceResp = null;
            if (!string.IsNullOrEmpty(json))
            {
                // Parsing is wrapped here, so an unreadable reply is logged and treated like no
                // reply.
                try
                {
                    outsourceResp = Json.JsonToObject<outsourceResp>(json);
                }
                catch (Exception ex)
                {
                    Log.WriteLog(ex.Message);

                }
            }
            string sql = "";
            // No usable reply: saved with status "0" and a timeout tip.
            if (outsourceResp == null)
            {
                tf_Consume_Card_Record.CCR_STATUS = "0";
                sql += SqlBuilderHelper.InsertSql(tf_Consume_Card_Record, "tf_consume_card_record");
                sql += SqlBuilderHelper.InsertSql(tf_Consume_Order_Record, "tf_consume_order_record");
                sql += SqlBuilderHelper.BulkInsertSql(tf_Consume_Details_Records, "tf_consume_details_record");
                //关键代码阻塞
                while (SqlDbHelper.ExecuteNonQuery(sql) == 0)
                {
                }
                cashRegister.tips = "支付超时";
                cashRegister.netReceipts = cashRegister.receivable;
                cashRegister.giveChange = 0;
            }
            else
            {
                // "0000" means success.
                if (outsourceResp.code.ToString() == "0000")
                {
                    cashRegister.tabIndex = 0;
                    tf_Consume_Card_Record.CCR_STATUS = "1";
                    sql += SqlBuilderHelper.InsertSql(tf_Consume_Card_Record, "tf_consume_card_record");
                    sql += SqlBuilderHelper.InsertSql(tf_Consume_Order_Record, "tf_consume_order_record");
                    sql += SqlBuilderHelper.BulkInsertSql(tf_Consume_Details_Records, "tf_consume_details_record");
                    // Marks lines paid before writing the records.
                    PaySuccess(tf_Consume_Card_Record, discount, tf_Consume_Order_Record);
                    //关键代码阻塞
                    while (SqlDbHelper.ExecuteNonQuery(sql) == 0)
                    {
                    }
                    // Both account types must be in the reply before local balances are updated.
                    outAccount cashAccount = outsourceResp.data.account.FirstOrDefault(x => x.ACCOUNT_TYPE == "0");
                    outAccount subsidyAccount = outsourceResp.data.account.FirstOrDefault(x => x.ACCOUNT_TYPE == "1");
                    if (cashAccount == null || subsidyAccount == null)
                    {
                        cashRegister.tips = "系统内部异常";
                        return;
                    }
                    // The same sql variable is reused for the balance updates after the inserts
                    // have run.
                    sql = "update tf_member_account_record set BALANCE='{0}',UPDATETIME='{1}',U_ID='{2}' where ACCOUNT_ID='{3}' and ACCOUNT_TYPE='{4}';";
                    sql = String.Format(sql, cashAccount.BALANCE, DateTime.Now.ToString(), CashRegisterVariable.tf_Userinfo.U_ID, cashAccount.ACCOUNT_ID, cashAccount.ACCOUNT_TYPE);
                    sql += string.Format("update tf_member_account_record set BALANCE='{0}',UPDATETIME='{1}',U_ID='{2}' where ACCOUNT_ID='{3}' and ACCOUNT_TYPE='{4}';", subsidyAccount.BALANCE, DateTime.Now.ToString(), CashRegisterVariable.tf_Userinfo.U_ID, subsidyAccount.ACCOUNT_ID, subsidyAccount.ACCOUNT_TYPE);
                    SqlDbHelper.ExecuteNonQuery(sql);
                    CashRegisterVariable.photoName = tf_Consume_Card_Record.COR_ID;

                    cashRegister.tips = "支付成功";
                    cashRegister.number = outsourceResp.data.account[0].MI_NO;
                    cashRegister.name = outsourceResp.data.account[0].MI_NAME;
                    // The shown balance is the reply's cash and subsidy balances added.
                    cashRegister.balance = Convert.ToDouble(cashAccount.BALANCE + subsidyAccount.BALANCE);
                    // The charged amount is taken from the card record in the server reply.
                    cashRegister.total2 = Convert.ToDouble(outsourceResp.cardJson.CCR_MONEY);
                    cashRegister.netReceipts = cashRegister.receivable;
                    cashRegister.giveChange = 0;
                    MobileFacePayResultData mobileFacePayResult = new MobileFacePayResultData();
                    mobileFacePayResult.type = "2";
                    mobileFacePayResult.amount = Convert.ToInt32(tf_Consume_Card_Record.CCR_MONEY * priceTimes);
                    mobileFacePayResult.balance = 0;
                    mobileFacePayResult.cash_money = mobileFacePayResult.amount;
                    mobileFacePayResult.user_name = null;
                    var tcp = new TCPHelper();
                    Task.Run(() =>
                    {
                        tcp.SendPaySuccess(mobileFacePayResult);
                    });
                }
                else
                {
                    tf_Consume_Card_Record.CCR_STATUS = "0";
                    sql += SqlBuilderHelper.InsertSql(tf_Consume_Card_Record, "tf_consume_card_record");
                    sql += SqlBuilderHelper.InsertSql(tf_Consume_Order_Record, "tf_consume_order_record");
                    sql += SqlBuilderHelper.BulkInsertSql(tf_Consume_Details_Records, "tf_consume_details_record");
                    //关键代码阻塞
                    while (SqlDbHelper.ExecuteNonQuery(sql) == 0)
                    {
                    }
                    // A refusal shows the server's message.
                    cashRegister.tips = outsourceResp.msg + "";
                    cashRegister.netReceipts = cashRegister.receivable;
                    cashRegister.giveChange = 0;
                }
            }
        }


        /// <summary>
        /// 外包人员
        /// </summary>
        /// <param name="code"></param>
        public void Scanpay_WB(string code)
        {
            // Outsourced staff payment by WB code; same request and save flow as Scanpay_ZF, with
            // pay type "9".
            int priceTimes = 100;
            MainViewModel MainView = ServiceLocator.Current.GetInstance<MainViewModel>();
            if (!MainView.main.networkState)
            {
                cashRegister.tips = "请检查网络设置";
                return;
            }
            cashRegister.tips = "外包人员支付中...";
            // No discount.
            double discount = 1;
            double totalPrice = 0;
            foreach (commodities commodities in cashRegister.list)
            {
                if (!commodities.state)
                {
                    totalPrice += commodities.subtotal * discount;
                }
            }
            MyRandom myRandom = new MyRandom();
            tf_consume_order_record tf_Consume_Order_Record = new tf_consume_order_record();
            tf_Consume_Order_Record.COR_ID = myRandom.GetID();

            tf_Consume_Order_Record.CREATETIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            tf_Consume_Order_Record.MACHINE_NO = CashRegisterVariable.tf_Meter_Record.MACHINE_NO;
            tf_Consume_Order_Record.COR_MONERY = Convert.ToDecimal(totalPrice.ToString("0.0"));
            tf_Consume_Order_Record.U_ID = CashRegisterVariable.tf_Userinfo.U_ID;
            tf_Consume_Order_Record.ISM_STATUS = "0";
            tf_Consume_Order_Record.STORE_CODE = CashRegisterVariable.tf_Meter_Record.STORE_CODE;
            tf_Consume_Order_Record.CLIENT_CODE = CashRegisterVariable.tf_Meter_Record.CLIENT_CODE;
            tf_Consume_Order_Record.COR_TYPE = "0";
            tf_Consume_Order_Record.COR_STATUS = "0";
            tf_Consume_Order_Record.UPDATETIME = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            tf_Consume_Order_Record.DESK_NO = "";
            tf_Consume_Order_Record.EATTIME = "";
            tf_Consume_Order_Record.COR_AMOUNT = 0;
            tf_Consume_Order_Record.ADDR_ID = 0;

            int totalNumber = 0;
            List<tf_consume_details_record> tf_Consume_Details_Records = new List<tf_consume_details_record>();
            foreach (commodities commodities in cashRegister.list)
            {
                if (!commodities.state)
                {
                    tf_consume_details_record tf_Consume_Details_Record = new tf_consume_details_record();
                    tf_Consume_Details_Record.CDR_ID = myRandom.GetID();
                    tf_Consume_Details_Record.COR_ID = tf_Consume_Order_Record.COR_ID;
                    tf_Consume_Details_Record.CREATETIME = tf_Consume_Order_Record.CREATETIME;
                    tf_Consume_Details_Record.CDR_UNIT_PRICE = commodities.unitPrice.ToString("0.0");
                    tf_Consume_Details_Record.CDR_NUMBER = commodities.number.ToString();
                    tf_Consume_Details_Record.CDR_MONEY = (commodities.unitPrice * discount * commodities.number).ToString("0.0");
                    //current商品具体信息
                    tf_Consume_Details_Record.CDR_NO = commodities.CDR_NO;
                    tf_Consume_Details_Record.CDR_TYPE = commodities.type;
                    tf_Consume_Details_Record.ISM_STATUS = "0";
                    tf_Consume_Details_Record.STORE_CODE = CashRegisterVariable.tf_Meter_Record.STORE_CODE;
                    tf_Consume_Details_Record.CLIENT_CODE = CashRegisterVariable.tf_Meter_Record.CLIENT_CODE;
                    tf_Consume_Details_Record.DROP_STATUS = "1";
                    tf_Consume_Details_Record.CHIP_ID = "";
                    tf_Consume_Details_Record.REMARKS = "";
                    tf_Consume_Details_Records.Add(tf_Consume_Details_Record);
                    totalNumber += commodities.number;
                }
            }
            tf_Consume_Order_Record.COR_AMOUNT = totalNumber;

            tf_consume_card_record tf_Consume_Card_Record = new tf_consume_card_record();
            tf_Consume_Card_Record.CCR_ID = myRandom.GetID();
            //当前余额 自己抵扣完余额
            tf_Consume_Card_Record.CCR_ORIGINALAMOUNT = 0;
            tf_Consume_Card_Record.CCR_MONEY = Convert.ToDecimal(totalPrice.ToString("0.0"));
            tf_Consume_Card_Record.CREATETIME = tf_Consume_Order_Record.CREATETIME;
            tf_Consume_Card_Record.U_ID = CashRegisterVariable.tf_Userinfo.U_ID;
            tf_Consume_Card_Record.COR_ID = tf_Consume_Order_Record.COR_ID;
            tf_Consume_Card_Record.MACHINE_NO = CashRegisterVariable.tf_Meter_Record.MACHINE_NO;
            tf_Consume_Card_Record.CCR_UPLOAD_STATUS = "";
            tf_Consume_Card_Record.CCR_DATABASE_STATUS = "0";
            tf_Consume_Card_Record.CCR_STATUS = "1";
            tf_Consume_Card_Record.MT_ID = CashRegisterVariable.mealtimes.MT_ID;
            tf_Consume_Card_Record.ISM_STATUS = "0";
            tf_Consume_Card_Record.STORE_CODE = CashRegisterVariable.tf_Meter_Record.STORE_CODE;
            tf_Consume_Card_Record.CLIENT_CODE = CashRegisterVariable.tf_Meter_Record.CLIENT_CODE;
            tf_Consume_Card_Record.ELAPSEDTIME = 0;
            tf_Consume_Card_Record.REFUND_MONEY = 0;
            tf_Consume_Card_Record.REFUND_STATUS = "0";
            tf_Consume_Card_Record.PUSH_REMARK = "0";
            tf_Consume_Card_Record.DISCOUNT_REMARK = (discount * 100).ToString();
            // Pay type "9" marks this staff payment.
            tf_Consume_Card_Record.CCR_PAY_TYPE = "9";
            tf_Consume_Card_Record.PAY_REMARK = "消费(" + CashRegisterVariable.tf_Store_Record.STORE_NAME + ") 折扣:" + discount.ToString("0.0");
            tf_Consume_Card_Record.IC_SERIAL_NUMBER = "";
            tf_Consume_Card_Record.DISCOUNT_MONEY = decimal.Zero;
            tf_Consume_Card_Record.OPEN_ID = "";
            tf_Consume_Card_Record.TEMPORARY1 = "";
            tf_Consume_Card_Record.TEMPORARY2 = "";
            tf_Consume_Card_Record.TEMPORARY3 = "";
            tf_Consume_Card_Record.TEMPORARY4 = "";
            tf_Consume_Card_Record.CASH_BEFOREAMOUNT = 0;
            tf_Consume_Card_Record.SUBSIDY_BEFOREAMOUNT = 0;
            tf_Consume_Card_Record.CASH_ACCOUNT_ID = "";
            tf_Consume_Card_Record.SUBSIDY_ACCOUNT_ID = "";
            tf_Consume_Card_Record.SUBSIDY_ORIGINALAMOUNT = 0;
            tf_Consume_Card_Record.CASH_ORIGINALAMOUNT = 0;
            tf_Consume_Card_Record.SUBSIDY_MONEY = 0;
            tf_Consume_Card_Record.CASH_MONEY = 0;
            tf_Consume_Card_Record.MI_ID = "";
            tf_Consume_Card_Record.CCR_BEFOREAMOUNT = 0;
            tf_Consume_Card_Record.IC_ID = "";

            HttpHelper httpHelper = new HttpHelper();
            outsourceReq outsourceReq = new outsourceReq();
            // URL-encoded "@" and "/" in the code are restored before sending.
            code = code.Replace("%40", "@");
            code = code.Replace("%2F", "/");
            outsourceReq.QRCODE_URL = code;
            outsourceReq.TRAIN_MONEY = totalPrice.ToString("0.0");
            outsourceReq.tf_consume_card_record = tf_Consume_Card_Record;
            outsourceReq.tf_consume_order_record = tf_Consume_Order_Record;
            outsourceReq.tf_consume_details_record = tf_Consume_Details_Records;
            string url = CashRegisterVariable.tf_Meter_Config_Record.SERVER_IP + ":" + CashRegisterVariable.tf_Meter_Config_Record.SERVER_PORT + "/k-occ/wechat/public/decrypt/outsource/decrypt";
            string postData = Json.ObjectToJson(outsourceReq);

            string json = httpHelper.PostUrlJson(url, postData);
            outsourceResp outsourceResp = null;
            // Parsed without a try block here, unlike Scanpay_ZF.
            if (!string.IsNullOrEmpty(json))
            {
                outsourceResp = Json.JsonToObject<outsourceResp>(json);
            }
            string sql = "";
            if (outsourceResp == null)
            {
                tf_Consume_Card_Record.CCR_STATUS = "0";
                sql += SqlBuilderHelper.InsertSql(tf_Consume_Card_Record, "tf_consume_card_record");
                sql += SqlBuilderHelper.InsertSql(tf_Consume_Order_Record, "tf_consume_order_record");
                sql += SqlBuilderHelper.BulkInsertSql(tf_Consume_Details_Records, "tf_consume_details_record");
                //关键代码阻塞
                while (SqlDbHelper.ExecuteNonQuery(sql) == 0)
                {
                }
                cashRegister.tips = "支付超时";
                cashRegister.netReceipts = cashRegister.receivable;
                cashRegister.giveChange = 0;
            }
            else
            {
                if (outsourceResp.code.ToString() == "0000")
                {
                    cashRegister.tabIndex = 0;
                    tf_Consume_Card_Record.CCR_STATUS = "1";
                    sql += SqlBuilderHelper.InsertSql(tf_Consume_Card_Record, "tf_consume_card_record");
                    sql += SqlBuilderHelper.InsertSql(tf_Consume_Order_Record, "tf_consume_order_record");
                    sql += SqlBuilderHelper.BulkInsertSql(tf_Consume_Details_Records, "tf_consume_details_record");
                    PaySuccess(tf_Consume_Card_Record, discount, tf_Consume_Order_Record);
                    //关键代码阻塞
                    while (SqlDbHelper.ExecuteNonQuery(sql) == 0)
                    {
                    }
                    CashRegisterVariable.photoName = tf_Consume_Card_Record.COR_ID;

                    // Both account types are needed for the local balance update.
                    outAccount cashAccount = outsourceResp.data.account.FirstOrDefault(x => x.ACCOUNT_TYPE == "0");
                    outAccount subsidyAccount = outsourceResp.data.account.FirstOrDefault(x => x.ACCOUNT_TYPE == "1");
                    if (cashAccount == null || subsidyAccount == null)
                    {
                        cashRegister.tips = "系统内部异常";
                        return;
                    }
                    // The sql variable is reused for the balance updates.
                    sql = "update tf_member_account_record set BALANCE='{0}',UPDATETIME='{1}',U_ID='{2}' where ACCOUNT_ID='{3}' and ACCOUNT_TYPE='{4}';";
                    sql = String.Format(sql, cashAccount.BALANCE, DateTime.Now.ToString(), CashRegisterVariable.tf_Userinfo.U_ID, cashAccount.ACCOUNT_ID, cashAccount.ACCOUNT_TYPE);
                    
                    sql += string.Format("update tf_member_account_record set BALANCE='{0}',UPDATETIME='{1}',U_ID='{2}' where ACCOUNT_ID='{3}' and ACCOUNT_TYPE='{4}';", subsidyAccount.BALANCE, DateTime.Now.ToString(), CashRegisterVariable.tf_Userinfo.U_ID, subsidyAccount.ACCOUNT_ID, subsidyAccount.ACCOUNT_TYPE);

                    SqlDbHelper.ExecuteNonQuery(sql);
                    CashRegisterVariable.photoName = tf_Consume_Card_Record.COR_ID;
                    cashRegister.tips = "支付成功";
                    cashRegister.number = outsourceResp.data.account[0].MI_NO;
                    cashRegister.name = outsourceResp.data.account[0].MI_NAME;
                    // The balance field shows the charged amount from the reply.
                    cashRegister.balance = Convert.ToDouble(outsourceResp.cardJson.CCR_MONEY);
                    cashRegister.netReceipts = cashRegister.receivable;
                    cashRegister.total2 = Convert.ToDouble(outsourceResp.cardJson.CCR_MONEY);
                    cashRegister.giveChange = 0;

                    MobileFacePayResultData mobileFacePayResult = new MobileFacePayResultData();
                    // Reported as type "2" with no balance.
                    mobileFacePayResult.type = "2";
                    mobileFacePayResult.amount = Convert.ToInt32(tf_Consume_Card_Record.CCR_MONEY * priceTimes);
                    mobileFacePayResult.balance = 0;
                    mobileFacePayResult.cash_money = mobileFacePayResult.amount;
                    mobileFacePayResult.user_name = null;
                    var tcp = new TCPHelper();
                    Task.Run(() =>
                    {
                        tcp.SendPaySuccess(mobileFacePayResult);
                    });
                }
                else
                {
                    tf_Consume_Card_Record.CCR_STATUS = "0";
                    sql += SqlBuilderHelper.InsertSql(tf_Consume_Card_Record, "tf_consume_card_record");
                    sql += SqlBuilderHelper.InsertSql(tf_Consume_Order_Record, "tf_consume_order_record");
                    sql += SqlBuilderHelper.BulkInsertSql(tf_Consume_Details_Records, "tf_consume_details_record");
                    //关键代码阻塞
                    while (SqlDbHelper.ExecuteNonQuery(sql) == 0)
                    {
                    }
                    // A refusal shows the server's message.
                    cashRegister.tips = outsourceResp.msg + "";
                    cashRegister.netReceipts = cashRegister.receivable;
                    cashRegister.giveChange = 0;
                }
            }
        }

        #endregion

        #region 摄像头 RFID
        /// <summary>
        /// 金额改变时舍弃多余
        /// </summary>
        /// <param name="strData"></param>
        /// <returns></returns>
        private decimal ChangeToDecimal(string strData)
        {
            // Parses a balance string that may use exponent notation and rounds it to 4 decimals,
            // e.g. "1.23456789" gives 1.2346.
            decimal value = 0.0m;
            // Exponent strings such as "1.5E-05" need NumberStyles.Float; plain Convert.ToDecimal
            // does not accept them.
            if (strData.Contains("E"))
            {
                value = decimal.Parse(strData, System.Globalization.NumberStyles.Float);
            }
            else
            {
                value = Convert.ToDecimal(strData);
            }
            // Math.Round on decimal uses banker's rounding at exact midpoints by default.
            return Math.Round(value, 4);
        }

        /// <summary>
        /// 打开摄像头
        /// </summary>
        private void OpenCamera()
        {
            // Starts the camera named by photoName in the INI file on the shared player, if that
            // device is present.
            try
            {
                // Already running, so nothing changes.
                if (videoSourcePlayer.IsRunning)
                {
                    return;
                }
                FilterInfoCollection filterInfoCollection = new FilterInfoCollection(FilterCategory.VideoInputDevice);
                // An empty name means no camera is configured.
                string name = INI.Read("photoName");
                if (name == "")
                {
                    return;
                }
                if (filterInfoCollection.Count > 0)
                {
                    for (int i = 0; i < filterInfoCollection.Count; i++)
                    {
                        // Devices are matched by their exact display name.
                        if (filterInfoCollection[i].Name == name)
                        {
                            VideoCaptureDevice videoCaptureDevice = new VideoCaptureDevice(filterInfoCollection[i].MonikerString);

                            for (int j = 0; j < videoCaptureDevice.VideoCapabilities.Length; j++)
                            {
                                // Picks the 1920x1080 capability when the camera lists one;
                                // otherwise the device default stays.
                                if (videoCaptureDevice.VideoCapabilities[j].FrameSize.Width == 1920 && videoCaptureDevice.VideoCapabilities[j].FrameSize.Height == 1080)
                                {
                                    videoCaptureDevice.VideoResolution = videoCaptureDevice.VideoCapabilities[j];
                                }
                            }
                            // The player is stopped and waited for before the new source is
                            // attached.
                            videoSourcePlayer.SignalToStop();
                            videoSourcePlayer.WaitForStop();
                            videoSourcePlayer.VideoSource = videoCaptureDevice;
                            videoSourcePlayer.Start();
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure is logged and shown as a camera tip.
                Log.WriteErrorLog(e.Message, e);
                cashRegister.tips = "调用摄像头失败";
            }
        }

        /// <summary>
        /// 摄像头拍照
        /// </summary>
        /// <returns></returns>
        public string Photograph()
        {
            //在支付完成之后拍照
            if (videoSourcePlayer.IsRunning)
            {
                // Saves a frame only while the camera runs and an order ID is set; returns the
                // file path, or null when nothing was saved.
                if (CashRegisterVariable.photoName == null)
                {
                    return null;
                }
                // A null frame is logged and nothing is saved.
                Bitmap currentImage = videoSourcePlayer.GetCurrentVideoFrame();
                if (currentImage == null)
                {
                    Log.WriteErrorLog("获取照片失败");
                    return null;
                }
                // Photos go into a folder per day under photoPath, created on first use.
                string path = INI.Read("photoPath") + "\\" + DateTime.Now.ToString("yyyy-MM-dd");
                Log.WriteErrorLog("1." + path);
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                // The file is named after the last successful order ID, e.g.
                // {photoPath}\{date}\{COR_ID}.jpg.
                path = path + "\\" + CashRegisterVariable.photoName + ".jpg";
                currentImage.Save(path);
                // The frame is disposed after saving.
                currentImage.Dispose();
                Log.WriteErrorLog("2." + path);
                return path;
            }
            //不用拍照
            return null;
        }

        /// <summary>
        /// 启动rfid识别托盘 d8识别前有无障碍物
        /// </summary>
        public void Start()
        {
            //启动托盘//1.定时识别托盘
            if (t_RFID == null)
            {
                // Called every second by OneSecond; the null check makes this setup run once.
                t_RFID = new System.Timers.Timer(500);
                t_RFID.Elapsed += new System.Timers.ElapsedEventHandler(InventoryProc);
                t_RFID.AutoReset = true;
                t_RFID.Enabled = true;
                byte antennaCount = 0;
                // Selects antennas 1 and 2 for tray reads.
                for (int i = 0; i < 2; i++)
                {
                    RFID.AntennaSel[antennaCount++] = (byte)(i + 1);
                }
                RFID.AntennaSelCount = antennaCount;
            }
            //2.定时识别d8
            if (t_D8 == null)
            {
                // The D8 poll runs every 500 ms in test mode and every 350 ms otherwise.
                t_D8 = INI.Read("OpenTest") == "1" ? new System.Timers.Timer(500) : new System.Timers.Timer(350);
                t_D8.Elapsed += new System.Timers.ElapsedEventHandler(QueryD8);
                t_D8.AutoReset = true;
                t_D8.Enabled = true;
                // The D8 serial reader is set up only when CARD_TYPE is "0".
                if (CashRegisterVariable.tf_Meter_Config_Record.CARD_TYPE == "0")  //卡号接口
                {
                    Log.WriteDebugLog("已开启D8读卡器模式");

                    // No stored port, so GetD8COM is asked to find it.
                    if (INI.Read("D8_COM") == "")
                    {
                        GetSystemInfo getSystemInfo = new GetSystemInfo();
                        getSystemInfo.GetD8COM();
                    }

                    // The INI is read again after the search; a still-empty value shows a message
                    // and stops. t_D8 already exists, so later Start calls do not repeat this
                    // search, and QueryD8 returns early while serial is null.
                    if (INI.Read("D8_COM") == "")
                    {
                        MessageBox.Show("未查询到D8读卡器");
                        return;
                    }

                    // The port object is created once.
                    if (serial == null)
                    {
                        Log.WriteDebugLog("正在尝试打开D8读卡器：" + INI.Read("D8_COM"));
                        serial = new GodSerialPort(INI.Read("D8_COM"), 9600, 0, 8, 1, 0);
                        // Opens the stored port.
                        serial.Open();
                        // A failed open triggers a new port search and a new port object, which is
                        // not opened here; QueryD8 opens it on its next tick.
                        if (!serial.IsOpen)
                        {
                            Log.WriteDebugLog("打开D8读卡器：" + INI.Read("D8_COM") + "失败,重新查询D8读卡器COM口");
                            serial.Close();
                            GetSystemInfo getSystemInfo = new GetSystemInfo();
                            getSystemInfo.GetD8COM();
                            Thread.Sleep(200);
                            serial = new GodSerialPort(INI.Read("D8_COM"), 9600, 0, 8, 1, 0);
                        }
                        if (!serial.IsOpen)
                        {
                            Log.WriteDebugLog("打开D8读卡器：" + INI.Read("D8_COM") + "失败");
                        }
                        // The receive handler is attached whether or not the port is open yet.
                        serial.SerialPort.DataReceived += new SerialDataReceivedEventHandler(port_DataReceived);
                    }
                }
                else
                {
                    // Other card types leave serial null, so QueryD8 does nothing.
                    Log.WriteDebugLog("未开启D8读卡器模式");
                }
            }
        }

        /// <summary>
        /// 定时查询D8读卡器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void QueryD8(object sender, EventArgs e)
        {

            // One poll at a time; see _d8Lock.
            lock (_d8Lock)
            {
               
                // No D8 setup, nothing to poll.
                if (serial == null)
                {
                    return;
                }
                MainViewModel mainVM = ServiceLocator.Current.GetInstance<MainViewModel>();
                try
                {
                    // The status flag is true while no more than 10 polls in a row have gone
                    // unanswered, e.g. about 3.5 s at 350 ms.
                    mainVM.main.D8 = CashRegisterVariable.d8UnansweredPolls <= 10;
                    // After 11 unanswered polls the port is closed and a new port search runs.
                    if (CashRegisterVariable.d8UnansweredPolls > 10)
                    {
                        serial.Close();
                        GetSystemInfo getSystemInfo = new GetSystemInfo();
                        getSystemInfo.GetD8COM();
                    }
                    // 下层处理完数据会重置点                    
                    if (serial.IsOpen)
                    {
                        // The counter rises with each poll sent, and port_DataReceived sets it
                        // back to 0 on any reply.
                        CashRegisterVariable.d8UnansweredPolls++;
                        // Sends the fixed poll command.
                        SendData("5503D000D3");
                    }
                    else
                    {
                        // A closed port is reported as offline and reopened for the next tick.
                        mainVM.main.D8 = false;
                        serial.Open();
                    }

                }
                catch (Exception ex)
                {
                    Log.WriteErrorLog(ex.Message, ex);
                    mainVM.main.D8 = false;
                    // After an error the port is reopened if it is closed.
                    if (!serial.IsOpen)
                    {
                        serial.Open();
                    }                    
                }
            }
        }
        /// <summary>
        /// 定时查询RFID
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>                
        public void InventoryProc(object sender, EventArgs e)
        {
            // Tray polling tick.
            try
            {
                Log.WriteDebugLog("NAudioRecorder.PlayState:" + NAudioRecorder.PlayState.ToString());
                // Tray reads are skipped while a sound plays.
                if (!NAudioRecorder.PlayState)
                {
                    RFID.ReadRFID(cashRegister);
                }
            }
            catch (Exception ex)
            {
                Log.WriteErrorLog(ex.Message, ex);
            }
        }

        /// <summary>
        /// 定时调取的方法
        /// </summary>
        public void OneSecond(object sender, EventArgs e)
        {
            // Nothing runs until the RFID helper reports it has loaded.
            if (!RFID.LoadState) return;
            // Starts the poll timers the first time; later calls find them set.
            Start();

            MainViewModel mainVM = ServiceLocator.Current.GetInstance<MainViewModel>();
            mainVM.main.time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // Counts card records that are paid (CCR_STATUS "1") but not yet uploaded (ISM_STATUS
            // "0").
            string sqlText = @"select count(*) from tf_consume_card_record where ISM_STATUS='0' and CCR_STATUS='1';";
            // The upload indicator is true when that count is zero.
            mainVM.main.upload = SqlDbHelper.ExecuteScalar(sqlText) <= 0;

            // Counts seconds with a paid line on screen; with no paid line it resets to 0.
            CashRegisterVariable.paidSeconds = cashRegister.list.FirstOrDefault(x => x.state) != null ? ++CashRegisterVariable.paidSeconds : 0;
            // At exactly 60 seconds the paid lines are removed; the next tick finds none and
            // resets the count.
            if (CashRegisterVariable.paidSeconds == 60) RFID.DeletePaid(cashRegister);
            // A success tip outside fixed-price mode counts toward the automatic refresh.
            if (cashRegister.tips == "支付成功" && CashRegisterVariable.fixedPriceState == false)
            {

                // The check runs before the increment, so the refresh comes on the 62nd tick, when
                // the count is 61.
                if (CashRegisterVariable.refreshSeconds > 60)
                {
                    ExcuteRefresh();
                }
                CashRegisterVariable.refreshSeconds++;
            }
            else if (cashRegister.tabIndex != 2)
            {
                // Any tab other than 2 also counts toward the refresh, e.g. the member tab left
                // open.
                if (CashRegisterVariable.refreshSeconds > 60)
                {
                    ExcuteRefresh();
                }
                CashRegisterVariable.refreshSeconds++;
            }
            else
            {
                // On the input tab without a success tip the count restarts at 0.
                CashRegisterVariable.refreshSeconds = 0;
            }
        }

        /// <summary>
        /// D8读卡器数据接收
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void port_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            //每当进入到这里 让d8UnansweredPolls=0
            CashRegisterVariable.d8UnansweredPolls = 0;
            // Handles every reply from the D8 reader; the read is decoded as text and compared
            // with fixed reply strings.
            string ReadData = ReadSerial();
            // This reply sets D8State, which the branch below consumes.
            if (ReadData == "AAFF010001")
            {
                CashRegisterVariable.D8State = true;
            }
              
            else if (ReadData == "AA0002040006")
            {  
                // In test mode this reply is answered only while the payment tip is shown.
                if (INI.Read("OpenTest") == "1")
                {
                    if (cashRegister.tips == "请支付")
                    {
                        SendData("5507D10000000000D8");
                    }
                }
                else if(CashRegisterVariable.D8State)
                {
                    // Outside test mode it is answered once after the reply above, then D8State is
                    // cleared.
                    SendData("5507D10000000000D8");
                    //D8状态恢复
                    CashRegisterVariable.D8State = false;
                }
                    
            }
            else if (ReadData.Length == 16)//这个是扫卡的数据
            {
                // 16 characters is the length of a card read.
                Log.WriteDebugLog("16进制的卡号：" + ReadData);
                // Eight hex characters starting at offset 6 hold the card number.
                ReadData = ReadData.Substring(6, 8);
                string cardId = "";
                // Reverses the byte pairs, e.g. "12345678" becomes "78563412".
                for (int i = 0; i < 4; i++)
                {
                    cardId += ReadData.Substring(ReadData.Length - 2);
                    ReadData = ReadData.Substring(0, ReadData.Length - 2);
                }
                Log.WriteDebugLog("16进制的卡号(经过规律转换)：" + cardId);
                // Hex to decimal, e.g. 0x78563412 = 2018915346.
                cardId = Convert.ToInt64(cardId, 16).ToString();
                // Pads to 10 digits, e.g. "01000000" reverses to "00000001", which is 1 and
                // becomes "0000000001".
                if (cardId.Length < 10)
                {
                    string zeros = "";
                    for (int i = 0; i < 10 - cardId.Length; i++)
                    {
                        zeros += "0";
                    }
                    cardId = zeros + cardId;
                }
                Log.WriteDebugLog("10进制的卡号：" + cardId);
                // 支付成功和菜品无效的时候不能扫卡支付
                if (cashRegister.tips.Contains("成功"))
                {
                    // A card read over a success tip is ignored.
                    return;
                }
                // Same guard as ExcuteEnter: nothing while busy or while the unpaid prompt is
                // shown.
                if (cashRegister.tips != "未付款" && !cashRegister.tips.Contains("中"))
                {
                    MainViewModel mainVM = ServiceLocator.Current.GetInstance<MainViewModel>();
                    List<commodities> list = cashRegister.list.Where(x => !x.state).ToList();
                    // With unpaid lines the card pays, online or offline by network flag.
                    if (list.Count > 0)
                    {
                        // 有网
                        if (mainVM.main.networkState)
                        {
                            OnlineMembershipCardPayment(cardId);
                        }
                        else
                        {
                            UnlineMembershipCardPayment(cardId, null);
                        }
                    }
                    // 没有托盘 只扫描卡片
                    else
                    {
                        // With no unpaid lines the card only shows the member's balance.
                        if (mainVM.main.networkState)
                        {
                            OnGetinfo(cardId);
                        }
                        else
                        {
                            UnGetinfo(cardId);
                        }
                    }
                }
            }
            else if (ReadData == "")
            {
                // An empty read marks the reader as offline.
                MainViewModel mainVM = ServiceLocator.Current.GetInstance<MainViewModel>();
                mainVM.main.D8 = false;
            }
        }

        /// <summary>
        /// 读取串口数据
        /// </summary>
        /// <returns></returns>
        public string ReadSerial()
        {
            // Reads the bytes waiting on the port and decodes them as UTF-8; a null read and any
            // error give an empty string.
            try
            {
                var data = serial.Read();
                // Replies are compared as text, so the reader is expected to send readable
                // characters.
                return data == null ? "" : Encoding.UTF8.GetString(data);

            }
            catch (Exception ex)
            {
                // An error is logged and gives an empty result, which port_DataReceived shows as
                // the reader being offline.
                Log.WriteErrorLog(ex.Message);
                return "";

            }
        }

        /// <summary>
        /// 发送数据
        /// </summary>
        /// <param name="str"></param>
        public void SendData(string str)
        {
            // Sends a command string as UTF-8 bytes, opening the port once if it is closed.
            try
            {
                // The command is sent as its text bytes, not parsed as hex.
                byte[] bytes = Encoding.UTF8.GetBytes(str);
                if (serial.IsOpen)
                {
                    serial.Write(bytes);
                }
                else
                {
                    // One open attempt; if it still fails, nothing is sent.
                    serial.Open();

                    if (serial.IsOpen)
                    {
                        serial.Write(bytes);
                    }
                }
            }
            catch (Exception ex)
            {
                // On error the reader is shown offline and the port is closed so a later poll
                // reopens it.
                ServiceLocator.Current.GetInstance<MainViewModel>().main.D8 = false;
                if (serial.IsOpen)
                {
                    serial.Close();
                }
                Log.WriteErrorLog(ex.Message, ex);
            }



        }
        #endregion
        #endregion
    }
}
