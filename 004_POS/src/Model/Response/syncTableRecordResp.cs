/*
 * syncTableRecordResp is a status envelope whose data and status are strings.
 * sync_table_recordResp is a separate record with table and key names, an int QUESTTIME and long
 * timestamps.
 */
namespace POS.Model.Response
{
    public class syncTableRecordResp
    {
        public string code { get; set; }
        public string data { get; set; }
        public string msg { get; set; }
        public bool result { get; set; }
        public string status { get; set; }
        public int type { get; set; }
    }

    /// <summary>
    /// This type is not nested in syncTableRecordResp, and nothing here links the two types.
    /// </summary>
    public class sync_table_recordResp
    {
        public string ANOTHER_NAME { get; set; }
        public string CLIENT_CODE { get; set; }
        public long CREATETIME { get; set; }
        public string INIT_STATUS { get; set; }
        public string ISM_STATUS { get; set; }
        public string PRIMARYKEY { get; set; }
        public int QUESTTIME { get; set; }
        public string SEQNO { get; set; }
        public string STORE_CODE { get; set; }
        public string TABLENAME { get; set; }
        public long UPDATETIME { get; set; }
    }
}
