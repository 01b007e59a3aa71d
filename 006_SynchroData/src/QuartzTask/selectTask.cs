/*
 * Asks the k-occ pay/result/select endpoint about today's card records with CCR_PAY_TYPE 2 or 3
 * whose CCR_STATUS is not 1, and writes the reported outcome back to each record. The two pay
 * types go through the same request and update steps one after the other, with one POST per
 * record. After both passes, it prunes the Log\LogInfo and Log\LogError folders, keeping only .log
 * files named after today or one of the nine days before. An exception at any point is logged and
 * ends that run.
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
using System.IO;
using System.Linq;






namespace SynchroData.QuartzTask
{
/// <summary>
/// 在线支付回调主动查询
/// </summary>
[DisallowConcurrentExecution]
    public class selectTask: IJob
    {
        public async Task Execute(IJobExecutionContext context)
        {
            try
            {
                // The window covers only the current calendar day, so records created on earlier
                // days are no longer queried here.
                string dayStart = DateTime.Now.ToString("yyyy-MM-dd") + " 00:00:00";
                string dayEnd = DateTime.Now.ToString("yyyy-MM-dd") + " 23:59:59";
                string sql = "";
                sql = $"select CCR_ID,COR_ID,STORE_CODE,CLIENT_CODE from tf_consume_card_record where CREATETIME between '{dayStart}' and '{dayEnd}' and CCR_PAY_TYPE='2' and CCR_STATUS!='1';";
                List<tf_consume_card_record> payType2Cards = SqlDbHelper.GetList<tf_consume_card_record>(sql);
                HttpHelper httphelp = new HttpHelper();
                string url = INI.Read("k-occ") + "/k-occ/pay/result/select";
                foreach (tf_consume_card_record card in payType2Cards)
                {
                    selectReq select = new selectReq();
                    select.clientCode = card.CLIENT_CODE;
                    select.storeCode = card.STORE_CODE;
                    select.payType = "2";
                    select.corId = card.COR_ID;
                    // The request carries the client, store, pay type and order id. The card's own
                    // CCR_ID is used only in the update that follows.
                    string body = "data=" + Json.ObjectToJson(select);
                    string json = httphelp.PostUrl(url, body);
                    if (json != null)
                    {
                        selectResp resp = Json.JsonToObject<selectResp>(json);
                        //成功
                        if (resp.code == "0000")
                        {
                            // "0000" sets CCR_STATUS 1, which removes the record from later
                            // queries.
                            sql = $"update tf_consume_card_record set CCR_STATUS='1' where CCR_ID='{card.CCR_ID}';";
                        }
                        //未知
                        else if (resp.code == "0002" || resp.code == "0004")
                        {
                            // Status '2' still satisfies CCR_STATUS!='1', so these records are
                            // queried again on the next run.
                            sql = $"update tf_consume_card_record set CCR_STATUS='2' where CCR_ID='{card.CCR_ID}';";
                        }
                        else
                            continue;
                        // This is reached only for the three codes handled above, and its
                        // affected-row count is ignored.
                        SqlDbHelper.ExecuteNonQuery(sql);
                    }
                }
                sql = $"select CCR_ID,COR_ID,STORE_CODE,CLIENT_CODE from tf_consume_card_record where CREATETIME between '{dayStart}' and '{dayEnd}' and CCR_PAY_TYPE='3' and CCR_STATUS!='1';";
                List<tf_consume_card_record> payType3Cards = SqlDbHelper.GetList<tf_consume_card_record>(sql);
                // Uses the same steps as the loop above with payType "3", reusing the same URL and
                // HttpHelper.
                foreach (tf_consume_card_record card in payType3Cards)
                {
                    selectReq select = new selectReq();
                    select.clientCode = card.CLIENT_CODE;
                    select.storeCode = card.STORE_CODE;
                    select.payType = "3";
                    select.corId = card.COR_ID;
                    string body = "data=" + Json.ObjectToJson(select);
                    string json = httphelp.PostUrl(url, body);
                    if (json != null)
                    {
                        selectResp resp = Json.JsonToObject<selectResp>(json);
                        //成功
                        if (resp.code == "0000")
                        {
                            sql = $"update tf_consume_card_record set CCR_STATUS='1' where CCR_ID='{card.CCR_ID}';";
                        }
                        //未知
                        else if (resp.code == "0002" || resp.code == "0004")
                        {
                            sql = $"update tf_consume_card_record set CCR_STATUS='2' where CCR_ID='{card.CCR_ID}';";
                        }
                        else
                            continue;
                        SqlDbHelper.ExecuteNonQuery(sql);
                    }
                }


                //获取年月日
                List<string> keptDays = new List<string>();
                // i from 0 to 9 gives ten date strings, today back to nine days ago. With today as
                // day D, D-9 is kept and D-10 is deleted.
                for (int i = 0; i < 10; i++)
                {
                    keptDays.Add(DateTime.Now.AddDays(-i).ToString("yyyy-MM-dd"));
                }
                // Directory.GetFiles throws if the folder does not exist. The catch then logs the
                // exception, after the status updates have already run.
                foreach (string logFile in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory + @"Log\LogInfo", "*.log"))
                {
                    string day = Path.GetFileNameWithoutExtension(logFile);
                    // Matching is by exact file name, so any .log file whose name is not one of
                    // the ten dates is deleted.
                    if (!keptDays.Contains(day))
                        DeleteFile(logFile);
                }
                foreach (string logFile in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory + @"Log\LogError", "*.log"))
                {
                    string day = Path.GetFileNameWithoutExtension(logFile);
                    if (!keptDays.Contains(day))
                        DeleteFile(logFile);
                }
            }
            catch (Exception ex)
            {
                Log.WriteErrorLog(ex.Message, ex);
            }
        }
        /// <summary>
        /// 删除文件（文件夹）
        /// </summary>
        public void DeleteFile(string path)
        {
            // A path whose attributes equal Directory is removed together with its contents. Every
            // other path is deleted as a single file.
            if (File.GetAttributes(path) == FileAttributes.Directory)
            {
                Directory.Delete(path, true);
            }
            else
            {
                File.Delete(path);
            }

        }
    }
  


}
