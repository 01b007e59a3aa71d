/*
 * Shows daily sales totals by pay type for a date range, split into pages of days, along with a
 * device count. A timer polls a server every second for the count. The query commands set the page
 * index and then run GetData on a background task. GetData first counts the days with sales to
 * derive the page count, then loads one page of rows and calls Refresh. Refresh moves the
 * eight-slot row of page-number buttons so that the current page is inside it and highlighted.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Newtonsoft.Json.Linq;
using POS.Model.Models;
using POS.Model.MySQL;
using POS.ViewModel.DAL;
using POS.ViewModel.InterfaceRequest;
using POS.ViewModel.Mapping;
using HttpHelper = SynchroData.InterfaceRequest.HttpHelper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace POS.ViewModel
{
    public class SurveyViewModel : ViewModelBase
    {
        /// <summary>
        /// Created in the constructor and running for the life of the object; PollDeviceCount
        /// switches it off and back on around each request.
        /// </summary>
        System.Timers.Timer t_deviceCount;
        private SurveyModel _survey;
        private RelayCommand queryCmd;
        private RelayCommand jumpCmd;
        private RelayCommand previousCmd;
        private RelayCommand nextCmd;
        private RelayCommand<int> pageNumberCmd;
        /// <summary>
        /// Starts polling immediately with a 1000 ms interval and AutoReset on.
        /// </summary>
        public SurveyViewModel()
        {
            _survey = new SurveyModel();
            if (t_deviceCount == null)
            {
                t_deviceCount = new System.Timers.Timer(1000);
                t_deviceCount.Elapsed += new System.Timers.ElapsedEventHandler(this.PollDeviceCount);
                t_deviceCount.AutoReset = true;
                t_deviceCount.Enabled = true;
            }
        }
        private void PollDeviceCount(object sender, System.EventArgs e)
        {
            // Disabling the timer during the HTTP call keeps a slow reply from overlapping with
            // the next tick; each return path below re-enables it.
            t_deviceCount.Enabled = false;
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("clientCode", CashRegisterVariable.tf_Meter_Record.CLIENT_CODE);
            dic.Add("storeCode", CashRegisterVariable.tf_Meter_Record.STORE_CODE);
            string headJson = "data=" + Json.ObjectToJson(dic);
            string url = CashRegisterVariable.tf_Meter_Config_Record.SERVER_IP + ":" + CashRegisterVariable.tf_Meter_Config_Record.SERVER_PORT + @"/k-occ/device/count/list";
            HttpHelper http = new HttpHelper();
            string result = http.PostUrl(url, headJson);
            JObject jsonResult = null;
            if (!string.IsNullOrEmpty(result))
            {
                jsonResult = Mapping.Json.JsonToObject<JObject>(result);
            }
            // An empty or unparsable reply leaves the count as it was and polling goes on.
            if (jsonResult == null)
            {
                t_deviceCount.Enabled = true;
                return;
            }
            // Only code "0000" updates the count; any other code leaves the previous value.
            if (jsonResult["code"].ToString() == "0000")
            {
                survey.deviceCount = (int)jsonResult["data"];          
            }
            t_deviceCount.Enabled = true;
        }
        /// <summary>
        /// Sends the same request as PollDeviceCount, but only once, and shows a message box
        /// instead of retrying when the reply is empty or cannot be parsed.
        /// </summary>
        private void QueryDeviceCount()
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("clientCode", CashRegisterVariable.tf_Meter_Record.CLIENT_CODE);
            dic.Add("storeCode", CashRegisterVariable.tf_Meter_Record.STORE_CODE);
            string headJson = "data=" + Json.ObjectToJson(dic);
            string url = CashRegisterVariable.tf_Meter_Config_Record.SERVER_IP + ":" + CashRegisterVariable.tf_Meter_Config_Record.SERVER_PORT + @"/k-occ/device/count/list";
            HttpHelper http = new HttpHelper();
            string result = http.PostUrl(url, headJson);

            JObject jsonResult = null;
            if (!string.IsNullOrEmpty(result))
            {
                jsonResult = Mapping.Json.JsonToObject<JObject>(result);
            }
            if (jsonResult == null)
            {
                MessageBox.Show("json出错");
                return;
            }
            if (jsonResult["code"].ToString() == "0000")
            {
                survey.deviceCount = (int)jsonResult["data"];
            }
          
        }


        public SurveyModel survey
        {
            get { return _survey; }
            set
            {
                _survey = value;
                RaisePropertyChanged(() => survey);
            }
        }
        /// <summary>
        /// Like the other command getters, this builds a new command on each read while the field
        /// is unset.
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
        /// <summary>
        /// Runs a query for the page index already set on the model, enabled only while that index
        /// lies within 1..pageNumber.
        /// </summary>
        public RelayCommand JumpCmd
        {
            get
            {
                if (jumpCmd == null)
                {
                    return new RelayCommand(() => { this.ExcuteJump(); }, this.CanExcuteJump);
                }
                return jumpCmd;
            }
            set
            {
                jumpCmd = value;
            }
        }
        public RelayCommand PreviousCmd
        {
            get
            {
                if (previousCmd == null)
                {
                    return new RelayCommand(() => { this.ExcutePrevious(); }, this.CanExcutePrevious);
                }
                return previousCmd;
            }
            set
            {
                previousCmd = value;
            }
        }
        public RelayCommand NextCmd
        {
            get
            {
                if (nextCmd == null)
                {
                    return new RelayCommand(() => { this.ExcuteNext(); }, this.CanExcuteNext);
                }
                return nextCmd;
            }
            set
            {
                nextCmd = value;
            }
        }
        public RelayCommand<int> PageNumberCmd
        {
            get
            {
                if (pageNumberCmd == null)
                {
                    return new RelayCommand<int>((int p) => { this.ExcutePageNumber(p); });
                }
                return pageNumberCmd;
            }
            set
            {
                pageNumberCmd = value;
            }
        }
        /// <summary>
        /// Resets to the first page so a new date range never starts on a page past its own end.
        /// </summary>
        public void ExcuteQuery()
        {
            survey.pageIndex = 1;
            Query();
        }

        public void ExcuteJump()
        {
            Query();
        }

        /// <summary>
        /// With pageNumber 0, no index passes, so jumping stays disabled for an empty range.
        /// </summary>
        private bool CanExcuteJump()
        {
            if (survey.pageIndex < 1)
                return false;
            if (survey.pageIndex > survey.pageNumber)
                return false;
            return true;
        }

        /// <summary>
        /// Enabled only above page 1, so the index cannot fall below 1 through this command.
        /// </summary>
        public void ExcutePrevious()
        {
            survey.pageIndex--;
            Query();
        }

        private bool CanExcutePrevious()
        {
            return survey.pageIndex > 1;
        }

        /// <summary>
        /// Enabled only below pageNumber, so with one page or none this command stays off.
        /// </summary>
        public void ExcuteNext()
        {
            survey.pageIndex++;
            Query();
        }

        private bool CanExcuteNext()
        {
            return survey.pageIndex < survey.pageNumber;
        }

        public void ExcutePageNumber(int i)
        {
            survey.pageIndex = i;
            Query();
        }

        /// <summary>
        /// Background runs lock the same list object, so overlapping queries run GetData one after
        /// another instead of interleaving their clears and adds.
        /// </summary>
        private void Query()
        {

            MainViewModel main = CommonServiceLocator.ServiceLocator.Current.GetInstance<MainViewModel>();
            main.main.loading = Visibility.Visible;
            Task.Run(() =>
            {
                lock (survey.list)
                {
                    GetData(main);
                }
            });
        }

        private void GetData(MainViewModel main)
        {
            try
            {
                string startTime = survey.StartTime.ToString("yyyy-MM-dd") + " 00:00:00";
                string endTime = survey.EndTime.ToString("yyyy-MM-dd") + " 23:59:59";
                // Counts distinct dates in the range that have at least one record with CCR_STATUS
                // '1'; days without sales are not counted, so the pages are made only of days with
                // sales.
                string countSql = string.Format(
                                  @"SELECT count(*) FROM(SELECT DATE_FORMAT(CREATETIME, '%Y-%m-%d') AS 'date' FROM tf_consume_card_record WHERE CREATETIME BETWEEN '{0}' AND '{1}' and CCR_STATUS='1' GROUP BY date) a;",
                                  startTime, endTime);
                long dayCount = SqlDbHelper.ExecuteScalarDetailed(countSql);
                // Ceiling division: with pageNo 8, 16 days give 2 pages and 17 days give 17 / 8 +
                // 1 = 3.
                if (dayCount == 0)
                {
                    survey.pageNumber = 0;
                }
                else if (dayCount % survey.pageNo == 0)
                {
                    survey.pageNumber = dayCount / survey.pageNo;
                }
                else
                {
                    survey.pageNumber = (dayCount / survey.pageNo) + 1;
                }
                // Page 1 is exempt, so an empty range (pageNumber 0) still runs and clears the
                // list; any other index past the end is restored from the highlighted slot without
                // querying, and if no slot is highlighted the query goes on.
                if (survey.pageIndex > survey.pageNumber && survey.pageIndex != 1)
                {
                    MessageBox.Show("超出总页码数");
                    foreach (PageList pl in survey.pageList)
                    {
                        if (pl.state == 1)
                        {
                            survey.pageIndex = Convert.ToInt32(pl.pageIndex);
                            main.main.loading = Visibility.Collapsed;
                            return;
                        }
                    }
                }
                // The ellipsis shows only when there are more pages than the eight button slots.
                survey.ellipsis = (survey.pageNumber > 8) ? "......" : null;
                // Clearing happens before the fetch, so a failed query leaves the table empty.
                survey.list.Clear();
                // Offset is (pageIndex - 1) * pageNo: page 3 with pageNo 8 skips 16 dates and
                // returns the next 8.
                List<SurveyData> list = SqlDbHelper.GetList<SurveyData>(string.Format(
                    @"select DATE_FORMAT(CREATETIME,'%Y-%m-%d') as 'date',sum(case when CCR_PAY_TYPE='0' then CCR_MONEY ELSE 0 END ) as 'cash',sum(case when CCR_PAY_TYPE='1' then CCR_MONEY ELSE 0 END ) as 'card',sum(case when CCR_PAY_TYPE='8' then CCR_MONEY ELSE 0 END ) as 'PXpay',sum(case when CCR_PAY_TYPE='9' then CCR_MONEY ELSE 0 END ) as 'WBpay',sum(case when CCR_PAY_TYPE='2' then CCR_MONEY ELSE 0 END ) as 'WeChat',sum(case when CCR_PAY_TYPE='3' then CCR_MONEY ELSE 0 END ) as 'Alipay',sum(case when CCR_PAY_TYPE='4' then CCR_MONEY ELSE 0 END ) as 'bank',sum(CCR_MONEY) as 'subtotal' from tf_consume_card_record where CREATETIME between '{0}' and '{1}' and CCR_STATUS='1' group by date limit {2},{3};",
                   startTime, endTime, (survey.pageIndex - 1) * survey.pageNo, survey.pageNo));
                foreach (SurveyData data in list)
                {
                    survey.list.Add(data);
                }



                // Refresh reads pageIndex and pageNumber as set above, so it must run after the
                // page count is updated.
                Refresh();
                main.main.loading = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                main.main.loading = Visibility.Collapsed;
                Log.WriteErrorLog(ex.Message, ex);
            }
        }
        /// <summary>
        /// Rearranges the eight slots of survey.pageList around pageIndex; state 1 marks the
        /// current page and 2 the rest. Slot 2 and slot 5 act as the edges of a middle band: an
        /// index inside that band only moves the highlight, and one outside it shifts the window.
        /// </summary>
        private void Refresh()
        {
            // Moving past slot 5 shifts the window forward. Null slot numbers make these lifted
            // comparisons false, so a partly empty row falls through to the last branch.
            if (survey.pageIndex > survey.pageList[5].pageIndex)
            {
                // At least two pages remain after this one, so the current page goes in slot 5:
                // index 9 of 20 shows 4..11.
                if (survey.pageIndex <= survey.pageNumber - 2)
                {
                    for (int i = 0; i < 8; i++)
                    {
                        survey.pageList[i].pageIndex = survey.pageIndex + i - 5;
                        survey.pageList[i].state = (survey.pageList[i].pageIndex == survey.pageIndex) ? 1 : 2;
                    }
                }
                else if (survey.pageIndex == survey.pageNumber - 1)
                {
                    // Second-to-last page: the window ends one past it, with the current page in
                    // slot 6, so index 19 of 20 shows 13..20.
                    for (int i = 0; i < 8; i++)
                    {
                        survey.pageList[i].pageIndex = survey.pageIndex + i - 6;
                        survey.pageList[i].state = (survey.pageList[i].pageIndex == survey.pageIndex) ? 1 : 2;
                    }
                }
                else if (survey.pageIndex > 7)
                {
                    // Last page with more than seven pages: the window ends on it in slot 7, so
                    // index 20 shows 13..20.
                    for (int i = 0; i < 8; i++)
                    {
                        survey.pageList[i].pageIndex = survey.pageIndex + i - 7;
                        survey.pageList[i].state = (survey.pageList[i].pageIndex == survey.pageIndex) ? 1 : 2;
                    }
                }
                else
                {
                    // Few pages: slots 1..pageIndex are filled and the rest are emptied.
                    for (int i = 0; i < survey.pageIndex; i++)
                    {
                        survey.pageList[i].pageIndex = i + 1;
                        survey.pageList[i].state = (survey.pageList[i].pageIndex == survey.pageIndex) ? 1 : 2;
                    }
                    for (int i = survey.pageIndex; i < 8; i++)
                    {
                        survey.pageList[i].pageIndex = null;
                        survey.pageList[i].state = 2;
                    }
                }
            }
            else if (survey.pageIndex < survey.pageList[2].pageIndex)
            {
                // Moving before slot 2 shifts the window back. Indexes 1, 2 and 3 all give slots
                // 1..8; above 3 the current page sits in slot 2, so index 6 shows 4..11.
                if (survey.pageIndex == 1)
                {
                    for (int i = 0; i < 8; i++)
                    {
                        survey.pageList[i].pageIndex = survey.pageIndex + i;
                        survey.pageList[i].state = (survey.pageList[i].pageIndex == survey.pageIndex) ? 1 : 2;
                    }
                }
                else if (survey.pageIndex == 2)
                {
                    for (int i = 0; i < 8; i++)
                    {
                        survey.pageList[i].pageIndex = survey.pageIndex + i - 1;
                        survey.pageList[i].state = (survey.pageList[i].pageIndex == survey.pageIndex) ? 1 : 2;
                    }
                }
                else if (survey.pageIndex == 3)
                {
                    for (int i = 0; i < 8; i++)
                    {
                        survey.pageList[i].pageIndex = survey.pageIndex + i - 2;
                        survey.pageList[i].state = (survey.pageList[i].pageIndex == survey.pageIndex) ? 1 : 2;
                    }
                }
                else if (survey.pageIndex > 3)
                {
                    for (int i = 0; i < 8; i++)
                    {
                        survey.pageList[i].pageIndex = survey.pageIndex + i - 2;
                        survey.pageList[i].state = (survey.pageList[i].pageIndex == survey.pageIndex) ? 1 : 2;
                    }
                }
            }
            else
            {
                // Inside the band, the numbers stay and only the highlight moves.
                if (survey.pageIndex >= survey.pageList[2].pageIndex && survey.pageIndex <= survey.pageList[5].pageIndex)
                {
                    for (int i = 0; i < 8; i++)
                    {
                        survey.pageList[i].state = (survey.pageList[i].pageIndex == survey.pageIndex) ? 1 : 2;
                    }
                }
                else
                {
                    // Otherwise the row is rebuilt from page 1, filling up to pageNumber slots and
                    // emptying the rest.
                    for (int i = 0; i < 8; i++)
                    {
                        if (i == 0)
                        {
                            survey.pageList[0].pageIndex = 1;
                        }
                        else if (i < survey.pageNumber)
                        {
                            survey.pageList[i].pageIndex = i + 1;
                        }
                        else
                        {
                            survey.pageList[i].pageIndex = null;
                        }
                        survey.pageList[i].state = (survey.pageList[i].pageIndex == survey.pageIndex) ? 1 : 2;
                    }
                }
            }
            // Final trim for short results: with pageNumber 3, slots 3..7 are emptied so only 1..3
            // remain, and with 0 every slot is emptied.
            if(survey.pageNumber<8)
            {
                for (int i = Convert.ToInt32(survey.pageNumber); i < 8; i++)
                {
                    survey.pageList[i].pageIndex = null;
                    survey.pageList[i].state = 2;
                }
            }
        }

        /// <summary>
        /// Both ends are set to now, so the first survey covers only today; pageIndex keeps
        /// whatever value the model already holds.
        /// </summary>
        public void FirstLoad()
        {
            survey.StartTime = DateTime.Now;
            survey.EndTime = DateTime.Now;
            Query();
        }
    }
}
