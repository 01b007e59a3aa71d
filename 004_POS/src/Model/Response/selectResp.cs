/*
 * Every member is a string here, including result, status and type, unlike the envelopes that use
 * bool and int. It also adds an orderId.
 */
namespace POS.Model.Response
{
    public class selectResp
    {
        public string code { get; set; }
        public string data { get; set; }
        public string msg { get; set; }
        public string orderId { get; set; }
        public string result { get; set; }
        public string status { get; set; }
        public string type { get; set; }
    }
}
