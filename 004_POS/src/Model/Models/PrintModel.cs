/*
 * Holds one receipt as strings that are printed as given. Print.Lines puts a label in front of
 * each header and settlement field, and turns each PrintData into one four-column row.
 */
using System.Collections.Generic;

namespace POS.Model.Models
{
    /// <summary>
    /// 小票内容：单据头、商品行与结算信息，均为已格式化的文本
    /// </summary>
    public class PrintModel
    {
        public string COR_ID { get; set; }
        public string STORE_NAME { get; set; }
        public string MACHINE_NO { get; set; }
        public string U_NAME { get; set; }
        public string dateTime { get; set; }
        public string amount { get; set; }
        public string totalPrice { get; set; }
        public string payType { get; set; }
        public string netReceipts { get; set; }
        public string giveChange { get; set; }
        public string balance { get; set; }
        public string remarks { get; set; }
        public string discount { get; set; }
        public string address { get; set; }
        /// <summary>
        /// Starts as an empty list, so a receipt with no items still enumerates in Print.Lines.
        /// Setting it to null makes that loop throw, and PrintBill then only logs the error.
        /// </summary>
        public List<PrintData> list { get; set; } = new List<PrintData>();
    }

    /// <summary>
    /// 小票商品行
    /// </summary>
    public class PrintData
    {
        /// <summary>
        /// The fields are drawn in this order, in the columns from 0–40%, 40–60%, 60–80% and
        /// 80–100% of the printable width.
        /// </summary>
        public string name { get; set; }
        public string number { get; set; }
        public string price { get; set; }
        public string money { get; set; }
    }
}
