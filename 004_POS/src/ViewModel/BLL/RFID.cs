/*
 * Polls an RFID reader at a tray checkout, turns the tag chips it sees into cart lines, and writes
 * data blocks to tags. ReadRFID(cashRegister) runs one poll. It compares the chip ids seen now
 * with CashRegisterVariable.listID, refuses removal of unpaid items, and resolves new chips in one
 * of three ways: by chip category and meal time from the database (pricing), by a commodity id
 * stored in the tag (production), or both. Add, AddList, Remove and RemoveList keep the cart list
 * and listID in step and then call listChange, which recomputes totals and tips and may notify the
 * face-payment device. All state is static and shared: the reader handle, iret, dnhReport,
 * RFIDReadState and the CashRegisterVariable lists.
 */
using POS.Model.Models;
using System.Collections.Generic;
using System;
using System.Linq;
using POS.Model.MySQL;
using POS.ViewModel.DAL;
using POS.ViewModel.Mapping;
using CommonServiceLocator;
using System.Threading.Tasks;
using System.Threading;
using POS.ViewModel.InterfaceRequest;
using POS.Model.Request;
using POS.ViewModel.DLL;

namespace POS.ViewModel.BLL
{
    /// <summary>
    /// RFID
    /// </summary>
    public class RFID
    {
        #region 字段

        #region RFID读卡

        /// <summary>
        /// RFID总状态
        /// </summary>
        public static bool RFIDState { get; set; } = false;
        /// <summary>
        /// 自动读卡状态
        /// </summary>
        public static int RFIDReadState = 0;
        /// <summary>
        /// 返回码
        /// </summary>
        private static int iret = 0;
        /// <summary>
        /// Held by ReadRFID for the whole poll, so only one poll runs at a time.
        /// </summary>
        private static readonly object _readLock = new object();
        /// <summary>
        /// Makes the background tasks started by listChange build and send face-device messages one
        /// at a time.
        /// </summary>
        private static readonly object _faceLock = new object();
        /// <summary> 
        /// 读卡器句柄 
        /// </summary> 
        public static nuint hreader = UIntPtr.Zero;
        /// <summary>
        /// Passed as the AI-type argument to the inventory calls in both ReadRFID overloads and in
        /// Write.
        /// </summary>
        public static byte AIType = 1;
        /// <summary>
        /// Passed unchanged to inventory together with AntennaSel; nothing in this class changes
        /// either value.
        /// </summary>
        public static byte AntennaSelCount = 0;
        public static byte[] AntennaSel = new byte[64];
        /// <summary>
        /// Inventory parameter handle used by both ReadRFID overloads; the recovery branch of
        /// ReadRFIDCore destroys it with DNODE_Destroy when it closes the reader.
        /// </summary>
        public static nuint m_hInvenParamSpecList = UIntPtr.Zero;
        // 当前返回的报告 
        private static nuint dnhReport = UIntPtr.Zero;

        // 以下写服务用到，这些参数需要与权位设置时一致
        public static byte IsReadSecureStatusBytes = 0;//是否使能提取密钥块信息
        public static uint StartAddr = 0;//授权区域起始块
        public static uint NumOfToReadBlocks = 0;//授权区域数量
        #endregion

        #endregion

        #region RFID读卡

