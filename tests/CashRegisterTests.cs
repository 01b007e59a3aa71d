/*
 * Drives CashRegisterViewModel's commands and the static RFID basket helpers on a till built
 * without constructors, with the static CashRegisterVariable state set to a fixed store, user, a
 * 90 discount rate and twelve commodities. The constructor clears the consume, card, member and
 * account tables, so each test's database checks see only its own rows. CashRegisterVariable and
 * Print.data are static and survive between tests, so the constructor resets them every time.
 * Expected tips are UI strings compared exactly as shown.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CommonServiceLocator;
using GalaSoft.MvvmLight.Ioc;
using Newtonsoft.Json.Linq;
using POS.Model.Models;
using POS.Model.MySQL;
using POS.ViewModel;
using POS.ViewModel.BLL;
using POS.ViewModel.Extend;
using POS.ViewModel.Mapping;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The cash register's sale and payment jobs, run through CashRegisterViewModel's commands and
    /// the RFID basket rules as the page calls them, against the test MariaDB.
    /// </summary>
    [Collection("servers")]
    public class CashRegisterTests
    {
        private readonly Servers servers;
        private readonly CashRegisterViewModel till;

        public CashRegisterTests(Servers servers)
        {
            this.servers = servers;
            // Clearing these tables makes counts such as "no consume record after too little cash"
            // hold, and lets Member insert the same card ids in every test.
            servers.Execute("DELETE FROM tf_consume_card_record; DELETE FROM tf_consume_order_record; DELETE FROM tf_consume_details_record;"
                + "DELETE FROM tf_cardinfo; DELETE FROM tf_memberinfo; DELETE FROM tf_member_account_record;");
            // What the start loads (MainViewModel -> CashRegisterVariable.Initialization, Bind).
            CashRegisterVariable.Initialization();
            // MACHINE_NO "1001" is what the settlement test's query filters on.
            CashRegisterVariable.tf_Meter_Record = new tf_meter_record { MACHINE_NO = "1001", CLIENT_CODE = "C1", STORE_CODE = "S1" };
            CashRegisterVariable.tf_Userinfo = new tf_userinfo { U_ID = "u1", UNAME = "cashier" };
            // PRICING "9000" reappears as the CDR_NO of a priced-goods line.
            CashRegisterVariable.store_Config = new store_config { STORE_TYPE = "0", PRICING = "9000" };
            CashRegisterVariable.tf_Store_Record = new tf_store_record { STORE_NAME = "canteen" };
            // With DISCOUNT_RATE_C1 "90" a sale of 25 is recorded as 22.5, and 12 as 10.8.
            CashRegisterVariable.tf_Discount_Record = new tf_discount_record { DISCOUNT_TYPE = "0", DISCOUNT_RATE_C1 = "90" };
            CashRegisterVariable.tf_Meter_Config_Record = new tf_meter_config_record { ISPRINT = "0" };
            CashRegisterVariable.mealtimes = new tf_mealtimes { MT_ID = "2" };
            // CI_ID runs from 1 to 12, with price i and member price i - 0.5, formatted
            // invariantly so 1.5 stays "1.5" under any culture. The paging test expects pages of
            // ten, so there are two pages: 1-10 and 11-12.
            CashRegisterVariable.commoditys = Enumerable.Range(1, 12).Select(i => new commodity_record
            {
                CI_ID = i, CI_NAME = "dish" + i, CI_PRICE = i.ToString(), CI_MEMBERPRICE = (i - 0.5).ToString(CultureInfo.InvariantCulture)
            }).ToList();
            CashRegisterVariable.pagecount = 0;
            CashRegisterVariable.fixedPriceState = false;
            // A null openFace keeps the face terminal out of the sale. Only the face test sets it,
            // and it resets it in its finally block.
            CashRegisterVariable.openFace = null;
            // Cleared so the receipt the cash test reads is the one its own sale produced.
            Print.data = null;
            till = Till();
        }

        /// <summary>
        /// The view model and its basket in their idle state, built without their constructors:
        /// those register the basket with WPF's binding engine and start the till's timers and
        /// servers, and Mono has no WPF.
        /// </summary>
        private static CashRegisterViewModel Till()
        {
            // GetUninitializedObject runs no constructor and no field initialiser, so every member
            // the commands read must be set here; anything left unset stays null or zero.
            var model = (CashRegisterModel)FormatterServices.GetUninitializedObject(typeof(CashRegisterModel));
            model.list = Collection<commodities>();
            model.recentFlow = Collection<RecentFlow>();
            model.btnlist = new List<commodity_record>();
            model.money = "";
            // The idle tab. The member test expects 0 once a member is found.
            model.tabIndex = 2;
            model.tips = "请放托盘";
            var till = (CashRegisterViewModel)FormatterServices.GetUninitializedObject(typeof(CashRegisterViewModel));
            till.cashRegister = model;
            return till;
        }

        private static ThreadSafeCollection<T> Collection<T>()
        {
            var collection = (ThreadSafeCollection<T>)FormatterServices.GetUninitializedObject(typeof(ThreadSafeCollection<T>));
            // Runs ObservableCollection<T>'s parameterless constructor on the bare object so its
            // inner list exists, while ThreadSafeCollection's own constructor is still skipped.
            typeof(ObservableCollection<T>).GetConstructor(Type.EmptyTypes).Invoke(collection, null);
            return collection;
        }

        private static commodities Line(int number, double price, double memberPrice, bool paid = false)
        {
            // Subtotals are price x number, e.g. Line(2, 10, 9) gives 20 and a member subtotal of
            // 18. paid sets state, which marks the line as already paid.
            return new commodities
            {
                type = "2", tradeName = "dish", CDR_NO = "1", number = number, state = paid, close = true,
                unitPrice = price, subtotal = price * number, unitPriceMember = memberPrice, subtotalMember = memberPrice * number
            };
        }

        /// <summary>
        /// A member card with its member and two accounts (cash 10, subsidy 2.5).
        /// </summary>
        private void Member(string card, string member, string cardStatus, string memberStatus, string accountStatus)
        {
            // The two accounts, 10 and 2.5, make the 12.5 balance checked later. The member name
            // is "name" plus the member id and the phone "138" plus the id, e.g. name4 and 1384.
            servers.Execute("INSERT INTO tf_cardinfo (IC_ID, MI_ID, IC_STATUS) VALUES (@p0, @p1, @p2);"
                + "INSERT INTO tf_memberinfo (MI_ID, MI_NAME, MI_PHONE, MI_STATUS) VALUES (@p1, CONCAT('name', @p1), CONCAT('138', @p1), @p3);"
                + "INSERT INTO tf_member_account_record (ACCOUNT_ID, MI_ID, ACCOUNT_TYPE, ACCOUNT_STATUS, BALANCE) VALUES (CONCAT(@p1, 'c'), @p1, '0', @p4, '10'), (CONCAT(@p1, 's'), @p1, '1', @p4, '2.5');",
                card, member, cardStatus, memberStatus, accountStatus);
        }

        [Fact]
        public void BasketTotalsCountOnlyUnpaidLinesAndSetTheTip()
        {
            CashRegisterModel basket = till.cashRegister;
            // Two unpaid 10s give count 2, total 20 and member total 18. The paid 7 line counts
            // nowhere.
            commodities rice = Line(2, 10, 9);
            RFID.Add(basket, rice);
            RFID.Add(basket, Line(1, 7, 7, paid: true));
            Assert.Equal(2, basket.count);
            Assert.Equal(20.0, basket.total);
            Assert.Equal(18.0, basket.totalMember);
            Assert.Equal(20.0, basket.receivable);
            Assert.Equal("请支付", basket.tips);

            // With no unpaid line left, count and total become null, while totalMember and
            // receivable become 0.0.
            RFID.Remove(basket, rice);
            Assert.Null(basket.count);
            Assert.Null(basket.total);
            Assert.Equal(0.0, basket.totalMember);
            Assert.Equal(0.0, basket.receivable);
            Assert.Equal("已支付", basket.tips);

            // New goods clear the paid lines left by the last sale.
            RFID.DeletePaid(basket);
            Assert.Empty(basket.list);
            Assert.Equal("请放托盘", basket.tips);
        }

        [Fact]
        public void NumberEditAndDeleteRecountTheBasket()
        {
            CashRegisterModel basket = till.cashRegister;
            basket.btnlist = CashRegisterVariable.commoditys.Take(CashRegisterVariable.pagesize).ToList();
            // The argument indexes btnlist, whose first page is CI_ID 1-10, so 0 adds CDR_NO "1"
            // and 2 adds "3".
            till.CommodityCmd.Execute(0);
            till.CommodityCmd.Execute(2);
            commodities dish = basket.list.Single(x => x.CDR_NO == "3");

            // The number box's TextChanged hands its line to TextNumberChangedCmd.
            dish.number = 3;
            // Dish 3 at 3 x 3 = 9 plus dish 1 at 1 gives count 4 and total 10; member prices 2.5 x
            // 3 + 0.5 give 8.
            till.TextNumberChangedCmd.Execute(dish);
            Assert.Equal(9.0, dish.subtotal);
            Assert.Equal(4, basket.count);
            Assert.Equal(10.0, basket.total);
            Assert.Equal(8.0, basket.totalMember);

            till.DeleteCommodityCmd.Execute(basket.list.Single(x => x.CDR_NO == "1"));
            Assert.Equal(9.0, basket.total);

            dish.number = 0;
            // A number of 0 drops the line, and the empty basket returns to the idle tip with a
            // null total.
            till.TextNumberChangedCmd.Execute(dish);
            Assert.Empty(basket.list);
            Assert.Null(basket.total);
            Assert.Equal("请放托盘", basket.tips);
        }

        [Fact]
        public void ShortcutButtonsAddTheirCommodityAndPageWithinTheList()
        {
            CashRegisterModel basket = till.cashRegister;
            basket.btnlist = CashRegisterVariable.commoditys.Take(CashRegisterVariable.pagesize).ToList();
            // From page one, Next shows 11 and 12. A second Next stays on the last page, and two
            // Previous steps stop at page one.
            till.PageTurningCmd.Execute("Next");
            Assert.Equal(new[] { 11, 12 }, basket.btnlist.Select(x => x.CI_ID));
            till.PageTurningCmd.Execute("Next");
            Assert.Equal(new[] { 11, 12 }, basket.btnlist.Select(x => x.CI_ID));
            till.PageTurningCmd.Execute("Previous");
            till.PageTurningCmd.Execute("Previous");
            Assert.Equal(Enumerable.Range(1, 10), basket.btnlist.Select(x => x.CI_ID));

            // Pressing index 1 twice raises one line to number 2 rather than adding a second line:
            // total 2 x 2 = 4, member total 1.5 x 2 = 3.
            till.CommodityCmd.Execute(1);
            till.CommodityCmd.Execute(1);
            commodities dish = Assert.Single(basket.list);
            Assert.Equal("2", dish.CDR_NO);
            Assert.Equal(2, dish.number);
            Assert.Equal(4.0, basket.total);
            Assert.Equal(1.5, dish.unitPriceMember);
            Assert.Equal(3.0, basket.totalMember);
            Assert.Equal("请支付", basket.tips);
        }

        [Fact]
        public void HeldOrderLeavesTheBasketAndComesBackOnMerge()
        {
            CashRegisterModel basket = till.cashRegister;
            basket.money = "12.5";
            // The typed amount "12.5" becomes the price of a single priced-goods line.
            till.PricedGoodCmd.Execute(null);
            commodities priced = Assert.Single(basket.list);
            Assert.Equal("定价商品", priced.tradeName);
            Assert.Equal("9000", priced.CDR_NO);
            Assert.Equal(12.5, basket.total);

            // Holding moves the whole basket to CashRegisterVariable.orderList, counted as one
            // order worth 12.5.
            till.OrderCmd.Execute("HangOrder");
            Assert.Empty(basket.list);
            Assert.Equal(1, basket.upOrderNumber);
            Assert.Equal(12.5, basket.upOrderMoney);
            Assert.Equal("请放托盘", basket.tips);

            basket.btnlist = CashRegisterVariable.commoditys.Take(CashRegisterVariable.pagesize).ToList();
            till.CommodityCmd.Execute(1);
            // Merging brings the held 12.5 line back beside dish 2 (price 2), making 14.5, and
            // empties orderList.
            till.OrderCmd.Execute("MergeOrder");
            Assert.Equal(2, basket.list.Count);
            Assert.Equal(14.5, basket.total);
            Assert.Equal(0, basket.upOrderNumber);
            Assert.Empty(CashRegisterVariable.orderList);
            Assert.Equal("请支付", basket.tips);
        }

        [Fact]
        public void FixedPriceStaysThroughRefreshUntilSetToZero()
        {
            CashRegisterModel basket = till.cashRegister;
            basket.money = "8";
            till.FixedPriceCmd.Execute(null);
            Assert.True(CashRegisterVariable.fixedPriceState);
            Assert.Equal("固价模式：8元", basket.fixedPriceTips);

            // While fixed-price mode is on, a refresh fills the basket with one type "1" line at
            // the fixed 8.
            till.RefreshCmd.Execute(null);
            commodities fixedLine = Assert.Single(basket.list);
            Assert.Equal("1", fixedLine.type);
            Assert.Equal(8.0, basket.total);
            Assert.Equal("请支付", basket.tips);

            basket.money = "0";
            // Entering 0 switches the mode off and empties the basket.
            till.FixedPriceCmd.Execute(null);
            Assert.False(CashRegisterVariable.fixedPriceState);
            Assert.Empty(basket.list);
            Assert.Equal("请放托盘", basket.tips);
        }

        [Fact]
        public void CashSettlementRecordsThePaidSaleAndPrintsItsReceipt()
        {
            CashRegisterModel basket = till.cashRegister;
            RFID.Add(basket, Line(2, 10, 10));
            RFID.Add(basket, Line(1, 5, 5));

            // 20 is less than the discounted 22.5, so nothing is recorded.
            till.SettlementCmd.Execute("20");
            Assert.Equal("金额不足", basket.tips);
            Assert.Equal(0L, servers.Scalar("SELECT COUNT(*) FROM tf_consume_card_record"));

            till.SettlementCmd.Execute("50");
            Assert.Equal("支付成功", basket.tips);
            // 10% discount: 2 x 10 and 1 x 5 come to 22.5.
            Assert.Equal(22.5m, servers.Scalar("SELECT CCR_MONEY FROM tf_consume_card_record WHERE CCR_PAY_TYPE='0' AND CCR_STATUS='1' AND ISM_STATUS='0' AND MACHINE_NO='1001'"));
            // COR_AMOUNT 3 is the piece count, 2 + 1, on the order whose money is 22.5.
            Assert.Equal(3m, servers.Scalar("SELECT COR_AMOUNT FROM tf_consume_order_record WHERE COR_MONERY=22.5"));
            Assert.Equal(2L, servers.Scalar("SELECT COUNT(*) FROM tf_consume_details_record d JOIN tf_consume_card_record c ON c.COR_ID=d.COR_ID"));
            // 50 received, less 22.5, gives 27.5 change; every line is then marked paid and the
            // passenger flow counts one.
            Assert.Equal(50.0, basket.netReceipts);
            Assert.Equal(27.5, basket.giveChange);
            Assert.All(basket.list, line => Assert.True(line.state));
            Assert.Equal(1, basket.passengerFlow);

            PrintModel receipt = Print.data;
            Assert.Equal("现金", receipt.payType);
            Assert.Equal("22.5", receipt.totalPrice);
            Assert.Equal("27.5", receipt.giveChange);
            // Receipt lines carry discounted money: 5 x 0.9 = 4.5 and 2 x 10 x 0.9 = 18.0.
            Assert.Equal(new[] { "4.5", "18.0" }, receipt.list.Select(x => x.money));
        }

        [Fact]
        public void OfflineBalanceCheckFollowsCardMemberAndAccountStatus()
        {
            CashRegisterModel basket = till.cashRegister;
            // The arguments are card, member, card status, member status and account status. Each
            // of the first three members has one status set to "1"; the fourth has all three at
            // "0".
            Member("0000000001", "1", "1", "0", "0");
            Member("0000000002", "2", "0", "1", "0");
            Member("0000000003", "3", "0", "0", "1");
            Member("0000000004", "4", "0", "0", "0");

            // Card ...09 has no row. The next three each fail on their one "1" status, and the
            // balance stays null after a refusal.
            till.UnGetinfo("0000000009");
            Assert.Equal("该会员不存在", basket.tips);
            till.UnGetinfo("0000000001");
            Assert.Equal("该会员卡已挂失", basket.tips);
            till.UnGetinfo("0000000002");
            Assert.Equal("该会员已注销", basket.tips);
            till.UnGetinfo("0000000003");
            Assert.Equal("账户被冻结", basket.tips);
            Assert.Null(basket.balance);

            // With every status at "0" the check passes: balance 10 + 2.5 = 12.5, plus name,
            // phone, and the tab switched to 0.
            till.UnGetinfo("0000000004");
            Assert.Equal("请放托盘", basket.tips);
            Assert.Equal(12.5, basket.balance);
            Assert.Equal("name4", basket.name);
            Assert.Equal("1384", basket.number);
            Assert.Equal(0, basket.tabIndex);
        }

        [Fact]
        public void TrayModeFiveTakesTheTrayChipOutOfARead()
        {
            CashRegisterModel basket = till.cashRegister;
            // The tray chip is stored as 0102030405060708; the read below gives its bytes in
            // reverse order.
            servers.Execute("DELETE FROM tf_userinfo; DELETE FROM tf_tray_record;"
                + "INSERT INTO tf_userinfo (U_ID, UNAME) VALUES ('u1', 'cashier');"
                + "INSERT INTO tf_tray_record (CHIP_ID, LOCATION_ID) VALUES ('0102030405060708', 'L1');");

            // The refresh (Bind.Initialization) loads the trays in RFID mode 5, so the tray chip,
            // read byte-reversed, is taken out of a read and the dish chip stays.
            INI.Write("RFIDMODE", "5");
            // Clearing the cached trays makes Bind.Initialization load them again. The SimpleIoc
            // registration makes any ServiceLocator lookup of CashRegisterViewModel return this
            // till.
            CashRegisterVariable.tf_Tray_Records = null;
            SimpleIoc.Default.Reset();
            SimpleIoc.Default.Register(() => till);
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);
            new Bind().Initialization();
            // The reversed tray id is removed and only the dish chip is returned.
            List<string> dishes = RFID.RemoveLocationIC(basket, new List<string> { "0807060504030201", "AA00000000000001" });
            Assert.Equal(new[] { "AA00000000000001" }, dishes);
        }

        [Fact]
        public void FaceTerminalIsAskedToOpenAndToldThePayResultInCents()
        {
            // Port 0 lets the system choose a free port, which is written to the ini as
            // FaceDataPort.
            var terminal = new TcpListener(IPAddress.Loopback, 0);
            terminal.Start();
            var received = new List<JObject>();
            Task serving = Task.Run(() =>
            {
                // Serves exactly two connections. Each request is read to the end of the stream
                // before the "0000" reply is written.
                for (int i = 0; i < 2; i++)
                {
                    using (TcpClient client = terminal.AcceptTcpClient())
                    {
                        NetworkStream stream = client.GetStream();
                        string text = new StreamReader(stream, Encoding.UTF8).ReadToEnd();
                        byte[] reply = Encoding.UTF8.GetBytes("{\"code\":\"0000\"}");
                        stream.Write(reply, 0, reply.Length);
                        lock (received) received.Add(JObject.Parse(text));
                    }
                }
            });
            try
            {
                INI.Write("FaceIP", "127.0.0.1");
                INI.Write("FaceDataPort", ((IPEndPoint)terminal.LocalEndpoint).Port.ToString());
                CashRegisterVariable.openFace = "1";

                // Adding a 12 line with openFace "1" sends open/face for 1200, i.e. 12 in cents.
                RFID.Add(till.cashRegister, Line(1, 12, 12));
                Assert.True(SpinWait.SpinUntil(() => { lock (received) return received.Count == 1; }, 20000), "no open/face");
                // Settling sends pay/result for 1080: 12 x 0.9 = 10.8 in cents.
                till.SettlementCmd.Execute("0");
                Assert.True(serving.Wait(20000), "no pay/result");

                Assert.Equal("open/face", (string)received[0]["method"]);
                Assert.Equal(1200, (int)received[0]["amount"]);
                Assert.Equal("pay/result", (string)received[1]["method"]);
                Assert.Equal("0000", (string)received[1]["code"]);
                Assert.Equal(1080, (int)received[1]["data"]["amount"]);
            }
            finally
            {
                // Resets the static flag even on failure, so later tests start without a face
                // terminal.
                CashRegisterVariable.openFace = null;
                terminal.Stop();
            }
        }
    }
}
