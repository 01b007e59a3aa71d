/*
 * Shows a paged, filtered list of consume-card records. The constructor fills the user and
 * meal-time pickers, adding a catch-all "全部" entry to each. The query, jump, previous, next and
 * page-number commands set detailed.pageIndex and then call Query. Query shows the main window's
 * loading indicator and runs GetData on a worker task. GetData counts the matching rows to get the
 * page count, fetches one page with LIMIT, replaces IDs with display names and calls Refresh,
 * which slides the eight-slot page-number strip. All of this state lives on the DetailedModel held
 * in detailed.
 */
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.Linq;
using POS.Model.Models;
using GalaSoft.MvvmLight.CommandWpf;
using POS.Model.MySQL;
using System.Data.SqlClient;
using POS.ViewModel.DAL;
using System.Windows;
using System.Threading.Tasks;

namespace POS.ViewModel
{
    public class DetailedViewModel : ViewModelBase
    {
        /// <summary>
        /// Shared state for every command and query: the filters, the page counters, the page strip
        /// and the result list all live on this model.
        /// </summary>
        private DetailedModel _detailed;
        private RelayCommand queryCmd;
        private RelayCommand jumpCmd;
        private RelayCommand previousCmd;
        private RelayCommand nextCmd;
        private RelayCommand<int> pageNumberCmd;

        /// <summary>
        /// Runs two database reads while the view model is being built, so construction waits on
        /// the database.
        /// </summary>
        public DetailedViewModel()
        {
            _detailed = new DetailedModel();

            //获取账号集合
            List<tf_userinfo> userInfoTemp = SqlDbHelper.GetList<tf_userinfo>("select * from tf_userinfo;");
            // The catch-all entry sets only its name. GetData adds a user filter only when the
            // chosen item's U_ID is non-null, so choosing this entry with no ID lists every user's
            // records. It is placed last in the picker.
            tf_userinfo userinfo = new tf_userinfo
            {
                UNAME = "全部"
            };
            userInfoTemp.Add(userinfo);
            foreach (var item in userInfoTemp)
            {
                detailed.userList.Add(item);
            }
            
            //获取餐次集合
            List<tf_mealtimes> mealTimesTemp = SqlDbHelper.GetList<tf_mealtimes>("select * from tf_mealtimes;");
            // Same catch-all entry for meal times. GetData skips the meal-time filter when the
            // chosen item's MT_ID is null.
            tf_mealtimes mealTime = new tf_mealtimes
            {
                MT_NAME = "全部"
            };
            mealTimesTemp.Add(mealTime);
            foreach (var item in mealTimesTemp)
            {
                detailed.mealTimeList.Add(item);
            }
        }

        /// <summary>
        /// Replacing the whole model raises a change for detailed, so bindings to any of its
        /// members read from the new instance.
        /// </summary>
        public DetailedModel detailed
        {
            get
            {
                return _detailed;
            }
            set
            {
                _detailed = value;
                RaisePropertyChanged(() => detailed);
            }
        }

        /// <summary>
        /// 查询
        /// </summary>
        public RelayCommand QueryCmd
        {
            get
            {
                if (queryCmd == null)
                {

                    return (new RelayCommand(
                        () =>
                        {
                            ExcuteQuery();
                        }, false));
                }
                return queryCmd;
            }
            set
            {
                queryCmd = value;
            }
        }

        /// <summary>
        /// 跳转
        /// </summary>
        public RelayCommand JumpCmd
        {
            // Can-execute delegates to CanExcuteJump, so the jump is enabled only while pageIndex
            // lies in 1..pageNumber.
            get
            {
                if (jumpCmd == null)
                {

                    return (new RelayCommand(
                        () =>
                        {
                            ExcuteJump();
                        }, () => CanExcuteJump(), false));
                }
                return jumpCmd;
            }
            set
            {
                jumpCmd = value;
            }
        }

