/*
 * Uploads card consumption records that have CCR_STATUS 1 and ISM_STATUS 0 to the k-occ
 * consume/inline endpoint, together with their order and detail rows, in pages of ten cards. The
 * start day is kept in the SyncStartTime INI key. When that key is missing, it is seeded from the
 * oldest such record's date or from today, and the window runs to the end of today. After a "0000"
 * reply, the card, order and detail rows sent in that page are set to ISM_STATUS 1. Any other
 * outcome leaves them at 0 to be picked up on a later run.
 */
using Newtonsoft.Json;
using Quartz;
using SynchroData.DAL;
using SynchroData.InterfaceRequest;
using SynchroData.Mapping;
using SynchroData.Model.MySQL;
using SynchroData.Model.Request;
using SynchroData.Model.Response;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;





namespace SynchroData.QuartzTask
{
    /// <summary>
    /// 需要不停在后台的跑数据，终端同步数据，通过数据时间比较。
    /// </summary>
    [DisallowConcurrentExecution]
    class inlineTask : IJob
    {
        public async Task Execute(IJobExecutionContext context)
        {

            try
            {
                //查询时间
                string startTime = INI.Read("SyncStartTime");
                string endTime = string.Empty;
                if (string.IsNullOrEmpty(startTime))
                {
                    // MIN over no matching rows still returns one row with a null CREATETIME,
                    // which is why both card and card.CREATETIME are checked.
                    tf_consume_card_record card = SqlDbHelper.GetData<tf_consume_card_record>("select MIN(CREATETIME) as CREATETIME  from tf_consume_card_record where ISM_STATUS=0 and CCR_STATUS=1;");
                    if (card == null || card.CREATETIME == null)
                        startTime = DateTime.Now.ToString("yyyy-MM-dd");
                    else if (card.CREATETIME.Length > 10)
                        startTime = card.CREATETIME.Substring(0, 10);
                    else
                        startTime = DateTime.Now.ToString("yyyy-MM-dd");
                }

                //写入开发时间
                for (int i = 0; i < 3; i++)
                {
                    // The start day is written back with up to three tries. Once seeded it is
                    // never advanced here, so every later run queries from that same day to today
                    // and relies on ISM_STATUS to skip rows already sent.
                    if (INI.Write("SyncStartTime", startTime))
                        break;
                }
                // The window uses whole days: the start day at midnight through today at 23:59:59.
                startTime = startTime + " 00:00:00";
                endTime = DateTime.Now.ToString("yyyy-MM-dd") + " 23:59:59";
                string sql = string.Format("select CCR_ID,CCR_MONEY,CCR_PAY_TYPE,CCR_STATUS,CLIENT_CODE,COR_ID,CREATETIME,IC_ID,ISM_STATUS,MACHINE_NO,MI_ID,MT_ID,PAY_REMARK,STORE_CODE,U_ID,PAY_REMARK from tf_consume_card_record where CREATETIME between '{0}' and '{1}' and ISM_STATUS='0' and CCR_STATUS='1';", startTime, endTime);
                List<tf_consume_card_record> list = SqlDbHelper.GetList<tf_consume_card_record>(sql);
                // When no records match, the run ends before any HTTP call.
                if (list.Count == 0)
                    return;
                //分页数
                int pageCount = 0;
                // This is the ceiling of Count/10. For example, 23 records give 23 % 10 = 3, so 23
                // / 10 + 1 = 3 pages.
                if (list.Count % 10 == 0)
                    pageCount = list.Count / 10;
                else
                    pageCount = list.Count / 10 + 1;
                //分成报文
                List<List<tf_consume_card_record>> pages = new List<List<tf_consume_card_record>>();
                for (int i = 0; i < pageCount; i++)
                {
                    // Page i holds records i*10 through i*10+9 of the in-memory list, and the last
                    // page may be shorter. For example, the third of 23 holds 3.
                    pages.Add(list.Skip(i * 10).Take(10).ToList());
                }
                //发送报文，接收响应
                foreach (List<tf_consume_card_record> page in pages)
                {
                    inlineReq inline = new inlineReq();
                    foreach (tf_consume_card_record card in page)
                    {
                        // Each card's order is looked up by COR_ID. A card with no order or no
                        // detail rows is left out of the payload, is not flagged, and is tried
                        // again next run.
                        tf_consume_order_record order = SqlDbHelper.GetData<tf_consume_order_record>(string.Format("select ADDR_ID,CLIENT_CODE,COR_AMOUNT,COR_ID,COR_MONERY,COR_TYPE,CREATETIME,ISM_STATUS,MACHINE_NO,STORE_CODE,UPDATETIME from tf_consume_order_record where COR_ID='{0}';", card.COR_ID));
                        if (order != null)
                        {
                            List<tf_consume_details_record> details = SqlDbHelper.GetList<tf_consume_details_record>(string.Format("select CDR_ID,CDR_MONEY,CDR_NO,CDR_NUMBER,CDR_TYPE,CDR_UNIT_PRICE,CLIENT_CODE,COR_ID,CREATETIME,ISM_STATUS,STORE_CODE from tf_consume_details_record where COR_ID='{0}';", card.COR_ID));
                            if (details.Count != 0)
                            {
                                foreach (var detail in details)
                                {
                                    // Cards that share a COR_ID each add that order and its
                                    // details again. The Distinct calls below collapse those
                                    // repeats when the ids are built.
                                    inline.details.Add(detail);
                                }

                                inline.card.Add(card);
                                inline.order.Add(order);
                            }
                        }
                    }

                // The body is the text data= followed by the JSON of the page's card, order and
                // details lists.
                string body = "data=" + Json.ObjectToJson(inline);
                string url = INI.Read("k-occ") + "/k-occ/consume/inline";
                HttpHelper http = new HttpHelper();
                string json = http.PostUrl(url, body);
                // A null or empty reply skips only this page. The remaining pages are still sent.
                if (json == null)
                    continue;
                if (json == "")
                    continue;
                //成功，修改发送状态,失败不处理下次间隔循环继续发起。
                inlineResp resp = Json.JsonToObject<inlineResp>(json);
                if (resp.code == "0000")
                {
                    // Each id is wrapped in single quotes and joined with commas for an IN list,
                    // giving for example '7','8'.
                    string cardIds = string.Join(",",inline.card.Select(r=>"'"+r.CCR_ID+"'"));
                    string orderIds = string.Join(",",inline.order.Select(x => x.COR_ID).Distinct().ToList().Select(r => "'" + r + "'"));
                    string detailIds = string.Join(",",inline.details.Select(x => x.CDR_ID).Distinct().ToList().Select(r => "'" + r + "'"));
                    // The three updates go in one call, and its return value is not checked. Rows
                    // whose flag stays 0 match the query again on the next run and are resent.
                    SqlDbHelper.ExecuteNonQuery($"update tf_consume_card_record set ISM_STATUS='1' where CCR_ID in ({cardIds});update tf_consume_order_record set ISM_STATUS='1' where COR_ID in ({orderIds});update tf_consume_details_record set ISM_STATUS='1' where CDR_ID in ({detailIds});");
                }
                }
            }
            catch (Exception ex)
            {
                Log.WriteErrorLog(ex.Message, ex);
            }
        }
        /// <summary>
        /// Copies a card record into cardData field by field, turning CREATETIME, CCR_DATABASE_TIME
        /// and LAST_REFUND_TIME into timestamps through Convert.ToDateTime and
        /// typeConversion.DateTimeToTimestamp. Convert.ToDateTime maps a null string to
        /// DateTime.MinValue and throws on a non-empty string it cannot parse.
        /// </summary>
        public cardData tf_consume_card_recordTocardData(tf_consume_card_record record)
        {
            typeConversion conversion = new typeConversion();
            cardData cardData = new cardData()
            {
                CCR_ID = record.CCR_ID,
                IC_ID = record.IC_ID,
                CCR_ORIGINALAMOUNT = record.CCR_ORIGINALAMOUNT,
                CCR_MONEY = record.CCR_MONEY,
                CREATETIME = conversion.DateTimeToTimestamp(Convert.ToDateTime(record.CREATETIME)),
                U_ID = record.U_ID,
                COR_ID = record.COR_ID,
                MACHINE_NO = record.MACHINE_NO,
                CCR_STATUS = record.CCR_STATUS,
                CCR_UPLOAD_STATUS = record.CCR_UPLOAD_STATUS,
                CCR_UPLOAD_TIME = record.CCR_UPLOAD_TIME,
                CCR_DATABASE_STATUS = record.CCR_DATABASE_STATUS,
                IC_SERIAL_NUMBER = record.IC_SERIAL_NUMBER,
                MT_ID = record.MT_ID,
                CCR_PAY_TYPE = record.CCR_PAY_TYPE,
                MI_ID = record.MI_ID,
                ISM_STATUS = record.ISM_STATUS,
                CCR_DATABASE_TIME = conversion.DateTimeToTimestamp(Convert.ToDateTime(record.CCR_DATABASE_TIME)),
                STORE_CODE = record.STORE_CODE,
                CLIENT_CODE = record.CLIENT_CODE,
                DISCOUNT_MONEY = record.DISCOUNT_MONEY,
                DISCOUNT_REMARK = record.DISCOUNT_REMARK,
                PAY_REMARK = record.PAY_REMARK,
                ELAPSEDTIME = record.ELAPSEDTIME,
                ACCOUNT_TYPE = record.ACCOUNT_TYPE,
                REFUND_MONEY = record.REFUND_MONEY,
                LAST_REFUND_TIME = conversion.DateTimeToTimestamp(Convert.ToDateTime(record.LAST_REFUND_TIME)),
                REFUND_STATUS = record.REFUND_STATUS,
                PUSH_REMARK = record.PUSH_REMARK,
                OPEN_ID = record.OPEN_ID,
                TEMPORARY1 = record.TEMPORARY1,
                TEMPORARY2 = record.TEMPORARY2,
                TEMPORARY3 = record.TEMPORARY3,
                TEMPORARY4 = record.TEMPORARY4,
            };
            return cardData;
        }

    }
    }
