/*
 * Two flat shapes made only of strings: MobileFaceOpenResp holds a code and message pair, and
 * MobileFacePayResp holds card, person and method values.
 */
namespace POS.Model.Response
{
    public class MobileFaceOpenResp
    {
        public string code { get; set; }
        public string message { get; set; }
    }
    public class MobileFacePayResp
    {
        public string card_id { get; set; }
        public string person_no { get; set; }
        public string person_phone { get; set; }
        public string method { get; set; }
    }
}
