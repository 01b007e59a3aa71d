/*
 * detailsResp holds the common status fields and a list of detailsData machine records.
 * detailsData has every member of MachineInformation plus MAC. Even so, the two are unrelated
 * types, so a value of one cannot be assigned to the other without copying each property.
 */
using System.Collections.Generic;

namespace POS.Model.Response
{
    public class detailsResp
    {
        public string code { get; set; }
        public string msg { get; set; }
        public bool result { get; set; }

        public int status { get; set; }

        public int type { get; set; }

        public List<detailsData> data { get; set; }
    }

    public partial class detailsData
    {
        public string SEQNO { get; set; }
        public string MACHINE_NO { get; set; }
        public string MACHINE_NAME { get; set; }
        public string REGISTER_IP { get; set; }
        public string REMARKS { get; set; }
        public string USE_STATUS { get; set; }
        public string U_ID { get; set; }
        public long CREATETIME { get; set; }
        public long UPDATETIME { get; set; }
        public string CLIENT_CODE { get; set; }
        public string STORE_CODE { get; set; }
        public long VAILD_TIME { get; set; }
        public string ONLINE { get; set; }
        public string SYN_STATUS { get; set; }
        public string MAC { get; set; }
    }
}
