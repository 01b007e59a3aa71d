/*
 * Pulls meter configuration from the k-occ sync/meter/config endpoint and stores it in
 * tf_meter_config_record. When that table has no row, the request is keyed by the first
 * tf_meter_record row with a fixed earliest updatetime. Otherwise it uses the stored config row's
 * client, store and machine codes and its UPDATETIME. On a "0000" reply, the data goes through
 * typeConversion.GetTime, and each resulting row becomes an UPDATE of the stored SEQNO or an
 * INSERT. These statements are concatenated into one string and executed together. Non-success
 * codes and exceptions are written to the error log and are not rethrown.
 */
using Quartz;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Data;
using SynchroData.InterfaceRequest;
using SynchroData.Mapping;
using SynchroData.DAL;
using SynchroData.Model.MySQL;
using SynchroData.Model.Response;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;








namespace SynchroData.QuartzTask
{
        [DisallowConcurrentExecution]
        class configTask : IJob
        {
            public async Task Execute(IJobExecutionContext context)
            {
                try
                {

                    typeConversion conversion = new typeConversion();
                    string url = null;
                    string sql = "select * from tf_meter_config_record;";
                    tf_meter_config_record config = SqlDbHelper.GetData<tf_meter_config_record>(sql);
                    //如果没有数据则为首次发起同步配置，用机器号同步；
                    if (config == null)
                    {
                        //用机器号同步；
                        string updatetime = "1970-01-01 08:00:00";
                        sql = "select * from tf_meter_record;";
                        tf_meter_record meter = SqlDbHelper.GetData<tf_meter_record>(sql);
                        if (meter == null)
                            return;
                        // The first sync sends the meter's codes and the fixed earliest time, with
                        // pageNo 0, in the query string.
                        url = $"{INI.Read("k-occ")}/k-occ/sync/meter/config?timestamp={conversion.timestamp()}&client_code={meter.CLIENT_CODE}&store_code={meter.STORE_CODE}&api=1&machineNo={meter.MACHINE_NO}&pageNo=0&updatetime={updatetime}";
                    }
                    else
                    {
                        // Later runs take every key from the stored config row, including
                        // UPDATETIME as the updatetime parameter.
                        url = $"{INI.Read("k-occ")}/k-occ/sync/meter/config?timestamp={conversion.timestamp()}&client_code={config.CLIENT_CODE}&store_code={config.STORE_CODE}&api=1&machineNo={config.MACHINE_NO}&pageNo=0&updatetime={config.UPDATETIME}";

                    }
                    HttpHelper http = new HttpHelper();
                    Dictionary<string, string> headers = new Dictionary<string, string>();
                    headers.Add("token", "123");
                    // PostUrl here is given the full query-string URL plus the token header. A
                    // null or empty reply ends the run without logging anything.
                    string result = http.PostUrl(url, headers);
                    if (string.IsNullOrEmpty(result))
                        return;
                    tableResp resp = Json.JsonToObject<tableResp>(result);
                    //成功
                    if (resp.code == "0000")
                    {
                        //配置写入数据库
                        List<Dictionary<string, string>> rows = conversion.GetTime(resp.data);
                        sql = "";
                        foreach (Dictionary<string, string> row in rows)
                        {
                            // With a stored row, every returned row updates that same SEQNO, so a
                            // reply with several rows produces several updates of one record.
                            if (config != null)
                                sql += SqlBuilderHelper.UpdateSql(row, "tf_meter_config_record", "SEQNO", config.SEQNO);
                            else
                                sql += SqlBuilderHelper.InsertSql(row, "tf_meter_config_record");
                        }
                        // An empty data set leaves sql as "" and skips the database write
                        // entirely.
                        if (sql != "")
                        {
                            // The whole concatenated batch is retried up to three times and stops
                            // at the first attempt that reports an affected row.
                            for (int i = 0; i < 3; i++)
                            {
                                if (SqlDbHelper.ExecuteNonQuery(sql) > 0)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    else
                        Log.WriteErrorLog(resp.msg);
                }
                catch (Exception ex)
                {
                    // Any exception, including one from parsing the reply, is only logged. The
                    // next 30 second trigger starts over.
                    Log.WriteErrorLog(ex.Message, ex);
                }
            }
        }
    }
