/*
 * Backs the receipt-reprint window. Construction loads the five newest orders from the local
 * database, with their line items and a quantity total per order. It also loads every commodity
 * row, used as a fallback when naming items. The grid binds to list and SelectedItem. OKCmd,
 * enabled only with a selection, finds the order and its lines in the cached lists and builds a
 * PrintModel for Print.PrintBill. QuitCmd cleans up and closes myWindow, which the hosting window
 * must assign.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GalaSoft.MvvmLight.CommandWpf;
using MySql.Data.MySqlClient;
using POS.Model.Models;
using POS.Model.MySQL;
using POS.ViewModel.DAL;
using POS.ViewModel.InterfaceRequest;
using POS.ViewModel.Mapping;

namespace POS.ViewModel
{
    public class PrintBillViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        #region 属性
        private List<dataGridData> _list;

        public List<dataGridData> list
        {
            get { return _list; }
            set { _list = value; RaisePropertyChanged(() => list); }
        }
        /// <summary>
        /// Assigned by the hosting window; ExcuteQuit closes it.
        /// </summary>
        public Window myWindow { get; set; }

        private dataGridData _SelectedItem;

        public dataGridData SelectedItem
        {
            get { return _SelectedItem; }
            set { _SelectedItem = value; RaisePropertyChanged(() => SelectedItem); }
        }

        /// <summary>
        /// Line items for every order in list, so ExcuteOK can filter by COR_ID without another
        /// query.
        /// </summary>
        private List<tf_consume_details_record> listDetails;

        private Dictionary<string, string> payType;

        /// <summary>
        /// All commodity rows. PrintBills uses the one whose CI_ID matches the store's PRICING
        /// value when a line has no match in the in-memory list.
        /// </summary>
        private List<commodity_record> commodity_Records;
        /// <summary>
        /// Order headers behind the grid rows; ExcuteOK finds the selected one here.
        /// </summary>
        private List<tf_consume_card_record> listCard;
        #endregion
        public PrintBillViewModel()
        {
            list = new List<dataGridData>();
            listDetails = new List<tf_consume_details_record>();
            payType = new Dictionary<string, string>();
            // GetList runs before the payment names are added. PrintBills names the pay type
            // from CashRegisterVariable.payType, not from this list.
            GetList();
            payType.Add("0", "现金");
            payType.Add("1", "会员卡");
            payType.Add("2", "微信");
            payType.Add("3", "支付宝");
            payType.Add("4", "银行卡");

            string sql = "select * from commodity_record";
            commodity_Records = SqlDbHelper.GetList<commodity_record>(sql);

        }

        /// <summary>
        /// 读取订单
        /// </summary>
        public void GetList()
        {
            list.Clear();
            listDetails.Clear();

            // The five newest orders by CREATETIME; row i gets serialNumber i + 1.
            string sql = "select * from tf_consume_card_record order by CREATETIME desc limit 5;";
            listCard = SqlDbHelper.GetList<tf_consume_card_record>(sql);

            for (int i = 0; i < listCard.Count; i++)
            {
                // COR_ID is escaped, and a null COR_ID becomes an empty string.
                sql = "select * from tf_consume_details_record where COR_ID='" + MySqlHelper.EscapeString(listCard[i].COR_ID ?? "") + "'";
                List<tf_consume_details_record> details = SqlDbHelper.GetList<tf_consume_details_record>(sql);
                int number = 0;
                foreach (tf_consume_details_record item in details)
                {
                    listDetails.Add(item);
                    // Sums line quantities; for example, lines of "2" and "3" give goodsNo 5. A
                    // non-integer CDR_NUMBER makes int.Parse throw.
                    number += int.Parse(item.CDR_NUMBER);
                }
                dataGridData dataGrid = new dataGridData();
                dataGrid.serialNumber = i + 1;
                dataGrid.OrderNumber = listCard[i].COR_ID;
                dataGrid.goodsNo = number;
                dataGrid.money = listCard[i].CCR_MONEY;
                list.Add(dataGrid);
            }

        }

        #region 确认
        private RelayCommand okCmd;

        /// <summary>
        /// Gets the OKCmd.
        /// </summary>
        public RelayCommand OKCmd
        {
            get
            {
                // The second delegate is canExecute, so the command is enabled only while a row is
                // selected.
                return okCmd
                    ?? new RelayCommand(
                    () =>
                    {
                        ExcuteOK();
                    },
                    () =>
                    {
                        return CanExcuteOK();
                    }, false);
            }
            set
            {
                okCmd = value;
            }
        }
        public void ExcuteOK()
        {
            tf_consume_card_record record = listCard.Find(x => x.COR_ID == SelectedItem.OrderNumber);
            List<tf_consume_details_record> details = listDetails.Where(x => x.COR_ID == SelectedItem.OrderNumber).ToList();
            PrintBills(record, details);
        }
        public bool CanExcuteOK()
        {
            return SelectedItem != null;
        }
        #endregion

        #region 退出
        private RelayCommand quitCmd;

        /// <summary>
        /// Gets the QuitCmd.
        /// </summary>
        public RelayCommand QuitCmd
        {
            get
            {
                return quitCmd
                    ?? new RelayCommand(
                    () =>
                    {
                        ExcuteQuit();
                    }, false);
            }
            set
            {
                quitCmd = value;
            }
        }
        public void ExcuteQuit()
        {
            // MvvmLight's Cleanup unregisters this view model from the messenger before the window
            // closes.
            Cleanup();
            myWindow.Close();
        }
        #endregion
        /// <summary>
        /// 打印小票
        /// </summary>
        /// <param name="tf_Consume_Card_Record"></param>
        /// <param name="tf_Consume_Details_Records"></param>
        public void PrintBills(tf_consume_card_record tf_Consume_Card_Record, List<tf_consume_details_record> tf_Consume_Details_Records)
        {
            PrintModel printModel = new PrintModel();
            printModel.COR_ID = tf_Consume_Card_Record.COR_ID;
            printModel.STORE_NAME = CashRegisterVariable.tf_Store_Record.STORE_NAME;
            printModel.MACHINE_NO = CashRegisterVariable.tf_Meter_Record.MACHINE_NO;
            printModel.U_NAME = CashRegisterVariable.tf_Userinfo.UNAME;
            printModel.dateTime = tf_Consume_Card_Record.CREATETIME;
            int amount = 0;
            foreach (var item in tf_Consume_Details_Records)
            {
                PrintData printData = new PrintData();
                // Matches CDR_NO against CI_ID in the in-memory commodity list first. If there is
                // no match, the database commodity whose CI_ID equals store_Config.PRICING
                // supplies the name. Lines still unmatched are left off the receipt and out of
                // amount.
                commodity_record commodity_Record = CashRegisterVariable.commoditys.Find(x => x.CI_ID.ToString() == item.CDR_NO);
                if (commodity_Record == null && commodity_Records != null)
                {
                    commodity_Record = commodity_Records.Find(x => x.CI_ID.ToString() == CashRegisterVariable.store_Config.PRICING);
                }
                if (commodity_Record != null)
                {
                    printData.name = commodity_Record.CI_NAME;
                    printData.number = item.CDR_NUMBER;
                    printData.price = item.CDR_UNIT_PRICE;
                    printData.money = item.CDR_MONEY;
                    amount += int.Parse(item.CDR_NUMBER);
                    printModel.list.Add(printData);
                }
            }
            printModel.amount = amount.ToString();
            printModel.totalPrice = tf_Consume_Card_Record.CCR_MONEY.ToString();
            // Indexer lookup: a pay type code missing from CashRegisterVariable.payType throws
            // KeyNotFoundException.
            printModel.payType = CashRegisterVariable.payType[tf_Consume_Card_Record.CCR_PAY_TYPE];
            // Null money prints as an empty string. Otherwise the value is rounded to two places
            // and then shown with one, for example 25.678 becomes 25.68 and prints as "25.7".
            if (tf_Consume_Card_Record.CCR_MONEY == null)
            {
                printModel.netReceipts = tf_Consume_Card_Record.CCR_MONEY.ToString();
            }
            else
            {
                printModel.netReceipts = Math.Round((decimal)tf_Consume_Card_Record.CCR_MONEY, 2).ToString("0.0");
            }
            printModel.giveChange = "0";       
            printModel.balance = tf_Consume_Card_Record.CCR_ORIGINALAMOUNT.ToString();
            printModel.remarks = "消费(" + CashRegisterVariable.tf_Store_Record.STORE_NAME + ")";
            // DISCOUNT_REMARK is read as a whole percentage, so "85" prints 0.85. Null or empty
            // prints 1.0.
            if (tf_Consume_Card_Record.DISCOUNT_REMARK == null || tf_Consume_Card_Record.DISCOUNT_REMARK == "")
            {
                printModel.discount = "1.0"; 
            }
            else
            {
                printModel.discount = (Convert.ToInt32(tf_Consume_Card_Record.DISCOUNT_REMARK) * 1.0 / 100.0).ToString("0.00");
            }
            printModel.address = CashRegisterVariable.tf_Store_Record.STORE_ADDR;
            // Print reads its static data field, so that field is filled just before PrintBill is
            // called.
            Print.data = printModel;
            Print.PrintBill();
        }
    }

    /// <summary>
    /// One grid row per order: its position, order id, total item quantity and order money.
    /// </summary>
    public class dataGridData
    {
        public dataGridData()
        {
        }
        public int serialNumber { get; set; }

        public string OrderNumber { get; set; }

        public int goodsNo { get; set; }

        public decimal? money { get; set; }

    }
}
