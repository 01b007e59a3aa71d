/*
 * Quartz job, never run concurrently with itself, that pulls table data from the central service
 * into the local MySQL database. Each row of sync_table_record names a table and its primary key.
 * For each table, the newest local UPDATETIME is sent as a watermark while pages are requested
 * from 0 upward. Each page's rows are inserted or updated by primary key, and the next page is
 * requested only after the page's statements report affected rows. An empty page marks the table's
 * ISM_STATUS as '1' and moves on to the next table. The base URL comes from the INI key "k-occ",
 * and errors are written to the error log.
 */
using log4net.Plugin;
using MySql.Data.MySqlClient;
using Quartz;
using SynchroData.DAL;
using SynchroData.InterfaceRequest;
using SynchroData.Mapping;
using SynchroData.Model.MySQL;
using SynchroData.Model.Response;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Threading;
using System.ServiceProcess;
using System.Data.Common;
using System.Data;

namespace SynchroData.QuartzTask
{
    /// <summary>
    /// 采集基础信息
    /// </summary>
    [DisallowConcurrentExecution]
    class tableTask : IJob
    {
        /// <summary>
        /// interface_code: N008089
        /// 接口名称：数据外发
        /// 接口描述：通过此接口将公共表数据数据发送给客户端
        /// 接口请求方式：POST
        /// 接口URL：https://[ip]:[port]/k-occ/sync/table?timestamp=1556006687701&client_code=00001&store_code=001&api=1&tableName=table01&pageNo=1&updatetime=123
        /// </summary>
        /// <param name="context"></param>
        public async Task Execute(IJobExecutionContext context)
        {
            try
            {
                // Every row here drives one table pull. TABLENAME and PRIMARYKEY are placed
                // directly into the SQL text below.
                string sql = $"select * from sync_table_record;";
                List<sync_table_record> syncTables = SqlDbHelper.GetList<sync_table_record>(sql);

                HttpHelper http = new HttpHelper();
                // INI.ReadIniData returns "" for a missing key, so the request URLs would then
                // start with "/k-occ".
                string url = INI.Read("k-occ");

                typeConversion conversion = new typeConversion();

                foreach (sync_table_record item in syncTables)
                {
                    // Restarts at 0 for each table and only increases after a page has been
                    // stored.
                    int pageNo = 0;
                    // The newest local UPDATETIME is sent as updatetime on every page request for
                    // this table.
                    sql = $"SELECT MAX(UPDATETIME) FROM {item.TABLENAME};";
                    DataTable dt = SqlDbHelper.ExecuteDataTable(sql);
                    // If the query returns no DataTable, this table is skipped and the next one is
                    // tried.
                    if (dt == null)
                    {
                        continue;
                    }
                    string updatetime = "1970-01-01 08:00:00";
                    // An empty table or a NULL maximum keeps the default. Otherwise the value is
                    // reformatted to the same yyyy-MM-dd HH:mm:ss pattern.
                    if (dt.Rows.Count > 0 && !Convert.IsDBNull(dt.Rows[0][0]))
                    {
                        updatetime =Convert.ToDateTime(dt.Rows[0][0]).ToString("yyyy-MM-dd HH:mm:ss");
                    }
                    while (true)
                    {
                        #region 数据采集
                        string posturl = string.Empty;
                        // tf_machine_task has its own endpoint that also takes the machine number
                        // from the tf_meter_record row read by GetData. Every other table uses the
                        // generic endpoint.
                        if(item.TABLENAME=="tf_machine_task")
                        {
                            tf_meter_record meter = SqlDbHelper.GetData<tf_meter_record>($"select * from tf_meter_record;");
                            posturl = $"{url}/k-occ/sync/table/machineNo?timestamp={conversion.timestamp()}&client_code={item.CLIENT_CODE}&store_code={item.STORE_CODE}&api=1&machineNo={meter.MACHINE_NO}&tableName={item.TABLENAME}&pageNo={pageNo}&updatetime={updatetime}";
                        }else{
                            posturl = $"{url}/k-occ/sync/table?timestamp={conversion.timestamp()}&client_code={item.CLIENT_CODE}&store_code={item.STORE_CODE}&api=1&tableName={item.TABLENAME}&pageNo={pageNo}&updatetime={updatetime}";   
                        }


                        Dictionary<string, string> headers = new Dictionary<string, string>();
                        headers.Add("token", "123");

                        // An empty response returns from Execute itself, so every remaining table
                        // also waits for the next trigger.
                        string json = http.PostUrl(posturl, headers);
                        if (string.IsNullOrEmpty(json))
                        {
                            return;
                        }
                        tableResp resp = Json.JsonToObject<tableResp>(json);
                        #endregion

                        if (resp.code == "0000")
                        {
                            if (resp.data.Count == 0)
                            {
                                // The empty page marks the table's ISM_STATUS as '1'. The update
                                // repeats every 500 ms until it reports an affected row, and only
                                // then does this table end.
                                sql = $"update sync_table_record set ISM_STATUS='1' where TABLENAME='{item.TABLENAME}'";

                                while (SqlDbHelper.ExecuteNonQuery(sql)==0)
                                {
                                    Thread.Sleep(500);
                                }
                                break;
                            }
                            #region 数据接收
                            List<Dictionary<string, string>> rows = conversion.GetTime(resp.data);

                            sql = "";
                            foreach (Dictionary<string, string> row in rows)
                            {
                                foreach (KeyValuePair<string, string> column in row)
                                {

                                    // Dictionary keys are unique, so at most one column per row
                                    // matches. A row without the primary-key column adds no
                                    // statement.
                                    if (column.Key == item.PRIMARYKEY)
                                    {
                                        // The key value is escaped with MySqlHelper.EscapeString
                                        // and a null becomes "". A count of 0 selects an insert,
                                        // and any other count selects an update.
                                        string countSql = $"select count(*) from {item.TABLENAME} where {item.PRIMARYKEY}='{MySqlHelper.EscapeString(column.Value ?? "")}';";
                                        if (SqlDbHelper.ExecuteScalar(countSql) == 0)
                                        {
                                            sql += SqlBuilderHelper.InsertSql(row, item.TABLENAME);
                                        }
                                        else
                                        {
                                            sql += SqlBuilderHelper.UpdateSql(row, item.TABLENAME, item.PRIMARYKEY, column.Value);

                                        }
                                    }
                                }
                            }
                            // All statements for the page are joined and run in a single call. A
                            // page of 3 rows gives 3 statements, and any affected row moves pageNo
                            // to the next page.
                            if (sql != "")
                            {
                                if (SqlDbHelper.ExecuteNonQuery(sql)>0)
                                {
                                    pageNo++;
                                    continue;
                                }
                                
                            }
                            // A page that could not be stored ends this table until the next run.
                            break;
                            #endregion
                        }
                        else
                        {
                            // A failure code logs the service message and moves on to the next
                            // table instead of ending the run.
                            Log.WriteErrorLog(resp.msg);
                            break;
                        }
                       
                    }

                }

                Thread.Sleep(100);

            }
            catch (Exception ex)
            {
                // Any exception ends the whole run. The next trigger starts again from the first
                // sync_table_record row.
                Log.WriteErrorLog(ex.Message, ex);
            }
        }
    }
}
