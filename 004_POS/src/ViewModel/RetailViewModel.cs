/*
 * Shows a paged summary of retail sales per product over a chosen date range. Each command first
 * sets retail.pageIndex (reset, step, jump or chosen number) and then calls Query. Query turns on
 * the main window's loading indicator and runs GetData on a pool thread. GetData counts the
 * grouped rows, derives the page count from the page size pageNo, checks the requested page, loads
 * that page's rows with LIMIT and rounds their totals. It then calls Refresh, which lays out the
 * eight page-number buttons in retail.pageList around the current page. All of this reads and
 * writes the one retail model, so pageList must always hold eight entries.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using System.Net.Sockets;
using System.Windows;
using POS.Model.Response;

namespace POS.ViewModel
{
    /// <summary>
    /// 零售统计
    /// </summary>
    public class RetailViewModel : ViewModelBase
    {
        #region 属性

        /// <summary>
        /// Holds the date range, page size pageNo, page count pageNumber, current pageIndex, the
        /// row list and the eight-slot pageList that the view binds to.
        /// </summary>
        private POS.Model.Models.RetailModel _retail;
        RelayCommand queryCmd;
        RelayCommand jumpCmd;   //跳页
        RelayCommand previousCmd;
        RelayCommand nextCmd;
        RelayCommand<int> pageNumberCmd;

        #endregion

        public RetailViewModel()
        {
            _retail = new POS.Model.Models.RetailModel();
        }

        #region 

        public POS.Model.Models.RetailModel retail
        {
            get
            {
                return _retail;
            }
            set
            {
                _retail = value;
               RaisePropertyChanged(() => retail);
            }
        }

        /// <summary>
        /// 查询按钮命令
        /// </summary>
        public RelayCommand QueryCmd
        {
            get
            {
                // While the field is null, each read returns a new command that is not stored; the
                // other command properties below follow the same pattern.
                if (queryCmd == null)
                {
                    return new RelayCommand(() =>
                    {
                        ExcuteQuery();
                    });
                }
                return queryCmd;
            }
            set
            {
                queryCmd = value;
            }
        }

        /// <summary>
        /// 跳页按钮命令
        /// </summary>
        public RelayCommand JumpCmd
        {
            get
            {
                if (jumpCmd == null)
                {
                    return new RelayCommand(() =>
                    {
                        ExcuteJump();
                    }, CanExcuteJump);
                }
                return jumpCmd;
            }
            set
            {
                jumpCmd = value;
            }
        }

        /// <summary>
        /// 前一页按钮命令
        /// </summary>
        public RelayCommand PreviousCmd
        {
            get
            {
                if (previousCmd == null)
                {
                    return new RelayCommand(() =>
                    {
                        ExcutePrevious();
                    }, CanExcutePrevious);
                }
                return previousCmd;
            }
            set
            {
                previousCmd = value;
            }
        }

        /// <summary>
        /// 后一页按钮命令
        /// </summary>
        public RelayCommand NextCmd
        {
            get
            {
                if (nextCmd == null)
                {
                    return new RelayCommand(() =>
                    {
                        ExcuteNext();
                    }, CanExcuteNext);
                }
                return nextCmd;
            }
            set
            {
                nextCmd = value;
            }
        }

        /// <summary>
        /// 页码按钮命令
        /// </summary>
        public RelayCommand<int> PageNumberCmd
        {
            get
            {
                if (pageNumberCmd == null)
                {
                    return new RelayCommand<int>((p) =>
                    {
                        ExcutePageNumber(p);
                    });
                }
                return pageNumberCmd;
            }
            set
            {
                pageNumberCmd = value;
            }
        }

        #endregion

        #region 方法

        /// <summary>
        /// 查询按钮
        /// </summary>
        public void ExcuteQuery()
        {
            // A new query always starts from page 1, so a changed date range never opens on a page
            // that may no longer exist.
            retail.pageIndex = 1;
            Query();
        }
        /// <summary>
        /// 跳页按钮
        /// </summary>
        public void ExcuteJump()
        {
            // Jump uses the pageIndex already bound from the page-number input; CanExcuteJump has
            // limited it to the valid range.
            Query();
        }

        /// <summary>
        /// 是否可以跳页
        /// </summary>
        /// <returns></returns>
        private bool CanExcuteJump()
        {
            // Valid pages run from 1 to pageNumber, so when the result is empty (pageNumber 0)
            // jumping stays disabled.
            if (retail.pageIndex < 1)
            {
                return false;
            }
            if (retail.pageIndex > retail.pageNumber)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// 前一页按钮
        /// </summary>
        public void ExcutePrevious()
        {
            // CanExcutePrevious only allows this when pageIndex is above 1, so the decrement never
            // goes below 1.
            retail.pageIndex--;
            Query();
        }
        private bool CanExcutePrevious()
        {
            return retail.pageIndex > 1;
        }

        /// <summary>
        /// 后一页按钮
        /// </summary>
        public void ExcuteNext()
        {
            retail.pageIndex++;
            Query();
        }
        private bool CanExcuteNext()
        {
            // With pageNumber 0, pageIndex 1 is not below it, so Next stays disabled for an empty
            // result.
            return retail.pageIndex < retail.pageNumber;
        }

        /// <summary>
        /// 页码按钮
        /// </summary>
        public void ExcutePageNumber(int i)
        {
            // The page number comes straight from the button's parameter; GetData checks it
            // against pageNumber after counting.
            retail.pageIndex = i;
            Query();
        }

        private void Query()
        {
            // The shared MainViewModel owns the loading indicator. It is shown here on the calling
            // thread and hidden by GetData on every path, including the early return and the
            // catch.
            MainViewModel main = CommonServiceLocator.ServiceLocator.Current.GetInstance<MainViewModel>();
            main.main.loading = System.Windows.Visibility.Visible;
            Task.Run(() =>
            {
                GetData(main);
            });
        }
        /// <summary>
        /// 开启线程查询列表
        /// </summary>
        private void GetData(MainViewModel main)
        {
            try
            {

                // Both dates are widened to whole days, from 00:00:00 of the start day to 23:59:59
                // of the end day.
                string startTime = retail.StartTime.ToString("yyyy-MM-dd") + " 00:00:00";
                string endTime = retail.EndTime.ToString("yyyy-MM-dd") + " 23:59:59";

                // Counts the product groups: one row per CI_ID, built from distinct COR_ID values
                // of card records with CCR_STATUS '1' inside the range. This equals the number of
                // rows across all pages of the list query below.
                long count = DAL.SqlDbHelper.ExecuteScalarDetailed(string.Format("SELECT count(*) FROM(SELECT commodity_record.CI_NAME,sum(tf_consume_details_record.CDR_NUMBER) as 'number',commodity_record.CI_PRICE,sum(tf_consume_details_record.CDR_MONEY) as 'total' FROM(SELECT DISTINCT COR_ID FROM tf_consume_card_record WHERE	tf_consume_card_record.CREATETIME BETWEEN '{0}' AND '{1}' AND tf_consume_card_record.CCR_STATUS = '1') a INNER JOIN tf_consume_details_record ON a.COR_ID = tf_consume_details_record.COR_ID INNER JOIN commodity_record ON tf_consume_details_record.CDR_NO = commodity_record.CI_ID GROUP BY commodity_record.CI_ID) a;", startTime, endTime));
                //计算总页码数
                if (count == 0)
                {
                    retail.pageNumber = 0;
                }
                else
                {
                    // Ceiling division: count 25 with pageNo 10 gives 25 % 10 = 5, so 2 + 1 = 3
                    // pages; count 20 gives exactly 2.
                    if (count % retail.pageNo == 0)
                    {
                        retail.pageNumber = count / retail.pageNo;
                    }
                    else
                    {
                        retail.pageNumber = count / retail.pageNo + 1;
                    }
                }


                // A request past the last page is refused, except for page 1, which goes ahead so
                // an empty range still clears the list. pageIndex is restored from the slot marked
                // current (state 1) and nothing is reloaded. If no slot has state 1, the loop
                // finds nothing and the query continues with the out-of-range page.
                if (retail.pageIndex > retail.pageNumber && retail.pageIndex != 1)
                {
                    MessageBox.Show("超出总页码数");
                    foreach (var item in retail.pageList)
                    {
                        if (item.state == 1)
                        {
                            retail.pageIndex = Convert.ToInt32(item.pageIndex);
                            main.main.loading = System.Windows.Visibility.Collapsed;
                            return;
                        }
                    }
                }


                // The ellipsis is shown only when there are more pages than the eight buttons can
                // display.
                retail.ellipsis = retail.pageNumber > 8 ? "......" : null;
                // The LIMIT offset is (pageIndex - 1) * pageNo, so page 3 with pageNo 10 reads
                // "limit 20,10", rows 21 to 30.
                List<POS.Model.Models.RetailData> rows = DAL.SqlDbHelper.GetList<POS.Model.Models.RetailData>(string.Format("SELECT commodity_record.CI_NAME,sum(tf_consume_details_record.CDR_NUMBER) as 'number',sum(tf_consume_details_record.CDR_MONEY) as 'total' FROM(SELECT DISTINCT COR_ID FROM tf_consume_card_record WHERE	tf_consume_card_record.CREATETIME BETWEEN '{0}' AND '{1}' AND tf_consume_card_record.CCR_STATUS = '1') a INNER JOIN tf_consume_details_record ON a.COR_ID = tf_consume_details_record.COR_ID INNER JOIN commodity_record ON tf_consume_details_record.CDR_NO = commodity_record.CI_ID GROUP BY commodity_record.CI_ID limit {2},{3};", startTime, endTime, (retail.pageIndex - 1) * retail.pageNo, retail.pageNo));
                rows.ForEach(x =>
                {
                    // Rounds each total to one decimal by formatting and parsing it again, so
                    // 12.345 becomes "12.3" and then 12.3.
                    x.total = Convert.ToDouble(x.total.ToString("0.0"));
                });
                // The existing collection is cleared and refilled rather than replaced, so
                // bindings to retail.list stay attached to the same object.
                retail.list.Clear();
                foreach (var row in rows)
                {
                    retail.list.Add(row);
                }
                // Refresh must run after pageNumber and pageIndex are final for this query,
                // because every branch reads both.
                Refresh();

                main.main.loading = System.Windows.Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                // On failure the indicator is hidden and the error logged; the list keeps the rows
                // from the previous query.
                main.main.loading = System.Windows.Visibility.Collapsed;
                Mapping.Log.WriteErrorLog(ex.Message, ex);
            }



        }

        /// <summary>
        /// Recomputes the eight page buttons. pageList[i].pageIndex is the number shown (null hides
        /// the slot) and state is 1 for the current page and 2 otherwise. The branch is chosen by
        /// where pageIndex falls relative to the numbers now in slots 2 and 5, so the layout
        /// depends on the previous one.
        /// </summary>
        private void Refresh()
        {

            // Moving past slot 5 with at least two pages left shifts the window so the current
            // page sits in slot 5. For example page 10 of 20 shows 5 to 12.
            if (retail.pageIndex > retail.pageList[5].pageIndex)
            {
                if (retail.pageIndex <= retail.pageNumber - 2)
                {
                    for (int i = 0; i < 8; i++)
                    {
                        retail.pageList[i].pageIndex = retail.pageIndex + i - 5;
                        retail.pageList[i].state = retail.pageList[i].pageIndex == retail.pageIndex ? 1 : 2;
                    }
                }
                else
                {
                    // On the second-to-last page the current page goes into slot 6, so the last
                    // page fills slot 7. For example page 19 of 20 shows 13 to 20.
                    if (retail.pageIndex == retail.pageNumber - 1)
                    {
                        for (int i = 0; i < 8; i++)
                        {
                            retail.pageList[i].pageIndex = retail.pageIndex + i - 6;
                            retail.pageList[i].state = retail.pageList[i].pageIndex == retail.pageIndex ? 1 : 2;
                        }
                    }
                    else
                    {
                        // On the last page beyond 7, the window ends at it: page 20 shows 13 to 20
                        // with the current page in slot 7.
                        if (retail.pageIndex > 7)
                        {
                            for (int i = 0; i < 8; i++)
                            {
                                retail.pageList[i].pageIndex = retail.pageIndex + i - 7;
                                retail.pageList[i].state = retail.pageList[i].pageIndex == retail.pageIndex ? 1 : 2;
                            }
                        }
                        else
                        {

                            // On a last page of 7 or less, slots show 1 up to that page and the
                            // rest are hidden. For example page 5 shows 1 to 5 with slots 5 to 7
                            // empty.
                            for (int i = 0; i < retail.pageIndex; i++)
                            {
                                retail.pageList[i].pageIndex = i + 1;
                                retail.pageList[i].state = retail.pageList[i].pageIndex == retail.pageIndex ? 1 : 2;
                            }

                            for (int i = retail.pageIndex; i < 8; i++)
                            {
                                retail.pageList[i].pageIndex = null;
                                retail.pageList[i].state = 2;
                            }
                        }
                    }
                }

            }
            else
            {

                // Moving before slot 2: pages 1, 2 and 3 all produce the window 1 to 8, only the
                // highlighted slot differs. A higher page starts the window two below it, so page
                // 9 shows 7 to 14 with the current page in slot 2. Numbers past pageNumber are
                // cleared by the trim at the end.
                if (retail.pageIndex < retail.pageList[2].pageIndex)
                {
                    if (retail.pageIndex == 1)
                    {
                        for (int i = 0; i < 8; i++)
                        {
                            retail.pageList[i].pageIndex = retail.pageIndex + i;
                            retail.pageList[i].state = retail.pageList[i].pageIndex == retail.pageIndex ? 1 : 2;
                        }
                    }
                    else
                    {
                        if (retail.pageIndex == 2)
                        {
                            for (int i = 0; i < 8; i++)
                            {
                                retail.pageList[i].pageIndex = retail.pageIndex + i - 1;
                                retail.pageList[i].state = retail.pageList[i].pageIndex == retail.pageIndex ? 1 : 2;
                            }
                        }
                        else
                        {
                            if (retail.pageIndex == 3)
                            {
                                for (int i = 0; i < 8; i++)
                                {
                                    retail.pageList[i].pageIndex = retail.pageIndex + i - 2;
                                    retail.pageList[i].state = retail.pageList[i].pageIndex == retail.pageIndex ? 1 : 2;
                                }
                            }
                            else
                            {
                                if (retail.pageIndex > 3)
                                {
                                    for (int i = 0; i < 8; i++)
                                    {
                                        retail.pageList[i].pageIndex = retail.pageIndex + i - 2;
                                        retail.pageList[i].state = retail.pageList[i].pageIndex == retail.pageIndex ? 1 : 2;
                                    }

                                }
                            }
                        }
                    }

                }
                else
                {
                    // Within slots 2 to 5 the numbers stay put and only the highlight moves. If a
                    // compared slot is null, both comparisons are false and the else branch
                    // rebuilds the window.
                    if (retail.pageIndex >= retail.pageList[2].pageIndex && retail.pageIndex <= retail.pageList[5].pageIndex)
                    {
                        for (int i = 0; i < 8; i++)
                        {
                            retail.pageList[i].state = retail.pageList[i].pageIndex == retail.pageIndex ? 1 : 2;
                        }
                    }
                    else
                    {

                        // The rebuild shows pages 1 up to pageNumber in the eight slots, hiding
                        // the rest; slot 0 is set to 1 even when pageNumber is 0.
                        for (int i = 0; i < 8; i++)
                        {
                            if (i == 0)
                            {
                                retail.pageList[0].pageIndex = 1;
                            }
                            else
                            {
                                if (i < retail.pageNumber)
                                {
                                    retail.pageList[i].pageIndex = i + 1;
                                }
                                else
                                {
                                    retail.pageList[i].pageIndex = null;
                                }


                            }
                            retail.pageList[i].state = retail.pageList[i].pageIndex == retail.pageIndex ? 1 : 2;
                        }
                    }
                }

            }

            // With fewer than eight pages, slots from index pageNumber onward are hidden whatever
            // branch ran above. pageNumber 3 hides slots 3 to 7, and pageNumber 0 hides all eight.
            if (retail.pageNumber < 8)
            {
                for (int i = Convert.ToInt32(retail.pageNumber); i < 8; i++)
                {
                    retail.pageList[i].pageIndex = null;
                    retail.pageList[i].state = 2;
                }
            }


        }


        /// <summary>
        /// Sets both dates to today and queries, but keeps the model's current pageIndex instead of
        /// resetting it as ExcuteQuery does.
        /// </summary>
        public void FirstLoad()
        {
            retail.StartTime = DateTime.Now;
            retail.EndTime = DateTime.Now;
            Query();
        }
        #endregion
    }
}
