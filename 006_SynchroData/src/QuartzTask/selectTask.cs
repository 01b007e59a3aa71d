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
                string time = DateTime.Now.ToString("yyyy-MM-dd") + " 00:00:00";
                string time1 = DateTime.Now.ToString("yyyy-MM-dd") + " 23:59:59";
                string sql = "";
                sql = $"select CCR_ID,COR_ID,STORE_CODE,CLIENT_CODE from tf_consume_card_record where CREATETIME between '{time}' and '{time1}' and CCR_PAY_TYPE='2' and CCR_STATUS!='1';";
                List<tf_consume_card_record> cardList = SqlDbHelper.GetList<tf_consume_card_record>(sql);
                HttpHelper httphelp = new HttpHelper();
                string url = INI.Read("k-occ") + "/k-occ/pay/result/select";
                foreach (tf_consume_card_record tf_Consume_Card_Record in cardList)
                {
                    selectReq select = new selectReq();
                    select.clientCode = tf_Consume_Card_Record.CLIENT_CODE;
                    select.storeCode = tf_Consume_Card_Record.STORE_CODE;
                    select.payType = "2";
                    select.corId = tf_Consume_Card_Record.COR_ID;
                    string body = "data=" + Json.ObjectToJson(select);
                    string json = httphelp.PostUrl(url, body);
                    if (json != null)
                    {
                        selectResp resp = Json.JsonToObject<selectResp>(json);
                        //成功
                        if (resp.code == "0000")
                        {
                            sql = $"update tf_consume_card_record set CCR_STATUS='1' where CCR_ID='{tf_Consume_Card_Record.CCR_ID}';";
                        }
                        //未知
                        else if (resp.code == "0002" || resp.code == "0004")
                        {
                            sql = $"update tf_consume_card_record set CCR_STATUS='2' where CCR_ID='{tf_Consume_Card_Record.CCR_ID}';";
                        }
                        else
                            continue;
                        SqlDbHelper.ExecuteNonQuery(sql);
                    }
                }
                sql = $"select CCR_ID,COR_ID,STORE_CODE,CLIENT_CODE from tf_consume_card_record where CREATETIME between '{time}' and '{time1}' and CCR_PAY_TYPE='3' and CCR_STATUS!='1';";
                List<tf_consume_card_record> cardList1 = SqlDbHelper.GetList<tf_consume_card_record>(sql);
                foreach (tf_consume_card_record tf_Consume_Card_Record in cardList1)
                {
                    selectReq select = new selectReq();
                    select.clientCode = tf_Consume_Card_Record.CLIENT_CODE;
                    select.storeCode = tf_Consume_Card_Record.STORE_CODE;
                    select.payType = "3";
                    select.corId = tf_Consume_Card_Record.COR_ID;
                    string body = "data=" + Json.ObjectToJson(select);
                    string json = httphelp.PostUrl(url, body);
                    if (json != null)
                    {
                        selectResp resp = Json.JsonToObject<selectResp>(json);
                        //成功
                        if (resp.code == "0000")
                        {
                            sql = $"update tf_consume_card_record set CCR_STATUS='1' where CCR_ID='{tf_Consume_Card_Record.CCR_ID}';";
                        }
                        //未知
                        else if (resp.code == "0002" || resp.code == "0004")
                        {
                            sql = $"update tf_consume_card_record set CCR_STATUS='2' where CCR_ID='{tf_Consume_Card_Record.CCR_ID}';";
                        }
                        else
                            continue;
                        SqlDbHelper.ExecuteNonQuery(sql);
                    }
                }


                //获取年月日
                List<string> list = new List<string>();
                for (int i = 0; i < 10; i++)
                {
                    list.Add(DateTime.Now.AddDays(-i).ToString("yyyy-MM-dd"));
                }
                foreach (string deleDir in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory + @"Log\LogInfo", "*.log"))
                {
                    string file = Path.GetFileNameWithoutExtension(deleDir);
                    if (!list.Contains(file))
                        DeleteFile(deleDir);
                }
                foreach (string deleDir in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory + @"Log\LogError", "*.log"))
                {
                    string file = Path.GetFileNameWithoutExtension(deleDir);
                    if (!list.Contains(file))
                        DeleteFile(deleDir);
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
            if (System.IO.File.GetAttributes(path) == System.IO.FileAttributes.Directory)
            {
                System.IO.Directory.Delete(path, true);
            }
            else
            {
                System.IO.File.Delete(path);
            }

        }
    }
  


}
