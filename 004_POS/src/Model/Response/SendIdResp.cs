/*
 * SendIdResp wraps a COMMAND string and one nested SendIdPARAM that holds the sn and id strings.
 */
using POS.Model.MySQL;

namespace POS.Model.Response
{
    public class SendIdResp
    {
        public string COMMAND { set; get; }
        public SendIdPARAM PARAM { set; get; }
    }

    public class SendIdPARAM
    {
        public string sn { set; get; }
        public string id { set; get; }
    }
}
