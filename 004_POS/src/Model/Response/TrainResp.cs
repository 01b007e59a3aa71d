/*
 * TrainResp pairs status fields with one nested TrainRespData record. The status fields are
 * result, msg and code as strings, and type and status as ints.
 */
namespace POS.Model.Response
{
    /// <summary>
    /// There is no access modifier, so this class is internal to its assembly while TrainRespData
    /// is public.
    /// </summary>
    class TrainResp
    {
        public string result { get; set; }
        public string msg { get; set; }
        public string code { get; set; }
        public TrainRespData data { get; set; }
        public int type { get; set; }
        public int status { get; set; }
    }

    public class TrainRespData
    {
        public string MI_TYPE { get; set; }
        public string MI_NO { get; set; }
        public string MI_NAME { get; set; }
        public string SEQNO1 { get; set; }
        /// <summary>
        /// SEQNO1 is a string and SEQNO an int. They are separate properties, and neither is
        /// derived from the other.
        /// </summary>
        public int SEQNO { get; set; }
        public string CLIENT_CODE { get; set; }
        public string STORE_CODE { get; set; }
        public long CREATETIME { get; set; }
        public long UPDATETIME { get; set; }
        public string TRAIN_TASK_NAME { get; set; }
        public string TRAIN_TASK_STATUS { get; set; }
        public string U_ID { get; set; }
        public string MT_ID { get; set; }
    }
}
