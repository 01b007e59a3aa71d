/*
 * Loads the cashier list when constructed and, on request, fills a table of sales totals per meal
 * period for a chosen date range, optionally narrowed to one cashier. A query shows the main
 * window's loading indicator, then builds and runs one of two SQL statements on a background task.
 * It replaces the bound result rows and hides the indicator again, whether the query succeeds or
 * fails. FirstLoad sets today as the range and runs the first query.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using POS.Model.Models;
using POS.Model.MySQL;
using POS.ViewModel.DAL;
using POS.ViewModel.Mapping;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace POS.ViewModel
{
    public class StatisticsSubPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Bound model shared by the view and the query code: it holds the cashier list, the
        /// selected cashier, the date range and the result rows.
        /// </summary>
        private StatisticsSubPageModel _statisticsSubPage;
        private RelayCommand queryCmd;

        /// <summary>
        /// Reads every tf_userinfo row synchronously while the view model is being built, so a slow
        /// database delays construction.
        /// </summary>
        public StatisticsSubPageViewModel()
        {
            _statisticsSubPage = new StatisticsSubPageModel();
            List<tf_userinfo> userInfoList = SqlDbHelper.GetList<tf_userinfo>("select * from tf_userinfo;");
            // Extra entry at the end of the list that sets only UNAME; while its U_ID is null,
            // selecting it sends GetData to the branch without a cashier filter.
            tf_userinfo allCashiers = new tf_userinfo();
            allCashiers.UNAME = "全部";
            userInfoList.Add(allCashiers);
            foreach (tf_userinfo tf_userinfo in userInfoList)
            {
                statisticsSubPage.userList.Add(tf_userinfo);
            }
        }

        public StatisticsSubPageModel statisticsSubPage
        {
            get { return _statisticsSubPage; }
            set
            {
                _statisticsSubPage = value;
                RaisePropertyChanged(() => statisticsSubPage);
            }
        }
        /// <summary>
        /// While the backing field is unset, each read builds a new command bound to ExcuteQuery; a
        /// command assigned through the setter is returned instead.
        /// </summary>
        public RelayCommand QueryCmd
        {
            get
            {
                if (queryCmd == null)
                {
                    return new RelayCommand(() => { this.ExcuteQuery(); });
                }
                return queryCmd;
            }
            set
            {
                queryCmd = value;
            }
        }
        public void ExcuteQuery()
        {
            Query();
        }

        /// <summary>
        /// The indicator is made visible on the calling thread before the task starts, and GetData
        /// hides it on both its success and failure paths.
        /// </summary>
        private void Query()
        {

            MainViewModel main = CommonServiceLocator.ServiceLocator.Current.GetInstance<MainViewModel>();
            main.main.loading = Visibility.Visible;
            Task.Run(() =>
            {
                GetData(main);
            });
        }

        public void GetData(MainViewModel main)
        {
            try
            {
                // Widens the chosen days to full days, so a range whose start and end fall on the
                // same date covers that whole date from midnight to 23:59:59.
                string startTime = statisticsSubPage.StartTime.ToString("yyyy-MM-dd") + " 00:00:00";
                string endTime = statisticsSubPage.EndTime.ToString("yyyy-MM-dd") + " 23:59:59";
                string sql = null;
                // The cashier branch needs both a selected entry and a non-null U_ID; otherwise
                // the query covers all cashiers.
                if (statisticsSubPage.tf_Userinfo != null && statisticsSubPage.tf_Userinfo.U_ID != null)
                {
                    // Groups records with CCR_STATUS '1' by meal period and cashier, summing pay
                    // type codes '0' to '3' into the aliased cash, card, WeChat and Alipay
                    // columns; avgMoney rounds to one decimal, so money 100 over count 3 gives
                    // 33.3.
                    sql =
              string.Format("SELECT tf_mealtimes.MT_NAME, tf_userinfo.UNAME, a.money, a.count, a.cashMoney, a.cashCount, a.cardMoney, a.cardCount, a.WeChatMoney, a.WeChatCount, a.AlipayMoney, a.AlipayCount, CONVERT ( a.money / a.count, DECIMAL (15, 1)) AS 'avgMoney', a.count FROM tf_mealtimes LEFT JOIN (SELECT sum(CCR_MONEY) AS 'money', count(*) AS 'count', sum(CASE WHEN tf_consume_card_record.CCR_PAY_TYPE = '0' THEN CCR_MONEY ELSE 0 END) AS 'cashMoney', sum(CASE WHEN tf_consume_card_record.CCR_PAY_TYPE = '0' THEN 1 ELSE 0 END) AS 'cashCount', sum(CASE WHEN tf_consume_card_record.CCR_PAY_TYPE = '1' THEN CCR_MONEY ELSE 0 END) AS 'cardMoney', sum(CASE WHEN tf_consume_card_record.CCR_PAY_TYPE = '1' THEN 1 ELSE 0 END) AS 'cardCount', sum(CASE WHEN tf_consume_card_record.CCR_PAY_TYPE = '2' THEN CCR_MONEY ELSE 0 END) AS 'WeChatMoney', sum(CASE WHEN tf_consume_card_record.CCR_PAY_TYPE = '2' THEN 1 ELSE 0 END) AS 'WeChatCount', sum(CASE WHEN tf_consume_card_record.CCR_PAY_TYPE = '3' THEN CCR_MONEY ELSE 0 END) AS 'AlipayMoney',sum(CASE WHEN tf_consume_card_record.CCR_PAY_TYPE = '3' THEN 1 ELSE 0 END) AS 'AlipayCount', MT_ID, U_ID FROM tf_consume_card_record WHERE tf_consume_card_record.CREATETIME BETWEEN '{0}' AND '{1}' AND tf_consume_card_record.CCR_STATUS = '1' AND tf_consume_card_record.CLIENT_CODE = '{2}' GROUP BY tf_consume_card_record.MT_ID,tf_consume_card_record.U_ID) a ON tf_mealtimes.MT_ID = a.MT_ID LEFT JOIN tf_userinfo ON a.U_ID = tf_userinfo.U_ID WHERE tf_mealtimes.CLIENT_CODE = '{2}'"
              , startTime, endTime, CashRegisterVariable.tf_Store_Record.CLIENT_CODE);
                    // The filter sits on the outer WHERE over a left-joined table, so meal periods
                    // where this cashier had no sales get a null U_ID and drop out, unlike the
                    // per-period branch.
                    sql += " and tf_userinfo.U_ID='" + statisticsSubPage.tf_Userinfo.U_ID + "'";
                }
                else
                {
                    // Without a cashier, rows are grouped per meal period only, so no cashier is
                    // named; meal periods with no sales still appear with null totals because of
                    // the left join.
                    sql =
                        string.Format("SELECT tf_mealtimes.MT_NAME, tf_userinfo.UNAME, a.money, a.count, a.cashMoney, a.cashCount, a.cardMoney, a.cardCount, a.WeChatMoney, a.WeChatCount, a.AlipayMoney, a.AlipayCount, CONVERT ( a.money / a.count, DECIMAL (15, 1)) AS 'avgMoney', a.count FROM tf_mealtimes LEFT JOIN (SELECT sum(CCR_MONEY) AS 'money', count(*) AS 'count', sum(CASE WHEN tf_consume_card_record.CCR_PAY_TYPE = '0' THEN CCR_MONEY ELSE 0 END) AS 'cashMoney', sum(CASE WHEN tf_consume_card_record.CCR_PAY_TYPE = '0' THEN 1 ELSE 0 END) AS 'cashCount', sum(CASE WHEN tf_consume_card_record.CCR_PAY_TYPE = '1' THEN CCR_MONEY ELSE 0 END) AS 'cardMoney', sum(CASE WHEN tf_consume_card_record.CCR_PAY_TYPE = '1' THEN 1 ELSE 0 END) AS 'cardCount', sum(CASE WHEN tf_consume_card_record.CCR_PAY_TYPE = '2' THEN CCR_MONEY ELSE 0 END) AS 'WeChatMoney', sum(CASE WHEN tf_consume_card_record.CCR_PAY_TYPE = '2' THEN 1 ELSE 0 END) AS 'WeChatCount', sum(CASE WHEN tf_consume_card_record.CCR_PAY_TYPE = '3' THEN CCR_MONEY ELSE 0 END) AS 'AlipayMoney',sum(CASE WHEN tf_consume_card_record.CCR_PAY_TYPE = '3' THEN 1 ELSE 0 END) AS 'AlipayCount', MT_ID, NULL AS U_ID FROM tf_consume_card_record WHERE tf_consume_card_record.CREATETIME BETWEEN '{0}' AND '{1}' AND tf_consume_card_record.CCR_STATUS = '1' AND tf_consume_card_record.CLIENT_CODE = '{2}' GROUP BY tf_consume_card_record.MT_ID) a ON tf_mealtimes.MT_ID = a.MT_ID LEFT JOIN tf_userinfo ON a.U_ID = tf_userinfo.U_ID WHERE tf_mealtimes.CLIENT_CODE = '{2}'"
              , startTime, endTime, CashRegisterVariable.tf_Store_Record.CLIENT_CODE);
                }
              
                // Rows are fetched before the list is cleared, so a query that throws leaves the
                // previous results on screen.
                List<StatisticsSubPageData> list = SqlDbHelper.GetList<StatisticsSubPageData>(sql);
                statisticsSubPage.list.Clear();
                foreach (StatisticsSubPageData data in list)
                {
                    statisticsSubPage.list.Add(data);
                }
                main.main.loading = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                main.main.loading = Visibility.Collapsed;
                Log.WriteErrorLog(ex.Message, ex);
            }

        }

        /// <summary>
        /// Both ends are set to now, so the first query covers only today's records.
        /// </summary>
        public void FirstLoad()
        {
            statisticsSubPage.StartTime = DateTime.Now;
            statisticsSubPage.EndTime = DateTime.Now;
            Query();
        }
    }
}