        /// <summary>
        /// 上一页
        /// </summary>
        public RelayCommand PreviousCmd
        {
            get
            {
                if (previousCmd == null)
                {

                    // Can-execute delegates to CanExcutePrevious, which disables the command on
                    // page 1.
                    return (new RelayCommand(
                        () =>
                        {
                            ExcutePrevious();
                        }, () => CanExcutePrevious(), false));
                }
                return previousCmd;
            }
            set
            {
                previousCmd = value;
            }
        }

        /// <summary>
        /// 下一页
        /// </summary>
        public RelayCommand NextCmd
        {
            get
            {
                if (nextCmd == null)
                {

                    // Can-execute delegates to CanExcuteNext, which disables the command on the
                    // last page.
                    return (new RelayCommand(
                        () =>
                        {
                            ExcuteNext();
                        }, () => CanExcuteNext(), false));
                }
                return nextCmd;
            }
            set
            {
                nextCmd = value;
            }
        }

        /// <summary>
        /// 数字页码
        /// </summary>
        public RelayCommand<int> PageNumberCmd
        {
            get
            {
                if (pageNumberCmd == null)
                {

                    return (new RelayCommand<int>(
                        (p) =>
                        {
                            ExcutePageNumber(p);
                        }, false));
                }
                return pageNumberCmd;
            }
            set
            {
                pageNumberCmd = value;
            }
        }

        /// <summary>
        /// 条件查询
        /// </summary>
        public void ExcuteQuery()
        {
            // A new search always restarts from page 1, because the old index may lie past the end
            // of the new result set.
            detailed.pageIndex = 1;
            Query();
        }

        /// <summary>
        /// 确定跳转
        /// </summary>
        public void ExcuteJump()
        {
            // Queries with pageIndex exactly as it stands, so the jump target must already be
            // written to detailed.pageIndex.
            Query();
        }
        private bool CanExcuteJump()
        {
            // When pageNumber is 0 (no matching rows), no index passes both tests, so the jump
            // stays disabled.
            if (detailed.pageIndex < 1)
                return false;
            if (detailed.pageIndex > detailed.pageNumber)
                return false;
            return true;
        }

        /// <summary>
        /// 上一页
        /// </summary>
        public void ExcutePrevious()
        {
            // Decrements before querying. Through the command, CanExcutePrevious keeps the result
            // at 1 or above.
            detailed.pageIndex--;
            Query();
        }
        private bool CanExcutePrevious()
        {
            if (detailed.pageIndex > 1)
                return true;
            return false;
        }

        /// <summary>
        /// 下一页
        /// </summary>
        public void ExcuteNext()
        {
            detailed.pageIndex++;
            Query();
        }

        private bool CanExcuteNext()
        {
            // Enabled only while a later page exists. For example, page 3 of 3 disables it.
            if (detailed.pageIndex < detailed.pageNumber)
                return true;
            return false;
        }

        /// <summary>
        /// 点击数字页码
        /// </summary>
        public void ExcutePageNumber(int i)
        {
            // i comes from the clicked strip slot and is not range-checked here. GetData handles
            // an index past the last page.
            detailed.pageIndex = i;
            Query();
        }

        /// <summary>
        /// 查询
        /// </summary>
        private void Query()
        {
            // Gets the shared MainViewModel to drive its loading overlay. GetData hides the
            // overlay again on each path it can leave by.
            var main = CommonServiceLocator.ServiceLocator.Current.GetInstance<ViewModel.MainViewModel>();
            main.main.loading = Visibility.Visible;
            // The database work runs on a thread-pool task so the UI thread is not blocked. As a
            // result, GetData writes to detailed from that task.
            Task.Run(()=> {
                GetData(main);
            });
        }

