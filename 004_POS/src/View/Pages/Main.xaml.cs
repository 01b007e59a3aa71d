/*
 * Handles a button click on the main page by building a fixed response payload as a JSON string
 * and passing it through the app's JSON-to-object mapper as an outsourceResp. The result is not
 * kept, so the click's only visible effect is a log line when deserialization throws. The payload
 * has the shape of a full response: a card record, a result code and message, the member's
 * accounts and the order.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using POS.ViewModel.Mapping;
using POS.Model.Response;
using POS.Model.Request;
using System.Windows.Threading;
using POS.ViewModel;
using POS.ViewModel.DAL;
using POS.Model.MySQL;
using System.Net.NetworkInformation;

namespace POS.View.Pages
{
    /// <summary>
    /// Main.xaml 的交互逻辑
    /// </summary>
    public partial class main : Page
    {
        /// <summary>
        /// Creates the page. Nothing is set up here beyond the controls declared in XAML.
        /// </summary>
        public main()
        {
            // Builds the controls from Main.xaml. Any code that touches named controls must run
            // after this call.
            InitializeComponent();
        }

        /// <summary>
        /// The handler takes no input from the click. Both sender and the event args are ignored.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The sample figures agree with each other: each BEFOREAMOUNT minus its MONEY gives
            // its ORIGINALAMOUNT. For example, subsidy 95.90 - 1 = 94.9, which equals the BALANCE
            // of the data.account entry whose ACCOUNT_ID matches SUBSIDY_ACCOUNT_ID. Cash works
            // the same way: 110.10 - 0 = 110.1. The value types are mixed. CCR_MONEY and
            // TOTAL_RECHARGE_MONEY are quoted strings, while BALANCE and the other amounts are
            // numbers. CREATETIME is numeric in data.account but a string in cardJson and
            // orderJson, so the mapper must accept both forms.
            string sampleJson = "{" +
    "\"cardJson\": {" +
        "\"CASH_ACCOUNT_ID\": \"16623619818221021819\"," +
        "\"CASH_BEFOREAMOUNT\": 110.10," +
        "\"CASH_MONEY\": 0," +
        "\"CASH_ORIGINALAMOUNT\": 110.1," +
        "\"CCR_BEFOREAMOUNT\": 206.00," +
        "\"CCR_DATABASE_STATUS\": \"0\"," +
        "\"CCR_ID\": \"16674140507802875289\"," +
        "\"CCR_MONEY\": \"1.00\"," +
        "\"CCR_ORIGINALAMOUNT\": 205.00," +
        "\"CCR_PAY_TYPE\": \"7\"," +
        "\"CCR_STATUS\": \"1\"," +
        "\"CCR_UPLOAD_STATUS\": \"\"," +
        "\"CLIENT_CODE\": \"165595313716112\"," +
        "\"COR_ID\": \"16674140507781326875\"," +
        "\"CREATETIME\": \"2022 - 11 - 03 10:34:10\"," +
        "\"DISCOUNT_MONEY\": 0," +
        "\"DISCOUNT_REMARK\": \"100\"," +
        "\"ELAPSEDTIME\": 67," +
        "\"IC_ID\": \"\"," +
        "\"IC_SERIAL_NUMBER\": \"\"," +
        "\"ISM_STATUS\": \"0\"," +
        "\"MACHINE_NO\": \"165958402571216\"," +
        "\"MI_ID\": \"16623619431181681411\"," +
        "\"MT_ID\": \"2\"," +
        "\"OPEN_ID\": \"\"," +
        "\"PAY_REMARK\": \"消费(总店) 折扣: 1.0\"," +
        "\"PUSH_REMARK\": \"0\"," +
        "\"REFUND_MONEY\": 0," +
        "\"REFUND_STATUS\": \"0\"," +
        "\"STORE_CODE\": \"0000\"," +
        "\"SUBSIDY_ACCOUNT_ID\": \"16623619818271591409\"," +
        "\"SUBSIDY_BEFOREAMOUNT\": 95.90," +
        "\"SUBSIDY_MONEY\": 1," +
        "\"SUBSIDY_ORIGINALAMOUNT\": 94.9," +
        "\"TEMPORARY1\": \"0\"," +
        "\"TEMPORARY2\": \"\"," +
        "\"TEMPORARY3\": \"\"," +
        "\"TEMPORARY4\": \"\"," +
        "\"U_ID\": \"16559533327491061988\"" +
    "}," +
    "\"code\": \"0000\"," +
    "\"data\": {" +
        "\"account\": [" +
            "{" +
                "\"ACCOUNT_ID\": \"16623619818221021819\"," +
                "\"ACCOUNT_STATUS\": \"0\"," +
                "\"ACCOUNT_TYPE\": \"0\"," +
                "\"BALANCE\": 110.1," +
                "\"CLIENT_CODE\": \"165595313716112\"," +
                "\"CREATETIME\": 1662361981000," +
                "\"ISM_STATUS\": \"2\"," +
                "\"MEMBER_IMG\": \"0\"," +
                "\"MI_ADDR\": \"\"," +
                "\"MI_ID\": \"16623619431181681411\"," +
                "\"MI_NAME\": \"1\"," +
                "\"MI_NO\": \"123456\"," +
                "\"MI_PAPERWORK_NO\": \"\"," +
                "\"MI_PASSWORD\": \"PASSWORD_HASH_PLACEHOLDER\"," +
                "\"MI_PHONE\": \"13800000000\"," +
                "\"MI_STATUS\": \"0\"," +
                "\"MI_TYPE\": \"16559533334841281589\"," +
                "\"OPEN_ID\": \"OPEN_ID_PLACEHOLDER\"," +
                "\"REFUND_STATUS\": \"0\"," +
                "\"STORE_CODE\": \"0000\"," +
                "\"TOTAL_RECHARGE_MONEY\": \"1242.1\"," +
                "\"UPDATETIME\": 1666850848000," +
                "\"U_ID\": \"16559533327491061988\"" +
            "}," +
            "{" +
                "\"ACCOUNT_ID\": \"16623619818271591409\"," +
                "\"ACCOUNT_STATUS\": \"0\"," +
                "\"ACCOUNT_TYPE\": \"1\"," +
                "\"BALANCE\": 94.9," +
                "\"CLIENT_CODE\": \"165595313716112\"," +
                "\"CREATETIME\": 1662361981000," +
                "\"ISM_STATUS\": \"2\"," +
                "\"MEMBER_IMG\": \"0\"," +
                "\"MI_ADDR\": \"\"," +
                "\"MI_ID\": \"16623619431181681411\"," +
                "\"MI_NAME\": \"1\"," +
                "\"MI_NO\": \"123456\"," +
                "\"MI_PAPERWORK_NO\": \"\"," +
                "\"MI_PASSWORD\": \"PASSWORD_HASH_PLACEHOLDER\"," +
                "\"MI_PHONE\": \"13800000000\"," +
                "\"MI_STATUS\": \"0\"," +
                "\"MI_TYPE\": \"16559533334841281589\"," +
                "\"OPEN_ID\": \"OPEN_ID_PLACEHOLDER\"," +
                "\"REFUND_STATUS\": \"0\"," +
                "\"STORE_CODE\": \"0000\"," +
                "\"TOTAL_RECHARGE_MONEY\": \"350\"," +
                "\"UPDATETIME\": 1667440779000," +
                "\"U_ID\": \"16559533327491061988\"" +
            "}" +
        "]" +
    "}," +
    "\"msg\": \"支付成功\"," +
    "\"orderJson\": {" +
        "\"ADDR_ID\": 0," +
        "\"CLIENT_CODE\": \"165595313716112\"," +
        "\"COR_AMOUNT\": 1," +
        "\"COR_ID\": \"16674140507781326875\"," +
        "\"COR_MONERY\": 1," +
        "\"COR_STATUS\": \"0\"," +
        "\"COR_TYPE\": \"0\"," +
        "\"CREATETIME\": \"2022 - 11 - 03 10:34:10\"," +
        "\"DESK_NO\": \"\"," +
        "\"EATTIME\": \"\"," +
        "\"ISM_STATUS\": \"0\"," +
        "\"MACHINE_NO\": \"165958402571216\"," +
        "\"STORE_CODE\": \"0000\"," +
        "\"UPDATETIME\": \"2022 - 11 - 03 10:34:10\"," +
        "\"U_ID\": \"16559533327491061988\"" +
    "}," +
    "\"result\": true," +
    "\"status\": 200," +
    "\"type\": 0" +
"}";
            // Guards the parse against a null or empty string. With the literal above, the check
            // always passes.
            if (!string.IsNullOrEmpty(sampleJson))
            {
                // The try block keeps a mapping failure from escaping the click handler.
                try
                {
                    // Deserializes the payload into outsourceResp and discards the returned
                    // object. This line only checks that the keys and value types above map
                    // without throwing.
                    Json.JsonToObject<outsourceResp>(sampleJson);
                }
                catch (Exception ex)
                {
                    // Only ex.Message is written. The exception type and stack trace are dropped,
                    // and the handler returns normally.
                    Log.WriteLog(ex.Message);
                }
            }
        }
    }
}
