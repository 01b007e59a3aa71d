/*
 * Like the other status envelopes, except that status is a string and data is an untyped object
 * that callers must cast or inspect.
 */
namespace POS.Model.Response
{
    public class qrcodeCheckResp
    {
        public string code { get; set; }
        public object data { get; set; }
        public string msg { get; set; }
        public bool result { get; set; }

        public string status { get; set; }

        public int type { get; set; }
    }
}
