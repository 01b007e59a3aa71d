/*
 * loginResp carries status fields and one loginData client record. That record maps string keys to
 * Storeinfo entries, and each Storeinfo holds a list of Meterinfo records, so the data forms a
 * client, store and machine tree. Meterinfo has the same members as MachineInformation, and
 * detailsData minus MAC. Each of these is nonetheless a separate type.
 */
using System.Collections.Generic;

namespace POS.Model.Response
{
    /// <summary>
    /// There is no access modifier, so this class is internal, while loginData and the types nested
    /// under it are public.
    /// </summary>
    class loginResp
    {
        public string code { get; set; }
        public loginData data { get; set; }
        public string msg { get; set; }
        public bool result { get; set; }
        public int status { get; set; }
        public int type { get; set; }
    }

    public class loginData
    {

        public string ADDR { get; set; }
        public int AREA_ID { get; set; }
        public string CLIENT_CODE { get; set; }
        public string CLIENT_ID { get; set; }
        public string CLIENT_NAME { get; set; }
        public string CLIENT_PERSON { get; set; }
        public string CLIENT_PHONE { get; set; }
        public long CREATETIME { get; set; }
        public string SERVICE_IP { get; set; }
        public string SYN_STATUS { get; set; }
        public long UPDATETIME { get; set; }
        public string USE_STATUS { get; set; }
        /// <summary>
        /// The dictionary is keyed by string, and nothing here ties a key to its entry's
        /// STORE_CODE. A lookup by store code therefore works only if the keys happen to equal
        /// those codes, and one dictionary cannot hold two entries with the same key.
        /// </summary>
        public Dictionary<string, Storeinfo> storeInfo { get; set; }
    }

    public partial class Storeinfo
    {
        public string APPID { get; set; }
        public string CLIENT_CODE { get; set; }
        public long CREATETIME { get; set; }
        public string SECRET { get; set; }
        public string SMS { get; set; }
        public string STORE_ADDR { get; set; }
        public string STORE_CODE { get; set; }
        public string STORE_DUTY_PERSON { get; set; }
        public string STORE_DUTY_PHONE { get; set; }
        public string STORE_ID { get; set; }
        public string STORE_NAME { get; set; }
        public string STORE_STATUS { get; set; }
        public string SYN_STATUS { get; set; }
        public long UPDATETIME { get; set; }
        public long VAILD_TIME { get; set; }
        /// <summary>
        /// This list is null unless filled, so walking from client to store to machine needs a null
        /// check at each level.
        /// </summary>
        public List<Meterinfo> meterInfo { get; set; }
    }

    public partial class Meterinfo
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
    }
}
