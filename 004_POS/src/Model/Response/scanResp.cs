/*
 * scanResp holds status fields, a tradeNo, a long completeTime, a data string and a DataJson
 * object. DataJson in turn nests a PayConfig made of five string identifiers.
 */
namespace POS.Model.Response
{
    public class scanResp
    {
        public string code { get; set; }
        public long completeTime { get; set; }
        public string data { get; set; }
        public DataJson dataJson { get; set; }
        public string msg { get; set; }
        public bool result { get; set; }
        public int status { get; set; }
        /// <summary>
        /// tradeNo appears both here and inside DataJson, and nothing keeps the two copies equal.
        /// </summary>
        public string tradeNo { get; set; }
        public int type { get; set; }
    }

    public partial class DataJson
    {
        public string authCode { get; set; }
        public string clientCode { get; set; }
        public string code { get; set; }
        public string miId { get; set; }
        public string orderType { get; set; }
        public PayConfig payConfig { get; set; }
        public string payKind { get; set; }
        public string payType { get; set; }
        public string requestNum { get; set; }
        public string storeCode { get; set; }
        public string subsidy { get; set; }
        public string tradeNo { get; set; }
        /// <summary>
        /// transamt is a string, so treat it as text until it is parsed. Every DataJson member
        /// except missTime and payConfig is a string.
        /// </summary>
        public string transamt { get; set; }
        public string uId { get; set; }
        /// <summary>
        /// missTime is the only int in DataJson.
        /// </summary>
        public int missTime { get; set; }
        public string spbill_create_ip { get; set; }
        /// <summary>
        /// spbill_create_ip mixes snake case into otherwise camel-case names. Keep each name
        /// exactly as written.
        /// </summary>
        public string startTime { get; set; }
    }

    public partial class PayConfig
    {
        public string agentNum { get; set; }
        public string machineNum { get; set; }
        public string customerNum { get; set; }
        public string shopNum { get; set; }
        public string source { get; set; }
    }
}
