/*
 * bindResp combines a status envelope (code, msg, result, status, type) with a string data field
 * and three lists of client, machine and store records. The lists are linked only through the
 * CLIENT_CODE values they share, plus STORE_CODE for machines and stores. Nothing here checks that
 * those codes match across the lists. Each record type is declared partial, so more members may be
 * declared in another part of the same class within this namespace.
 */
using POS.Model.MySQL;
using System.Collections.Generic;

namespace POS.Model.Response
{
    public class bindResp
    {
        public string code { get; set; }
        public string data { get; set; }
        public string msg { get; set; }
        public bool result { get; set; }

        public int status { get; set; }

        public int type { get; set; }

        /// <summary>
        /// All three lists stay null unless something fills them, so code that indexes or loops
        /// over them must check for null and for an empty list.
        /// </summary>
        public List<Clientinformation> clientInformation { get; set; }

        public List<MachineInformation> machineInformation { get; set; }

        public List<Storeinformation> storeInformation { get; set; }
    }

    public partial class Clientinformation
    {
        public string CLIENT_ID { get; set; }
        public string CLIENT_CODE { get; set; }
        public string CLIENT_NAME { get; set; }
        public long CREATETIME { get; set; }
        public long UPDATETIME { get; set; }
        public string USE_STATUS { get; set; }
        public string CLIENT_PERSON { get; set; }
        public string CLIENT_PHONE { get; set; }
        /// <summary>
        /// AREA_ID is the only int on a client record. Its other numeric members are the long
        /// CREATETIME and UPDATETIME.
        /// </summary>
        public int AREA_ID { get; set; }
        public string ADDR { get; set; }
        public string SYN_STATUS { get; set; }
        public string SERVICE_IP { get; set; }
    }

    public partial class MachineInformation
    {
        public string SEQNO { get; set; }
        public string MACHINE_NO { get; set; }
        public long CREATETIME { get; set; }
        public long UPDATETIME { get; set; }
        public string REGISTER_IP { get; set; }
        public string REMARKS { get; set; }
        public string USE_STATUS { get; set; }
        public string U_ID { get; set; }
        public string STORE_CODE { get; set; }
        public string CLIENT_CODE { get; set; }
        /// <summary>
        /// VAILD_TIME is a long like CREATETIME and UPDATETIME rather than a DateTime, so any
        /// conversion to a date happens where the value is read.
        /// </summary>
        public long VAILD_TIME { get; set; }
        public string MACHINE_NAME { get; set; }
        public string SYN_STATUS { get; set; }
        public string ONLINE { get; set; }
    }

    public partial class Storeinformation
    {
        public string STORE_ID { get; set; }
        public string STORE_NAME { get; set; }
        public string STORE_ADDR { get; set; }
        public string STORE_STATUS { get; set; }
        public string STORE_CODE { get; set; }
        public long CREATETIME { get; set; }
        public long UPDATETIME { get; set; }
        public string CLIENT_CODE { get; set; }
        public string STORE_DUTY_PERSON { get; set; }
        public string STORE_DUTY_PHONE { get; set; }
        public string SYN_STATUS { get; set; }
        public long VAILD_TIME { get; set; }
        /// <summary>
        /// APPID, SECRET and SMS are plain strings stored beside the ordinary store details, and
        /// the class does nothing else with them.
        /// </summary>
        public string APPID { get; set; }
        public string SECRET { get; set; }
        public string SMS { get; set; }
    }
}