        /// <summary>
        /// 是否处于合单状态
        /// </summary>
        public static bool MergeOrderState { get; set; } = false;
        /// <summary>
        /// 是否处于上菜状态
        /// </summary>
        public static bool LoadState { get; set; } = false;
        /// <summary>
        /// 读标签
        /// </summary>
        public static void ReadRFID(CashRegisterModel cashRegister)
        {
            // TryEnter with no timeout returns at once. A caller that arrives while another poll
            // is running drops its tick instead of queueing, so slow reads never stack up.
            if(!Monitor.TryEnter(_readLock))
            {
                return;
            }
            // The try/finally makes sure the lock taken above is released even if ReadRFIDCore
            // lets an exception escape.
            try
            {
                ReadRFIDCore(cashRegister);
            }
            finally
            {
                // Only reached after TryEnter succeeded, so this thread owns the lock it releases.
                Monitor.Exit(_readLock);
            }
        }
        /// <summary>
        /// One poll: inventory, collect distinct chip ids, expire old paid records, check removed
        /// chips against paid items, then hand new chips to the mode handler. A handler that
        /// returns false has already set tips, and the poll stops with the cart unchanged from that
        /// point on.
        /// </summary>
        private static void ReadRFIDCore(CashRegisterModel cashRegister)
        {
            try
            {
                Log.WriteDebugLog("MergeOrderState：" + MergeOrderState);
                // Polls only in merge-order state and only once the meter config is loaded; the
                // config is read below for CLEAR_PAYED_BOWL and RFIDMODE.
                if (!MergeOrderState || CashRegisterVariable.tf_Meter_Config_Record == null)
                {
                    return;
                }
                MainViewModel viewModel = ServiceLocator.Current.GetInstance<MainViewModel>();
                // While tips contain "支付中" or the reader signal is down, the cart is left alone so
                // it cannot change during a payment.
                if (cashRegister.tips.Contains("支付中") || !viewModel.main.signal)
                {
                    return;
                }

                #region 读RFID
                // RFIDReadState counts failed polls. State 0 runs an inventory and moves to 1; a
                // good result sets it back to 0 below. After a bad result the next two calls move
                // it through 2 to 3 and return, and the call after that takes the reset branch. So
                // a failed inventory is followed by two idle calls and then a reader close.
                if (RFIDReadState == 0)
                {
                    RFIDReadState++;
                    try
                    {
                        // The result goes into the shared static iret, which is tested after this
                        // if/else chain.
                        iret = rfidlib_reader.RDR_TagInventory(hreader, AIType, AntennaSelCount, AntennaSel, m_hInvenParamSpecList);
                    }
                    catch (Exception ex)
                    {
                        Log.WriteErrorLog(ex.Message, ex);
                    }
                }
                else if (RFIDReadState <= 2)
                {
                    RFIDReadState++;
                    return;
                }
                else
                {
                    // Recovery at state 3: the immediate timeout is set and reset, the inventory
                    // parameter list is destroyed, the signal is marked down and the reader is
                    // closed. The handle and both state values are then cleared.
                    rfidlib_reader.RDR_SetCommuImmeTimeout(hreader);
                    rfidlib_reader.RDR_ResetCommuImmeTimeout(hreader);
                    rfidlib_reader.DNODE_Destroy(m_hInvenParamSpecList);
                    viewModel.main.signal = false;
                    rfidlib_reader.RDR_Close(hreader);
                    hreader = UIntPtr.Zero;
                    RFIDReadState = 0;
                    RFIDState = false;
                    // hreader was set to zero just above, so this test holds and the poll always
                    // ends here after a reset.
                    if (hreader == UIntPtr.Zero)
                    {
                        return;
                    }
                }
                // 0 and -21 are both accepted as usable inventory results. Any other code leaves
                // the cart untouched for this call, while RFIDReadState stays at 1 and the
                // counting above starts.
                if (iret == 0 || iret == -21)
                {
                    // A usable inventory marks the reader as alive and clears the failure counter.
                    viewModel.main.signal = true;
                    RFIDReadState = 0;
                    List<string> listIDTmp = new List<string>();
                    if (!viewModel.main.signal)
                    {
                        return;
                    }
                    // PACKET fetches the first tag report and RESET, at the end of the loop,
                    // fetches the next one. The loop ends when a zero handle comes back.
                    dnhReport = rfidlib_reader.RDR_GetTagDataReport(hreader, (byte)EnumRfReadTagDataReportOption.RF_READ_TAG_DATA_REPORT_OPTION_PACKET);
                    while (dnhReport != UIntPtr.Zero)
                    {
                        // 以 ISO15693 的解析读到报告为例 
                        byte[] uid = new byte[64];
                        // dataLen and pdataLen are passed by ref to the parser; pdataLen starts at
                        // 40, the capacity of data.
                        byte[] data = new byte[40];
                        uint dataLen = 8;

                        uint pdataLen = (uint)data.Length;
                        // Another thread can clear signal at any time; the check here and the one
                        // after parsing stop report reading part way through.
                        if (!viewModel.main.signal)
                        {
                            return;
                        }
                        iret = rfidlib_aip_iso15693.ISO15693_ParseInventoryReadReport(
                                dnhReport, uid, ref dataLen, data, ref pdataLen);

                        if (iret == 0)
                        {
                            // Takes the first 8 UID bytes as uppercase hex with the dashes
                            // removed, for example bytes 01 AB 02 ... give "01AB02..." (16
                            // characters). Reports that fail to parse are skipped without error.
                            string chip_id = BitConverter.ToString(uid, 0, 8).Replace("-", string.Empty);
                            listIDTmp.Add(chip_id);
                        }
                        if (!viewModel.main.signal)
                        {
                            return;
                        }
                        dnhReport = rfidlib_reader.RDR_GetTagDataReport(hreader, (byte)EnumRfReadTagDataReportOption.RF_READ_TAG_DATA_REPORT_OPTION_RESET);
                    }
                    
                    string clearPaidMinutes = CashRegisterVariable.tf_Meter_Config_Record.CLEAR_PAYED_BOWL?.Trim();
                    if (clearPaidMinutes == "0")
                    {
                        CashRegisterVariable.listState.RemoveAll(o => { return o.time < DateTime.Now.AddMinutes(-30); });
                    }
                    else
                    {
                        CashRegisterVariable.listState.RemoveAll(o => { return o.time < DateTime.Now.AddMinutes(-Convert.ToDouble(clearPaidMinutes)); });
                    }
                    // The same tag can appear in more than one report, so from here on listIDTmp
                    // holds each id once.
                    listIDTmp = listIDTmp.Distinct().ToList();
                    Log.WriteDebugLog("读取到的芯片id：" + Json.ObjectToJson(listIDTmp));
                    #region 筛选出有效的chip_id

                    // Chips already tied to an order in orderList are taken out of the ids this
                    // poll works on.
                    foreach (var order in CashRegisterVariable.orderList)
                    {
                        listIDTmp.Remove(order.CHIP_ID);
                    }
                    #endregion
                    #region 判断是否是可用托盘（模式三和四）
                    // Modes "3", "4" and "5" expect a tray chip. RemoveLocationIC strips tray
                    // chips, and a null result means it has already set tips and the poll must
                    // stop.
                    if (CashRegisterVariable.tf_Meter_Config_Record.RFIDMODE == "3"
                        || CashRegisterVariable.tf_Meter_Config_Record.RFIDMODE == "4" || CashRegisterVariable.tf_Meter_Config_Record.RFIDMODE == "5")
                    {
                        if (listIDTmp.Count > 0)
                        {
                            listIDTmp = RemoveLocationIC(cashRegister, listIDTmp);
                            if (listIDTmp == null)
                            {
                                return;
                            }
                        }

                    }
                    #endregion

                    #region 筛选出新增和移除的chip_id

                    // addIDs holds chips seen now but not in listID; removedIDs holds listID
                    // entries not seen now. For example, listID {A,B} and seen {B,C} give add {C}
                    // and removed {A}. listID is appended to without a duplicate check, so
                    // removedIDs can repeat an id, and the per-id counting below relies on that.
                    List<string> addIDs = new List<string>();//新放入的芯片
                    List<string> removedIDs = new List<string>();//已拿走的芯片
                    foreach (string id in listIDTmp)
                    {
                        if (!CashRegisterVariable.listID.Contains(id))
                        {
                            addIDs.Add(id);
                        }
                    }
                    foreach (string id in CashRegisterVariable.listID)
                    {
                        if (!listIDTmp.Contains(id))
                        {
                            removedIDs.Add(id);
                        }
                    }
                    if (removedIDs.Count > 0)
                    {
                        // Only paid items (state true) that carry a chip may leave the reader.
                        List<commodities> paidCommodities = cashRegister.list.Where(x => x.state && x.CHIP_ID != null).ToList();
                        List<string> paidIDs = paidCommodities.Select(x => x.CHIP_ID).ToList();
                        List<string> paidDistinctIDs = paidIDs.Distinct().ToList();
                        //拿走了未支付的餐具
                        if (removedIDs.Distinct().ToList().Except(paidDistinctIDs).ToList().Count > 0)
                        {
                            cashRegister.tips = "未付款";
                            return;
                        }
                        List<string> deleteIDs = new List<string>();
                        // Each removed id needs at least as many paid items with that id. For
                        // example, paid {A} and removed {A,A} give paidCount 1 < removedCount 2,
                        // which counts as unpaid.
                        foreach (string v in paidDistinctIDs)
                        {
                            if (removedIDs.Contains(v))
                            {
                                int paidCount = paidIDs.Count(s => s == v);
                                int removedCount = removedIDs.Count(s => s == v);
                                if (paidCount >= removedCount)
                                {
                                    for (int i = 0; i < removedCount; i++)
                                    {
                                        deleteIDs.Add(v);
                                    }
                                }
                                else
                                {
                                    cashRegister.tips = "未付款";
                                    return;
                                }
                            }
                        }
                        List<commodities> deleteList = new List<commodities>();
                        foreach (string v in deleteIDs)
                        {
                            // Find takes the first paid item with that chip id for each removed
                            // occurrence.
                            deleteList.Add(paidCommodities.Find(x => x.CHIP_ID == v));
                        }
                        // RemoveList removes these lines from the cart and from listID, then
                        // recomputes the totals.
                        RemoveList(cashRegister, deleteList);
                    }
                    #endregion

                    #region 按模式处理新增芯片
                    // RFIDMODE chooses the resolver: "0"/"3" pricing, "1"/"4" production, "2"/"5"
                    // both. Any other value ignores new chips.
                    if (addIDs.Count > 0)
                    {
                        //满足定价模式，不满足生产模式
                        if (CashRegisterVariable.tf_Meter_Config_Record.RFIDMODE == "0"
                            || CashRegisterVariable.tf_Meter_Config_Record.RFIDMODE == "3")
                        {
                            if (!PricingModel(cashRegister, addIDs))
                            {
                                return;
                            }
                        }
                        //满足生产模式：不满足定价模式
                        else if (CashRegisterVariable.tf_Meter_Config_Record.RFIDMODE == "1" || CashRegisterVariable.tf_Meter_Config_Record.RFIDMODE == "4")
                        {
                            if (!ProductionModel(cashRegister, viewModel, addIDs))
                            {
                                return;
                            }
                        }
                        //满足定价模式和满足生产模式
                        else if (CashRegisterVariable.tf_Meter_Config_Record.RFIDMODE == "2"
                            || CashRegisterVariable.tf_Meter_Config_Record.RFIDMODE == "5")
                        {
                            if (!PricingAndProductionModel(cashRegister, viewModel, addIDs))
                            {
                                return;
                            }
                        }
                    }
                    #endregion
                    // Error tips left from an earlier poll are replaced, now that this poll
                    // finished without a new error: "已支付" when every line is paid, "请支付" when any
                    // line is unpaid, and "请放托盘" when the cart is empty.
                    if ( cashRegister.tips == "未付款" || cashRegister.tips == "未授权餐具" || cashRegister.tips == "未知餐具" || cashRegister.tips == "请将托盘放入指定区域")
                    {
                        if (cashRegister.list.Count > 0)
                        {
                            commodities unpaidItem = cashRegister.list.FirstOrDefault(x => !x.state);
                            cashRegister.tips = unpaidItem == null ? "已支付" : "请支付";
                        }
                        else
                        {
                            cashRegister.tips = "请放托盘";
                        }
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Exceptions from the mode handlers also land here. The poll ends after logging,
                // and RFIDReadState keeps its current value.
                Log.WriteErrorLog(ex.Message, ex);
            }
        }

        #endregion

        #region 帮助方法
        /// <summary>
        /// 读标签
        /// </summary>
        public static List<string> ReadRFID()
        {
            // Runs one inventory with no state counter and no signal checks, and returns the
            // distinct 16-hex-character chip ids. It returns an empty list when inventory gives
            // any code other than 0 or -21, or when a call throws.
            List<string> listIDTmp = new List<string>();
            try
            {
                // Writes the shared static iret and dnhReport, the same fields the polling path
                // uses.
                iret = rfidlib_reader.RDR_TagInventory(hreader, AIType, AntennaSelCount, AntennaSel, m_hInvenParamSpecList);
                if (iret == 0 || iret == -21)
                {
                    dnhReport = rfidlib_reader.RDR_GetTagDataReport(hreader, (byte)EnumRfReadTagDataReportOption.RF_READ_TAG_DATA_REPORT_OPTION_PACKET);
                    while (dnhReport != UIntPtr.Zero)
                    {
                        // 以 ISO15693 的解析读到报告为例 
                        byte[] uid = new byte[64];
                        byte[] data = new byte[40];
                        uint dataLen = 8;

                        uint pdataLen = (uint)data.Length;

                        iret = rfidlib_aip_iso15693.ISO15693_ParseInventoryReadReport(
                                dnhReport, uid, ref dataLen, data, ref pdataLen);

                        if (iret == 0)
                        {
                            string chip_id = BitConverter.ToString(uid, 0, 8).Replace("-", string.Empty);
                            listIDTmp.Add(chip_id);
                        }

                        dnhReport = rfidlib_reader.RDR_GetTagDataReport(hreader, (byte)EnumRfReadTagDataReportOption.RF_READ_TAG_DATA_REPORT_OPTION_RESET);
                    }
                    // Removes duplicate reports of the same tag, as the polling path does.
                    listIDTmp = listIDTmp.Distinct().ToList();
                    return listIDTmp;
                }
                else
                {
                    return listIDTmp;
                }
            }
            catch (Exception ex)
            {
                Log.WriteErrorLog(ex.Message, ex);
                return listIDTmp;
            }
        }
        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="c"></param>
        public static bool Add(CashRegisterModel cashRegister, commodities c)
        {
            try
            {
                // Inserts at index 0, so the newest line comes first. AddList appends at the end
                // instead.
                cashRegister.list.Insert(0, c);
                if (c.CHIP_ID != null)
                {
                    // The chip id goes into listID, which the next poll compares against to find
                    // added and removed chips.
                    CashRegisterVariable.listID.Add(c.CHIP_ID);
                }
                return listChange(cashRegister);
            }
            catch (Exception ex)
            {
                Log.WriteErrorLog(ex.Message, ex);
                return false;
            }
        }
        /// <summary>
        /// 新增列表
        /// </summary>
        /// <param name="c"></param>
        public static bool AddList(CashRegisterModel cashRegister, List<commodities> c)
        {
            try
            {
                foreach (commodities item in c)
                {
                    // A chip that already has a cart line is skipped, so one chip gives at most
                    // one line. Lines without a chip are always appended.
                    if (item.CHIP_ID == null || cashRegister.list.Where(x => x.CHIP_ID == item.CHIP_ID).ToList().Count <= 0)
                    {
                        cashRegister.list.Add(item);
                        if (item.CHIP_ID != null)
                        {
                            CashRegisterVariable.listID.Add(item.CHIP_ID);
                        }
                    }
                }
                // Totals are recomputed even when every item was skipped.
                return listChange(cashRegister);
            }
            catch (Exception ex)
            {
                Log.WriteErrorLog(ex.Message, ex);
                return false;
            }
        }
        /// <summary>
        /// 移除
        /// </summary>
        /// <param name="c"></param>
        public static bool Remove(CashRegisterModel cashRegister, commodities c)
        {
            try
            {
                // List.Remove drops the first equal item, and listID.Remove drops one occurrence
                // of the chip id, so the cart and listID shrink together.
                cashRegister.list.Remove(c);//移除
                if (c.CHIP_ID != null)
                {
                    CashRegisterVariable.listID.Remove(c.CHIP_ID);
                }
                return listChange(cashRegister);
            }
            catch (Exception ex)
            {
                Log.WriteErrorLog(ex.Message, ex);
                return false;
            }
        }
        /// <summary>
        /// 移除列表
        /// </summary>
        /// <param name="c"></param>
        public static bool RemoveList(CashRegisterModel cashRegister, List<commodities> c)
        {
            try
            {
                // A null or empty list returns false at once, and the totals are not recomputed.
                if (c == null || c.Count == 0)
                {
                    return false;
                }
                //移除列表
                foreach (commodities item in c)
                {
                    // Each item is removed by equality from the cart; an item not in the cart is
                    // ignored, but its chip id is still removed from listID.
                    cashRegister.list.Remove(item);//移除
                    if (item.CHIP_ID != null)
                    {
                        CashRegisterVariable.listID.Remove(item.CHIP_ID);
                    }
                }
                return listChange(cashRegister);
            }
            catch (Exception ex)
            {
                Log.WriteErrorLog(ex.Message, ex);
                return false;
            }
        }
        /// <summary>
        /// 购物车资源变动
        /// </summary>
        public static bool listChange(CashRegisterModel cashRegister)
        {
            try
            {
                // Only unpaid lines (state false) count toward the totals. receivable adds the
                // same subtotal as totalSum, so the two are always equal. For example, unpaid
                // lines of 12.0 and 8.5 plus a paid 10.0 give count 2 and total 20.5.
                int totalNumber = 0;//总数
                double totalSum = 0;//总额
                double memberTotalSum = 0;//总额
                double receivable = 0;//应收
                foreach (commodities item in cashRegister.list)
                {
                    if (!item.state)
                    {
                        totalNumber += item.number;
                        totalSum += item.subtotal;
                        memberTotalSum += item.subtotalMember;
                        receivable += item.subtotal;
                    }
                }
                // With no unpaid quantity, count and total are set to null, presumably to clear
                // the display, and the member total is set to 0.
                if (totalNumber == 0)
                {
                    cashRegister.count = null;//总数
                    cashRegister.total = null;//总额
                    cashRegister.total2 = null;//总额
                    cashRegister.totalMember = 0;//会员总额
                }
                else
                {
                    cashRegister.count = totalNumber;//总数
                    cashRegister.total = totalSum;//总额
                    // total2 is cleared on both branches.
                    cashRegister.total2 = null;//总额
                    cashRegister.totalMember = memberTotalSum;//会员总额
                }
                cashRegister.receivable = receivable;//应收
                // Same tip rule as the end of ReadRFIDCore: any unpaid line gives "请支付", all paid
                // gives "已支付", and an empty cart gives "请放托盘".
                if (cashRegister.list.Count > 0)
                {
                    commodities item = cashRegister.list.FirstOrDefault(x => !x.state);
                    cashRegister.tips = item == null ? "已支付" : "请支付";
                }
                else
                {
                    cashRegister.tips = "请放托盘";
                }
                // Every cart change resets tabIndex to 2 and clears the money text.
                cashRegister.tabIndex = 2;
                cashRegister.money = "";
                // When payment is due and openFace is "1", the face device is notified on a
                // thread-pool task. The caller does not wait, and any exception stays inside that
                // task.
                if (cashRegister.tips == "请支付" && CashRegisterVariable.openFace == "1")
                {
                    Task.Run(() =>
                    {
                        OpenFace(cashRegister);
                    });
                }
                return true;
            }
            catch (Exception ex)
            {
                Log.WriteErrorLog(ex.Message, ex);
                return false;
            }
        }
        /// <summary>
        /// 通知人脸支付设备
        /// </summary>
        public static void OpenFace(CashRegisterModel cashRegister)
        {
            //如果5秒内发送过支付失败请求，则等待后再发送
            TimeSpan time = DateTime.Now - TCPHelper.SendPayFailDateTime;
            // If a payment-failure message went out within the last 5 seconds, this call sleeps
            // for the rest of the window. For example, 2.3 s ago gives time.Seconds 2 and a sleep
            // of 3000 ms. The timestamp is then reset to default(DateTime), so later calls do not
            // wait.
            if (time.TotalSeconds <= 5)
            {
                Thread.Sleep((5 - time.Seconds) * 1000);
                TCPHelper.SendPayFailDateTime = new DateTime();
            }
            // Only one message is built and sent at a time across concurrent OpenFace tasks.
            lock (_faceLock)
            {
                MobileFaceOpenReq mobileFaceOpenReq = new MobileFaceOpenReq();
                // count comes from the cart's unpaid quantity. amount is the total in hundredths,
                // for example 20.5 gives 2050; Convert.ToInt32 rounds any fraction left after the
                // multiplication to the nearest integer.
                mobileFaceOpenReq.count = Convert.ToInt32(cashRegister.count);
                mobileFaceOpenReq.amount = Convert.ToInt32(cashRegister.total * 100);
                mobileFaceOpenReq.method = "open/face";
                // FaceIP and FaceDataPort are read from the INI file on every call; a port that is
                // not a number throws here.
                var ip = INI.Read("FaceIP");
                var port = Convert.ToInt32(INI.Read("FaceDataPort"));
                string strJson = Json.ObjectToJson(mobileFaceOpenReq);
                new TCPHelper().SendMsg(ip, port, strJson);
                Console.WriteLine("count:" + mobileFaceOpenReq.count + "   amount:" + mobileFaceOpenReq.amount);
            }
        }
        #region 删除已经付款但是芯片不见的碗
        public static void DeletePaid(CashRegisterModel cashRegister)
        {
            // Collects paid lines with no chip, plus the first paid line for each chip id in
            // MergeOrderList. It removes them through RemoveList and then empties MergeOrderList.
            // The resolvers call this after adding new lines, so the removal recomputes totals
            // once more.
            List<commodities> DeleteList = cashRegister.list.Where(x => x.CHIP_ID == null && x.state).ToList();
            foreach (var item in CashRegisterVariable.MergeOrderList)
            {
                var model = cashRegister.list.FirstOrDefault(x => (x.CHIP_ID == item && x.state));
                if (model != null)
                {
                    DeleteList.Add(model);
                }
            }
            RemoveList(cashRegister, DeleteList);
            CashRegisterVariable.MergeOrderList.Clear();
        }
        #endregion

        #region 定价生产模式

        /// <summary>
        /// Pricing resolver: each chip maps to a chip category through tf_chipinfoMap, and the
        /// category plus the current meal time map to a commodity in the database. The whole batch
        /// fails on the first unknown chip or missing relation, and nothing is added.
        /// </summary>
        public static bool PricingModel(CashRegisterModel cashRegister, List<string> list)
        {
            Log.WriteDebugLog("读取到的芯片id：" + Json.ObjectToJson(list));
            #region 转换成反序RFID并通过tf_chipinfomap筛掉不符合规则的餐具

            // The key is the original chip id and the value is its hex with the byte order
            // reversed, in lowercase. For example, "01AB02CD" becomes "cd02ab01". This reversed
            // form is what tf_chipinfoMap is keyed by.
            Dictionary<string, string> reversedIDs = new Dictionary<string, string>();
            //流程转换成反序RFID
            foreach (string chipID in list)
            {
                string reversedID = "";
                string tmpID = chipID.ToLower();
                // Each pass moves the last two characters to the result. With an odd length the
                // first character is left over and dropped, for example "abc" becomes "bc".
                int byteCount = tmpID.Length / 2;
                for (int i = 0; i < byteCount; i++)
                {
                    reversedID += tmpID.Substring(tmpID.Length - 2);
                    tmpID = tmpID.Substring(0, tmpID.Length - 2);
                }
                if (!reversedIDs.ContainsKey(chipID))
                {
                    reversedIDs.Add(chipID, reversedID);
                }
            }
            Log.WriteDebugLog("转换后的芯片id：" + Json.ObjectToJson(list));

            //通过tf_chipinfomap筛掉不符合规则的餐具
            Dictionary<string, tf_chipinfo> dicChipInfo = new Dictionary<string, tf_chipinfo>();
            foreach (KeyValuePair<string, string> keyValues in reversedIDs)
            {
                // A single chip missing from tf_chipinfoMap rejects every chip in this call with
                // "未授权餐具".
                if (CashRegisterVariable.tf_chipinfoMap.ContainsKey(keyValues.Value))
                {
                    dicChipInfo.Add(keyValues.Key, CashRegisterVariable.tf_chipinfoMap[keyValues.Value]);
                }
                else
                {
                    cashRegister.tips = "未授权餐具";
                    return false;
                }
            }

            #endregion
            Log.WriteDebugLog("芯片id和餐具类型的对应集合：" + Json.ObjectToJson(dicChipInfo));

            #region 根据餐具类型和餐次匹配商品
            // The meal time is the tf_mealtimes row whose STARTTIME–ENDTIME range contains the
            // current clock time. If no row matches, an empty tf_mealtimes is used, and its MT_ID
            // goes into the query below.
            string DATE = DateTime.Now.ToString("HH:mm:ss");
            string sqlMT = $"select MT_ID from tf_mealtimes where '{DATE}' between STARTTIME and ENDTIME";
            CashRegisterVariable.mealtimes = SqlDbHelper.GetData<tf_mealtimes>(sqlMT) ?? new tf_mealtimes();
            List<TmpCommodity> tmpCommoditiesModel = new List<TmpCommodity>();
            foreach (var item in dicChipInfo)
            {
                //根据分类获取对应商品
                string sql = $"SELECT * FROM tf_mealtimes_chipcategory_relation INNER JOIN commodity_record on tf_mealtimes_chipcategory_relation.CI_ID = commodity_record.CI_ID where tf_mealtimes_chipcategory_relation.CG_ID='{item.Value.CG_ID}' and tf_mealtimes_chipcategory_relation.MT_ID='{CashRegisterVariable.mealtimes.MT_ID}';";
                // The relation row joins the chip category and meal time to a commodity. If none
                // exists, tips become "未知餐具" and the batch is dropped.
                var relation = SqlDbHelper.GetData<tf_mealtimes_chipcategory_relation>(sql);
                if (relation == null)
                {
                    cashRegister.tips = "未知餐具";
                    return false;//未知餐具
                }

                // Find returns null when CI_ID is not in commoditysAll. In that case reading
                // cm.commodity below throws, and this method has no catch of its own, so
                // ReadRFIDCore's catch ends the poll.
                var commodity = CashRegisterVariable.commoditysAll.Find(x => x.CI_ID == Convert.ToInt32(relation.CI_ID));
                TmpCommodity model = new TmpCommodity();
                model.id = item.Key;
                model.commodity = commodity;
                tmpCommoditiesModel.Add(model);
            }
            Log.WriteDebugLog("芯片id和商品对象的对应集合：" + Json.ObjectToJson(dicChipInfo));
            #endregion

            #region 删除已支付商品，将未结算菜品加入列表
            bool IsDeletePaid = false;//是否需要删掉已支付的菜品
            List<commodities> commodities = new List<commodities>();//刷卡的菜品
            foreach (TmpCommodity cm in tmpCommoditiesModel)
            {
                // state is true when the chip is in a recent listState record. A paid bowl put
                // back on the reader therefore comes back as paid and does not count in the
                // totals.
                var order = new commodities
                {
                    state = CashRegisterVariable.listState.Exists(p => p.list.Contains(cm.id)),
                    close = false,
                    CDR_NO = cm.commodity.CI_ID.ToString(),
                    CHIP_ID = cm.id,
                    type = "0",
                    tradeName = cm.commodity.CI_NAME,
                    number = 1,
                    unitPrice = Convert.ToDouble(cm.commodity.CI_PRICE),
                    subtotal = 0,
                    unitPriceMember = Convert.ToDouble(cm.commodity.CI_MEMBERPRICE),
                    subtotalMember = 0
                };
                order.unitPrice = Convert.ToDouble(cm.commodity.CI_PRICE);
                order.subtotal = order.unitPrice;
                // A member price of 0 falls back to the normal price. For example, CI_PRICE 12 and
                // CI_MEMBERPRICE 0 give 12 for both.
                order.unitPriceMember = Convert.ToDouble(cm.commodity.CI_MEMBERPRICE) == 0 ? order.unitPrice : Convert.ToDouble(cm.commodity.CI_MEMBERPRICE);
                order.subtotalMember = order.unitPriceMember;
                // Only chips with no line in the cart yet are added, and any such chip also
                // triggers DeletePaid below.
                if (cashRegister.list.Where(x => x.CHIP_ID == cm.id).ToList().Count == 0)//是否移除已支付
                {
                    IsDeletePaid = true;
                    commodities.Add(order);
                }
            }
            Log.WriteDebugLog("新增商品集合：" + Json.ObjectToJson(commodities));
            if (commodities.Count > 0)
            {
                AddList(cashRegister, commodities);
            }
            // DeletePaid runs after AddList, so chipless paid lines and merged-order lines are
            // removed once new dishes arrive.
            if (IsDeletePaid)
            {
                DeletePaid(cashRegister);
            }
            #endregion
            return true;
        }
        /// <summary>
        /// 生产模式
        /// </summary>
        /// <returns></returns>
        public static bool ProductionModel(CashRegisterModel cashRegister, MainViewModel main, List<string> list)
        {
            try
            {
                // Every chip must be known in tf_chipinfoMap under its reversed id before any tag
                // is read. The first unknown chip rejects the batch with "未授权餐具".
                foreach (string chipID in list)
                {
                    string reversedID = "";
                    string tmpID = chipID.ToLower();
                    int byteCount = tmpID.Length / 2;
                    for (int i = 0; i < byteCount; i++)
                    {
                        reversedID += tmpID.Substring(tmpID.Length - 2);
                        tmpID = tmpID.Substring(0, tmpID.Length - 2);
                    }
                    if (!CashRegisterVariable.tf_chipinfoMap.ContainsKey(reversedID))
                    {
                        cashRegister.tips = "未授权餐具";
                        return false;
                    }
                }
                // Tags are read with access antenna 1 first. Those that fail are retried with
                // antenna 2, and any that fail both make the batch fail with "未知餐具".
                byte ant = 1;
                if (!main.main.signal)
                {
                    return false;
                }
                rfidlib_reader.RDR_SetAcessAntenna(hreader, ant);
                // ReadTagBlock fills this map with chip id → hex of the data block; ids already
                // present are not overwritten.
                Dictionary<string, string> listid = new Dictionary<string, string>();
                List<string> anotherList = new List<string>();
                foreach (var item in list)
                {
                    if (!ReadTagBlock(cashRegister, main, item, ref listid))
                    {
                        anotherList.Add(item);
                    }
                }
                if (anotherList.Count > 0)
                {
                    ant = 2;
                    if (!main.main.signal)
                    {
                        return false;
                    }
                    rfidlib_reader.RDR_SetAcessAntenna(hreader, ant);
                    foreach (var item in anotherList)
                    {
                        if (!ReadTagBlock(cashRegister, main, item, ref listid))
                        {
                            cashRegister.tips = "未知餐具";
                            return false;
                        }
                    }
                }
                List<TmpCommodity> tmpCommoditiesModel = new List<TmpCommodity>();
                foreach (var item in listid)
                {
                    // The block hex is parsed as a base-16 commodity id, for example "0000002A"
                    // gives 42. Text that is not hex throws, the catch below returns false, and
                    // tips are left unchanged.
                    int commodityID = Convert.ToInt32(item.Value, 16);
                    var commodity = CashRegisterVariable.commoditysAll.Find(x => x.CI_ID == commodityID);
                    // A commodity id that is not in commoditysAll rejects the whole batch with
                    // "未知餐具".
                    if (commodity == null)
                    {
                        cashRegister.tips = "未知餐具";
                        return false;
                    }
                    TmpCommodity model = new TmpCommodity();
                    model.id = item.Key;
                    model.commodity = commodity;
                    tmpCommoditiesModel.Add(model);
                }
                bool IsDeletePaid = false;//是否需要删掉已支付的菜品
                List<commodities> commodities = new List<commodities>();
                foreach (TmpCommodity cm in tmpCommoditiesModel)
                {
                    var order = new commodities
                    {
                        state = CashRegisterVariable.listState.Exists(p => p.list.Contains(cm.id)),
                        close = false,
                        CDR_NO = cm.commodity.CI_ID.ToString(),
                        CHIP_ID = cm.id,
                        type = "0",
                        tradeName = cm.commodity.CI_NAME,
                        number = 1,
                        unitPrice = Convert.ToDouble(cm.commodity.CI_PRICE),
                        subtotal = 0,
                        unitPriceMember = Convert.ToDouble(cm.commodity.CI_MEMBERPRICE),
                        subtotalMember = 0
                    };
                    order.unitPrice = Convert.ToDouble(cm.commodity.CI_PRICE);
                    order.subtotal = order.unitPrice;
                    order.unitPriceMember = Convert.ToDouble(cm.commodity.CI_MEMBERPRICE) == 0 ? order.unitPrice : Convert.ToDouble(cm.commodity.CI_MEMBERPRICE);
                    order.subtotalMember = order.unitPriceMember;
                    // As in PricingModel, only chips not already in the cart become new lines, and
                    // each one makes DeletePaid run afterwards.
                    if (cashRegister.list.Where(x => x.CHIP_ID == cm.id).ToList().Count == 0)//是否移除已支付
                    {
                        commodities.Add(order);
                        IsDeletePaid = true;
                    }
                }
                if (commodities.Count > 0)
                {
                    AddList(cashRegister, commodities);
                }
                if (IsDeletePaid)
                {
                    DeletePaid(cashRegister);
                }
                return true;
            }
            catch (Exception ex)
            {
                // Any exception, including a failed parse or a failed native call, returns false,
                // and ReadRFIDCore then stops the poll.
                Log.WriteErrorLog(ex.Message, ex);
                return false;
            }
        }
        /// <summary>
        /// 筛选出满足定价和生产的（无二维码储存柜功能）
        /// </summary>
        /// <returns></returns>
        public static bool PricingAndProductionModel(CashRegisterModel cashRegister, MainViewModel main, List<string> list)
        {
            // Pricing is tried first and chips it cannot resolve fall through to ProductionModel.
            // Unlike PricingModel, an unknown chip or a missing relation does not fail here.
            Log.WriteDebugLog("读取到的芯片id：" + Json.ObjectToJson(list));
            #region 转换成反序RFID并通过tf_chipinfomap筛掉不符合规则的餐具

            Dictionary<string, string> reversedIDs = new Dictionary<string, string>();
            //流程转换成反序RFID
            foreach (string chipID in list)
            {
                string reversedID = "";
                string tmpID = chipID.ToLower();
                int byteCount = tmpID.Length / 2;
                for (int i = 0; i < byteCount; i++)
                {
                    reversedID += tmpID.Substring(tmpID.Length - 2);
                    tmpID = tmpID.Substring(0, tmpID.Length - 2);
                }
                if (!reversedIDs.ContainsKey(chipID))
                {
                    reversedIDs.Add(chipID, reversedID);
                }
            }
            Log.WriteDebugLog("转换后的芯片id：" + Json.ObjectToJson(list));

            //通过tf_chipinfomap筛掉不符合规则的餐具
            Dictionary<string, tf_chipinfo> dicChipInfo = new Dictionary<string, tf_chipinfo>();
            foreach (KeyValuePair<string, string> keyValues in reversedIDs)
            {
                // Chips missing from tf_chipinfoMap are skipped silently and left for
                // ProductionModel to check.
                if (CashRegisterVariable.tf_chipinfoMap.ContainsKey(keyValues.Value))
                {
                    dicChipInfo.Add(keyValues.Key, CashRegisterVariable.tf_chipinfoMap[keyValues.Value]);
                }
            }

            #endregion
            Log.WriteDebugLog("定价模式芯片id和餐具类型的对应集合：" + Json.ObjectToJson(dicChipInfo));

            #region 根据餐具类型和餐次匹配商品
            string DATE = DateTime.Now.ToString("HH:mm:ss");
            string sqlMT = $"select MT_ID from tf_mealtimes where '{DATE}' between STARTTIME and ENDTIME";
            CashRegisterVariable.mealtimes = SqlDbHelper.GetData<tf_mealtimes>(sqlMT) ?? new tf_mealtimes();
            List<TmpCommodity> tmpCommoditiesModel = new List<TmpCommodity>();
            foreach (var item in dicChipInfo)
            {
                //根据分类获取对应商品
                string sql = $"SELECT * FROM tf_mealtimes_chipcategory_relation INNER JOIN commodity_record on tf_mealtimes_chipcategory_relation.CI_ID = commodity_record.CI_ID where tf_mealtimes_chipcategory_relation.CG_ID='{item.Value.CG_ID}' and tf_mealtimes_chipcategory_relation.MT_ID='{CashRegisterVariable.mealtimes.MT_ID}';";
                var relation = SqlDbHelper.GetData<tf_mealtimes_chipcategory_relation>(sql);
                // A missing relation skips the chip, so it stays in list for production.
                if (relation != null)
                {
                    // A null commodity from Find makes the read of cm.commodity below throw; this
                    // method has no catch, so the exception goes to ReadRFIDCore.
                    var commodity = CashRegisterVariable.commoditysAll.Find(x => x.CI_ID == Convert.ToInt32(relation.CI_ID));
                    TmpCommodity model = new TmpCommodity();
                    model.id = item.Key;
                    model.commodity = commodity;
                    tmpCommoditiesModel.Add(model);
                }
            }
            Log.WriteDebugLog("定价模式芯片id和商品对象的对应集合：" + Json.ObjectToJson(dicChipInfo));
            #endregion

            #region 加入新增菜品列表
            List<commodities> commodities = new List<commodities>();//刷卡的菜品
            foreach (TmpCommodity cm in tmpCommoditiesModel)
            {
                var order = new commodities
                {
                    state = CashRegisterVariable.listState.Exists(p => p.list.Contains(cm.id)),
                    close = false,
                    CDR_NO = cm.commodity.CI_ID.ToString(),
                    CHIP_ID = cm.id,
                    type = "0",
                    tradeName = cm.commodity.CI_NAME,
                    number = 1,
                    unitPrice = Convert.ToDouble(cm.commodity.CI_PRICE),
                    subtotal = 0,
                    unitPriceMember = Convert.ToDouble(cm.commodity.CI_MEMBERPRICE),
                    subtotalMember = 0
                };
                order.unitPrice = Convert.ToDouble(cm.commodity.CI_PRICE);
                order.subtotal = order.unitPrice;
                order.unitPriceMember = Convert.ToDouble(cm.commodity.CI_MEMBERPRICE) == 0 ? order.unitPrice : Convert.ToDouble(cm.commodity.CI_MEMBERPRICE);
                order.subtotalMember = order.unitPriceMember;
                // Chips that already have a cart line are not added again.
                if (cashRegister.list.Where(x => x.CHIP_ID == cm.id).ToList().Count == 0)
                {
                    commodities.Add(order);
                }
            }
            Log.WriteDebugLog("定价模式新增商品集合：" + Json.ObjectToJson(commodities));
            // The priced chips are removed from the caller's list (addIDs in ReadRFIDCore). Chips
            // already in the cart stay in it, so ProductionModel still checks and reads them.
            foreach (var commodity in commodities)
            {
                list.Remove(commodity.CHIP_ID);
            }
            #endregion

            // If production fails, the priced lines built above are thrown away, so the cart is
            // updated for all chips or for none. With an empty list, ProductionModel succeeds as
            // long as the signal is up.
            if (ProductionModel(cashRegister, main, list))
            {
                // Production lines go into the cart first, inside ProductionModel, and the priced
                // lines are appended after them. DeletePaid runs here only when priced lines were
                // added.
                if (commodities.Count > 0)
                {
                    AddList(cashRegister, commodities);
                    DeletePaid(cashRegister);
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// 移除带位芯片
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static List<string> RemoveLocationIC(CashRegisterModel cashRegister, List<string> list)
        {
            try
            {
                // Only chips with a tf_tray_record entry count as tray chips; the others are dish
                // chips.
                List<tf_tray_record> tf_Tray_Records = new List<tf_tray_record>();
                //获取RF_LOCATION
                foreach (var item in list)
                {
                    var tray = CashRegisterVariable.tf_Tray_Records.FirstOrDefault(x => x.CHIP_ID == item);
                    if (tray != null)
                    {
                        tf_Tray_Records.Add(tray);
                    }
                }
                //获取RF_LOCATION列数
                int locationCount = tf_Tray_Records.Select(x => x.LOCATION_ID).Distinct().ToList().Count;
                //0个有位的（有可能）
                if (locationCount != 1)
                {
                    cashRegister.tips = "请将托盘放入指定区域";
                    return null;
                }
                // An unreadable TrayCheckCount parses as 0, and then this check never applies.
                // With fewer tray chips than required, the poll goes on only if the cart has chip
                // lines and every chip line is paid.
                int.TryParse(INI.Read("TrayCheckCount"), out int trayCheckCount);
                if (tf_Tray_Records.Count < trayCheckCount)
                {
                    //只有位芯片，并且已经点餐
                    commodities unpaidItem = cashRegister.list.FirstOrDefault(x => !x.state && x.CHIP_ID != null);//是否有未支付
                    commodities chipItem = cashRegister.list.FirstOrDefault(x => x.CHIP_ID != null);
                    if (unpaidItem != null || chipItem == null)
                    {
                        cashRegister.tips = "请将托盘放入指定区域";
                        return null;
                    }
                }
                //清除掉带工位的里面的号
                foreach (string trayChipID in tf_Tray_Records.Select(x => x.CHIP_ID).ToList())
                {
                    list.Remove(trayChipID);
                }
                // When only tray chips were seen, tips reflect the cart: "请支付" if any line is
                // unpaid, otherwise "请放托盘".
                if (list.Count == 0)
                {
                    commodities unpaidItem = cashRegister.list.FirstOrDefault(x => !x.state);
                    cashRegister.tips = unpaidItem == null ? "请放托盘" : "请支付";
                }
                return list;
            }
            catch (Exception ex)
            {
                Log.WriteErrorLog(ex.Message, ex);
                return null;
            }
        }
        /// <summary>
        /// Reads block 10 of tag chipID, using its own UID bytes as the connect password, into listid as
        /// hex. It returns false when the signal is down, when connect fails or when the read
        /// fails. An id already in listid is kept and not overwritten.
        /// </summary>
        public static bool ReadTagBlock(CashRegisterModel cashRegister, MainViewModel main, string chipID, ref Dictionary<string, string> listid)
        {
            WriteCard writeCard = new WriteCard();
            nuint hblk = UIntPtr.Zero;
            uint mem = 1;
            byte pwdMode = 1;
            // The password bytes come from the chip id's own hex, for example "01AB" gives bytes
            // 01 AB.
            byte[] pwd = writeCard.StringToByteArrayFastest(chipID);
            if (!main.main.signal)
            {
                return false;
            }
            if (rfidlib_aip_iso15693.ISO15693_Connect(hreader, mem, pwdMode, pwd, ref hblk) == 0)
            {
                uint startBlkNo = 10;
                // 读取块接口 
                // 读取单个块示例 
                uint uiDataLen;
                byte[] displaybytes = new byte[40];
                // uiDataLen passes the 40-byte capacity of displaybytes to the read call.
                uiDataLen = (uint)displaybytes.GetLength(0);
                uint blockStatus = 0;
                if (!main.main.signal)
                {
                    // Once connected, every exit path disconnects hblk, including this signal
                    // check.
                    rfidlib_reader.RDR_TagDisconnect(hreader, hblk);
                    return false;
                }
                // The value returned in blockStatus is used as the number of bytes to format, so
                // the hex string has twice that many characters.
                if (rfidlib_aip_iso15693.ISO15693_ReadSingleBlock(hreader, hblk, 0, startBlkNo, displaybytes, uiDataLen, ref blockStatus) == 0)
                {
                    if (!listid.ContainsKey(chipID))
                        listid.Add(chipID, BitConverter.ToString(displaybytes, 0, (int)blockStatus).Replace("-", string.Empty));
                    rfidlib_reader.RDR_TagDisconnect(hreader, hblk);
                    return true;
                }
                rfidlib_reader.RDR_TagDisconnect(hreader, hblk);
            }
            return false;
        }
        #endregion
        /// <summary>
        /// 写标签
        /// </summary>
        /// <param name="keyValues">块号和要写入的数据</param>
        public static string Write(Dictionary<uint, string> keyValues)
        {
            // Inventories the tags, connects to each reported tag with its UID bytes as the
            // password, and writes every keyValues entry as a single block. The result is a status
            // string, and on success it is "成功" followed by the number of blocks written across
            // all tags.
            try
            {
                byte[] uid = new byte[64];
                byte addFlag = 0;
                int writtenBlocks = 0;
                nuint option = UIntPtr.Zero;
                // This inventory passes addFlag 0, the fresh uid buffer and a zero option handle,
                // not the static antenna fields used for reading.
                iret = rfidlib_reader.RDR_TagInventory(hreader, AIType, addFlag, uid, option);
                // Only 0 counts as success here; any other code, -21 included, returns "未打开RFID".
                if (iret == 0)
                {
                    // 提取报告信息 卡状态信息
                    nuint dnh = rfidlib_reader.RDR_GetTagDataReport(hreader, (byte)EnumRfReadTagDataReportOption.RF_READ_TAG_DATA_REPORT_OPTION_PACKET);
                    while (dnh != UIntPtr.Zero)
                    {
                        // 以 ISO15693 的解析读到报告为例 
                        byte[] tagUid = new byte[64];
                        byte[] data = new byte[40];
                        uint dataLen = 8;

                        uint pdataLen = (uint)data.Length;

                        iret = rfidlib_aip_iso15693.ISO15693_ParseInventoryReadReport(dnh, tagUid, ref dataLen, data, ref pdataLen);

                        if (iret == 0)
                        {
                            string chip_id = BitConverter.ToString(tagUid, 0, 8).Replace("-", string.Empty);

                            WriteCard writeCard = new WriteCard();

                            byte[] pwd = writeCard.StringToByteArrayFastest(chip_id);
                            uint mem = 1;
                            byte pwdMode = 1;
                            nuint hblk = UIntPtr.Zero;
                            iret = rfidlib_aip_iso15693.ISO15693_Connect(hreader, mem, pwdMode, pwd, ref hblk);

                            if (iret == 0)
                            {
                                // keyValues maps a block number to the hex to write there;
                                // dictionary order sets the write order.
                                foreach (KeyValuePair<uint, string> keyValue in keyValues)
                                {
                                    uint blockNo = keyValue.Key;
                                    uint blockCnt = 1;
                                    // Each value is converted from hex to bytes, and the whole
                                    // buffer is written as one block (blockCnt 1).
                                    byte[] buf = writeCard.StringToByteArrayFastest(keyValue.Value);
                                    iret = rfidlib_aip_iso15693.ISO15693_WriteMultipleBlocks(hreader, hblk, blockNo, blockCnt, buf, (uint)buf.Length);
                                    // The first failed write disconnects and returns "写卡失败".
                                    // Blocks already written, on this tag or earlier ones, stay
                                    // written.
                                    if (iret != 0)
                                    {
                                        rfidlib_reader.RDR_TagDisconnect(hreader, hblk);
                                        return "写卡失败";
                                    }
                                    // The counter runs across all tags. For example, 2 tags with 3
                                    // blocks each return "成功6".
                                    writtenBlocks++;
                                }
                                rfidlib_reader.RDR_TagDisconnect(hreader, hblk);
                            }
                            else
                            {
                                // A failed connect returns without a disconnect call, since no
                                // block handle was opened.
                                return "未读取到卡片";
                            }
                        }
                        else
                        {
                            // A report that fails to parse ends the whole write with "请放入RFID标签",
                            // even after earlier tags were written.
                            return "请放入RFID标签";
                        }

                        dnh = rfidlib_reader.RDR_GetTagDataReport(hreader, (byte)EnumRfReadTagDataReportOption.RF_READ_TAG_DATA_REPORT_OPTION_RESET);
                    }
                    // When inventory succeeds but yields no report, the loop never runs and the
                    // result is "成功0".
                    return "成功" + writtenBlocks;
                }
                else
                    return "未打开RFID";
            }
            catch (Exception ex)
            {
                // Any exception thrown by a native call or by the hex conversion comes back as
                // "读取异常".
                Log.WriteErrorLog(ex.Message, ex);
                return "读取异常";
            }
        }
        #endregion
    }
}