        private void GetData(MainViewModel main)
        {
            try
            {
                // Widens the dates to whole days, and BETWEEN includes both ends. A start and end
                // on the same day therefore cover that day from 00:00:00 to 23:59:59.
                string startTime = detailed.StartTime.ToString("yyyy-MM-dd") + " 00:00:00";
                string endTime = detailed.EndTime.ToString("yyyy-MM-dd") + " 23:59:59";
                // The count query and the page query below apply the same filters. Without that,
                // the page count would not match the rows being paged through.
                string countSql = String.Format("select count(*) from tf_consume_card_record where CREATETIME between '{0}' and '{1}'", startTime, endTime);
                if (detailed.tf_Userinfo != null && detailed.tf_Userinfo.U_ID != null)
                {
                    countSql += " and tf_consume_card_record.U_ID='" + detailed.tf_Userinfo.U_ID + "'";
                }
                if (detailed.tf_Mealtime != null && detailed.tf_Mealtime.MT_ID != null)
                {
                    countSql += " and tf_consume_card_record.MT_ID='" + detailed.tf_Mealtime.MT_ID + "'";
                }
                // payTypeMap turns the selected payType into the stored CCR_PAY_TYPE value. An
                // empty string means no pay-type filter.
                if (detailed.payTypeMap[detailed.payType] != "")
                {
                    countSql += " and tf_consume_card_record.CCR_PAY_TYPE='" + detailed.payTypeMap[detailed.payType] + "'";
                }
                long count = SqlDbHelper.ExecuteScalarDetailed(countSql);
                // The page count is a ceiling division by pageNo, the page size. With 10 per page,
                // 25 rows give 25/10 = 2 remainder 5, so 3 pages; 20 rows give exactly 2; 0 rows
                // give 0.
                if (count == 0)
                {
                    detailed.pageNumber = 0;
                }
                else if ((count % detailed.pageNo) == 0)
                {
                    detailed.pageNumber = count / detailed.pageNo;
                }
                else
                {
                    detailed.pageNumber = count / detailed.pageNo + 1;
                }
                // Page 1 is exempt so that an empty result still loads. Otherwise pageIndex falls
                // back to the slot marked state 1, the page shown last, and the method returns
                // without fetching. If no slot has state 1, the query goes on with the
                // out-of-range index.
                if (detailed.pageIndex > detailed.pageNumber && detailed.pageIndex != 1)
                {
                    MessageBox.Show("超出总页码数");
                    foreach (var item in detailed.pageList)
                    {
                        if (item.state == 1)
                        {
                            detailed.pageIndex = Convert.ToInt32(item.pageIndex);
                            main.main.loading = Visibility.Collapsed;
                            return;
                        }
                    }
                }
                // More than eight pages cannot fit in the eight-slot strip, so an ellipsis is
                // shown after it.
                if (detailed.pageNumber > 8)
                    detailed.ellipsis = "......";
                else
                    detailed.ellipsis = null;
                string sql = String.Format("SELECT CREATETIME,COR_ID,CCR_STATUS,CCR_MONEY,CCR_PAY_TYPE,U_ID,MT_ID,MI_ID FROM tf_consume_card_record where CREATETIME between '{0}' and '{1}'", startTime, endTime);
                if (detailed.tf_Userinfo != null && detailed.tf_Userinfo.U_ID != null)
                {
                    sql += " and U_ID='" + detailed.tf_Userinfo.U_ID + "'";
                }
                if (detailed.tf_Mealtime != null && detailed.tf_Mealtime.MT_ID != null)
                {
                    sql += " and MT_ID='" + detailed.tf_Mealtime.MT_ID + "'";
                }
                if (detailed.payTypeMap[detailed.payType] != "")
                {
                    sql += " and CCR_PAY_TYPE='" + detailed.payTypeMap[detailed.payType] + "'";
                }
                sql += " order by CREATETIME desc";
                // Uses MySQL LIMIT offset,count. Page 3 with pageNo 10 gives "limit 20,10", which
                // is rows 21 to 30 in descending CREATETIME order.
                sql = sql + " limit " + ((detailed.pageIndex - 1) * detailed.pageNo).ToString() + "," + detailed.pageNo.ToString() + ";";
                List<tf_consume_card_record> records = SqlDbHelper.GetList<tf_consume_card_record>(sql);
                // tips carries the empty-result message. It is cleared whenever rows come back.
                if (records.Count == 0)
                {
                    detailed.tips = "选择条件无消费记录";
                }
                else
                {
                    detailed.tips = "";
                }
                // All members are loaded on each query so that MI_ID can be turned into a member
                // name below.
                List<tf_memberinfo> memberInfos = SqlDbHelper.GetList<tf_memberinfo>("select * from tf_memberinfo");
                // Cleared only after both reads, so an exception in either read leaves the
                // previous page on screen.
                detailed.list.Clear();
                foreach (var item in records)
                {
                    // The ID fields are overwritten in place with display names, so these record
                    // objects no longer hold IDs after this loop; an ID with no loaded user, member
                    // or meal time shows as blank.
                    item.U_ID = detailed.userList.FirstOrDefault(x => x.U_ID == item.U_ID)?.UNAME;
                    // A null MI_ID shows "--". A non-null ID with no matching member becomes null.
                    item.MI_ID = item.MI_ID == null ? "--" : memberInfos.FirstOrDefault(x => x.MI_ID == item.MI_ID)?.MI_NAME;
                    // payTypeMap and payState are indexed here by the stored values. An exception
                    // from either lookup ends in the catch below, leaving the list partly filled.
                    item.CCR_PAY_TYPE = detailed.payTypeMap[item.CCR_PAY_TYPE];
                    item.MT_ID = detailed.mealTimeList.FirstOrDefault(x => x.MT_ID == item.MT_ID)?.MT_NAME;
                    item.CCR_STATUS = detailed.payState[item.CCR_STATUS];
                    detailed.list.Add(item);
                }
                // Refresh must run after pageNumber and pageIndex are final, because it positions
                // the strip from both.
                Refresh();
                main.main.loading = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                main.main.loading = Visibility.Collapsed;
                // Errors are only logged. The list, tips and page counters keep whatever values
                // they had reached.
                Mapping.Log.WriteErrorLog(ex.Message, ex);
            }
        }

