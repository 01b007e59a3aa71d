/*
 * lineCardResp bundles records typed by the POS.Model.MySQL classes. It holds one card record, one
 * order record, lists of detail and member-account records, one member record, and a double
 * discount.
 */
using POS.Model.MySQL;
using System.Collections.Generic;

namespace POS.Model.Response
{
    public class lineCardResp
    {
        public tf_consume_card_record tf_Consume_Card_Record { get; set; }
        public tf_consume_order_record tf_Consume_Order_Record { get; set; }
        public List<tf_consume_details_record> tf_Consume_Details_Records { get; set; }
        public List<tf_member_account_record> tf_Member_Account_Records { get; set; }
        public tf_memberinfo tf_Memberinfo { get; set; }
        public double discount { get; set; }
    }
}