        /// <summary>
        /// 刷新页码
        /// </summary>
        private void Refresh()
        {
            // pageList is an eight-slot strip of page numbers; the current page gets state 1 and
            // every other slot gets 2. Slots 2 to 5 form the stable middle, and the strip shifts
            // only when pageIndex leaves that range. In C#, comparing with a null slot is false,
            // so empty slots send control to the final else, which rebuilds the strip from page 1.
            if (detailed.pageIndex > detailed.pageList[5].pageIndex)
            {
                // Moving past slot 5 with at least two pages still to go puts the current page in
                // slot 5. For example, page 10 of 20 gives slots 5 to 12.
                if (detailed.pageIndex <= detailed.pageNumber - 2)
                {
                    for (int i = 0; i < 8; i++)
                    {
                        detailed.pageList[i].pageIndex = detailed.pageIndex + i - 5;
                        detailed.pageList[i].state = detailed.pageList[i].pageIndex == detailed.pageIndex ? 1 : 2;
                    }
                }
                else if (detailed.pageIndex == detailed.pageNumber - 1)
                {
                    // One page before the end, the current page goes to slot 6 so that slot 7
                    // holds the last page. For example, page 19 of 20 gives 13 to 20.
                    for (int i = 0; i < 8; i++)
                    {
                        detailed.pageList[i].pageIndex = detailed.pageIndex + i - 6;
                        detailed.pageList[i].state = detailed.pageList[i].pageIndex == detailed.pageIndex ? 1 : 2;
                    }
                }
                else if (detailed.pageIndex > 7)
                {
                    // On an index of 8 or more that is neither case above, such as the last page,
                    // the current page goes to slot 7. For example, page 20 of 20 gives 13 to 20.
                    for (int i = 0; i < 8; i++)
                    {
                        detailed.pageList[i].pageIndex = detailed.pageIndex + i - 7;
                        detailed.pageList[i].state = detailed.pageList[i].pageIndex == detailed.pageIndex ? 1 : 2;
                    }
                }
                else
                {
                    // On the last page within the first seven, slots are filled with 1..pageIndex
                    // and the rest are emptied. For example, page 5 gives 1 to 5 and three empty
                    // slots.
                    for (int i = 0; i < detailed.pageIndex; i++)
                    {
                        detailed.pageList[i].pageIndex = i + 1;
                        detailed.pageList[i].state = detailed.pageList[i].pageIndex == detailed.pageIndex ? 1 : 2;
                    }
                    for (int i = detailed.pageIndex; i < 8; i++)
                    {
                        detailed.pageList[i].pageIndex = null;
                        detailed.pageList[i].state = 2;
                    }
                }
            }
            else if (detailed.pageIndex < detailed.pageList[2].pageIndex)
            {
                // Moving left of slot 2: pages 1, 2 and 3 all yield 1 to 8, because each offset
                // cancels the index. The current page lands in slot 0, 1 or 2.
                if (detailed.pageIndex == 1)
                {
                    for (int i = 0; i < 8; i++)
                    {
                        detailed.pageList[i].pageIndex = detailed.pageIndex + i;
                        detailed.pageList[i].state = detailed.pageList[i].pageIndex == detailed.pageIndex ? 1 : 2;
                    }
                }
                else if (detailed.pageIndex == 2)
                {
                    for (int i = 0; i < 8; i++)
                    {
                        detailed.pageList[i].pageIndex = detailed.pageIndex + i - 1;
                        detailed.pageList[i].state = detailed.pageList[i].pageIndex == detailed.pageIndex ? 1 : 2;
                    }
                }
                else if (detailed.pageIndex == 3)
                {
                    for (int i = 0; i < 8; i++)
                    {
                        detailed.pageList[i].pageIndex = detailed.pageIndex + i - 2;
                        detailed.pageList[i].state = detailed.pageList[i].pageIndex == detailed.pageIndex ? 1 : 2;
                    }
                }
                else if (detailed.pageIndex > 3)
                {
                    // From page 4 on, the current page sits in slot 2. For example, page 6 gives 4
                    // to 11.
                    for (int i = 0; i < 8; i++)
                    {
                        detailed.pageList[i].pageIndex = detailed.pageIndex + i - 2;
                        detailed.pageList[i].state = detailed.pageList[i].pageIndex == detailed.pageIndex ? 1 : 2;
                    }
                }

            }
            else if (detailed.pageIndex >= detailed.pageList[2].pageIndex && detailed.pageIndex <= detailed.pageList[5].pageIndex)
            {
                // Inside slots 2 to 5 the numbers stay put and only the highlight moves.
                for (int i = 0; i < 8; i++)
                {
                    detailed.pageList[i].state = detailed.pageList[i].pageIndex == detailed.pageIndex ? 1 : 2;
                }
            }
            else
            {
                // Rebuilds from page 1: slot i holds i+1 while i < pageNumber, and slot 0 always
                // holds 1. For example, 3 pages give 1, 2, 3 and five empty slots.
                for (int i = 0; i < 8; i++)
                {
                    if (i == 0)
                    {
                        detailed.pageList[0].pageIndex = 1;
                    }
                    else if (i < detailed.pageNumber)
                    {
                        detailed.pageList[i].pageIndex = i + 1;
                    }
                    else
                    {
                        detailed.pageList[i].pageIndex = null;
                    }
                    detailed.pageList[i].state = detailed.pageList[i].pageIndex == detailed.pageIndex ? 1 : 2;
                }
            }
            // Empties slots past the last page whichever branch ran, since the shifting branches
            // write eight numbers regardless of pageNumber. With pageNumber 0, every slot is
            // emptied.
            if (detailed.pageNumber < 8)
            {
                for (int i = Convert.ToInt32(detailed.pageNumber); i < 8; i++)
                {
                    detailed.pageList[i].pageIndex = null;
                    detailed.pageList[i].state = 2;
                }
            }
        }

        /// <summary>
        /// Sets both dates to today, so the first query lists today's records.
        /// </summary>
        public void FirstLoad()
        {
            detailed.StartTime = DateTime.Now;
            detailed.EndTime = DateTime.Now;
            Query();
        }
    }
}
