/*
 * Registers this terminal with a CRM server, fills the local MySQL tables from a sync server, and
 * loads stored settings into the static CashRegisterVariable cache. RegisterMachineCode posts the
 * machine code and MAC address, stores the machine, store and client rows it gets back, and then
 * calls GetTables. GetTables saves the list of tables to sync, hands it to tableTask to download
 * rows page by page, and in config mode "1" also fetches the meter configuration. The two
 * Initialization overloads read those local tables back into CashRegisterVariable. Server
 * addresses and switches come from INI keys such as "k-crm", "k-occ" and "configModel".
 */
using AutoUpdate;
using CommonServiceLocator;
using Newtonsoft.Json;
using POS.Model.Models;
using POS.Model.MySQL;
using POS.Model.Response;
using POS.ViewModel.DAL;
using POS.ViewModel.InterfaceRequest;
using POS.ViewModel.Mapping;
using HttpHelper = SynchroData.InterfaceRequest.HttpHelper;
using SqlBuilderHelper = SynchroData.DAL.SqlBuilderHelper;
using typeConversion = SynchroData.Mapping.typeConversion;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;

namespace POS.ViewModel.BLL
{
    /// <summary>
    /// Has no fields. Each method creates its own HttpHelper and typeConversion, and writes its
    /// results to the local database, to the static CashRegisterVariable members, or to the view
    /// models it is given.
    /// </summary>
    internal class Bind
    {

        /// <summary>
        /// Only MACHINE_NO is read from tf_Meter_Record here; the whole record is then passed to
        /// GetTables for its client and store codes. Every early return clears the loading flag
        /// itself. The statement after the try/catch clears it on the normal path and after an
        /// exception.
        /// </summary>
        public void RegisterMachineCode(tf_meter_record tf_Meter_Record, SetViewModel set)
        {
            set.set.loading = true;
            try
            {
                SetWindowsService setWin = new SetWindowsService();
                // The Windows service is stopped before any local table is written. This method
                // never restarts it.
                setWin.ServiceStop("ZENNEDEXSynchroDataSerive");

                GetSystemInfo getSystemInfo = new GetSystemInfo();
                // The same MAC value goes into the bind request and into every stored meter row.
                string MAC = getSystemInfo.GetMacAddress();

                string requestUrl = $"{INI.Read("k-crm")}/k-crm/machine/bind?machineCode={tf_Meter_Record.MACHINE_NO}&mac={MAC}";
                Dictionary<string, string> parameter = new Dictionary<string, string>();
                parameter.Add("token", "123");
                HttpHelper httpHelper = new HttpHelper();
                // The first attempt sends the token parameter. If the reply is empty, a second
                // attempt without parameters is made, but only when the main view model reports
                // the network as up. Otherwise a network message is shown and the method returns.
                string strJson = httpHelper.PostUrl(requestUrl, parameter);
                // The main view model is used here only for its network state. It is also handed
                // on to GetTables.
                MainViewModel main = ServiceLocator.Current.GetInstance<MainViewModel>();
                if (string.IsNullOrEmpty(strJson))
                {
                    if (main.main.networkState)
                    {
                        strJson = httpHelper.PostUrl(requestUrl);
                        if (string.IsNullOrEmpty(strJson))
                        {
                            MessageBox.Show("请求失败，请再次尝试");
                            set.set.loading = false;
                            return;
                        }
                    }
                    else
                    {
                        MessageBox.Show("网络异常");
                        set.set.loading = false;
                        return;
                    }
                }
                // A null result means the reply could not be parsed as a bindResp.
                bindResp resp = Json.JsonToObject<bindResp>(strJson);
                if (resp == null)
                {
                    MessageBox.Show("json格式有误，请联系管理员查看日志");
                    set.set.loading = false;
                    return;
                }
                // This endpoint's success code is compared as five zeros, while the sync endpoints
                // in GetTables and tableTask compare against four.
                if (resp.code == "00000")
                {
                    List<tf_meter_record> insert_meter_record = new List<tf_meter_record>();
                    List<tf_store_record> insert_store_record = new List<tf_store_record>();
                    List<tf_client_record> insert_client_record = new List<tf_client_record>();
                    typeConversion typeConversion = new typeConversion();
                    // A null list in the response throws here. The outer catch then shows the
                    // sync-failure message and logs the exception.
                    foreach (MachineInformation item in resp.machineInformation)
                    {
                        tf_meter_record meter_Record = new tf_meter_record();
                        meter_Record.SEQNO = item.SEQNO;
                        meter_Record.MACHINE_NO = item.MACHINE_NO;
                        meter_Record.CREATETIME = typeConversion.timestampToDateTime(item.CREATETIME);
                        meter_Record.UPDATETIME = typeConversion.timestampToDateTime(item.UPDATETIME);
                        meter_Record.REGISTER_IP = item.REGISTER_IP;
                        meter_Record.REMARKS = item.REMARKS;
                        meter_Record.USE_STATUS = item.USE_STATUS;
                        meter_Record.U_ID = item.U_ID;
                        meter_Record.STORE_CODE = item.STORE_CODE;
                        meter_Record.CLIENT_CODE = item.CLIENT_CODE;
                        meter_Record.VAILD_TIME = typeConversion.timestampToDateTime(item.VAILD_TIME);
                        meter_Record.MACHINE_NAME = item.MACHINE_NAME;
                        meter_Record.SYN_STATUS = item.SYN_STATUS;
                        meter_Record.ONLINE = item.ONLINE;
                        // MAC is taken from this machine, not from the server's reply.
                        meter_Record.MAC = MAC;

                        insert_meter_record.Add(meter_Record);
                    }
                    foreach (Storeinformation item in resp.storeInformation)
                    {
                        tf_store_record store_Record = new tf_store_record();

                        store_Record.STORE_ID = item.STORE_ID;
                        store_Record.STORE_NAME = item.STORE_NAME;
                        store_Record.STORE_ADDR = item.STORE_ADDR;
                        store_Record.STORE_STATUS = item.STORE_STATUS;
                        store_Record.STORE_CODE = item.STORE_CODE;
                        store_Record.CREATETIME = typeConversion.timestampToDateTime(item.CREATETIME);
                        store_Record.UPDATETIME = typeConversion.timestampToDateTime(item.UPDATETIME);
                        store_Record.CLIENT_CODE = item.CLIENT_CODE;
                        store_Record.STORE_DUTY_PERSON = item.STORE_DUTY_PERSON;
                        store_Record.STORE_DUTY_PHONE = item.STORE_DUTY_PHONE;
                        store_Record.SYN_STATUS = item.SYN_STATUS;
                        store_Record.VAILD_TIME = typeConversion.timestampToDateTime(item.VAILD_TIME);
                        store_Record.APPID = item.APPID;
                        store_Record.SECRET = item.SECRET;
                        store_Record.SMS = item.SMS;

                        insert_store_record.Add(store_Record);
                    }

                    foreach (Clientinformation item in resp.clientInformation)
                    {
                        tf_client_record client_Record = new tf_client_record();

                        client_Record.CLIENT_ID = item.CLIENT_ID;
                        client_Record.CLIENT_CODE = item.CLIENT_CODE;
                        client_Record.CLIENT_NAME = item.CLIENT_NAME;
                        client_Record.CREATETIME = typeConversion.timestampToDateTime(item.CREATETIME);
                        client_Record.UPDATETIME = typeConversion.timestampToDateTime(item.UPDATETIME);
                        client_Record.USE_STATUS = item.USE_STATUS;
                        client_Record.CLIENT_PERSON = item.CLIENT_PERSON;
                        client_Record.CLIENT_PHONE = item.CLIENT_PHONE;
                        client_Record.AREA_ID = item.AREA_ID;
                        client_Record.ADDR = item.ADDR;
                        client_Record.SYN_STATUS = item.SYN_STATUS;
                        client_Record.SERVICE_IP = item.SERVICE_IP;

                        insert_client_record.Add(client_Record);
                    }

                    // The three bulk inserts are joined into one SQL string and run with a single
                    // ExecuteNonQuery. Success is judged only by a positive affected-row count for
                    // the whole batch.
                    string sql = SqlBuilderHelper.BulkInsertSql(insert_meter_record, "tf_meter_record");
                    sql += SqlBuilderHelper.BulkInsertSql(insert_store_record, "tf_store_record");
                    sql += SqlBuilderHelper.BulkInsertSql(insert_client_record, "tf_client_record");

                    if (SqlDbHelper.ExecuteNonQuery(sql) > 0)
                    {
                        try
                        {
                            // An exception from GetTables is only logged, not shown. The loading
                            // flag is still cleared after the outer try.
                            GetTables(tf_Meter_Record, main, set);//获取需要同步的表
                        }
                        catch (Exception ex)
                        {
                            Log.WriteErrorLog(ex.Message, ex);
                        }
                    }
                    else
                    {
                        MessageBox.Show("注册信息保存失败");
                    }
                }
                else
                {
                    // Any other code shows the server's own message, and nothing is stored.
                    MessageBox.Show(resp.msg);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("同步失败，请查看日志");
                Log.WriteErrorLog(ex.Message, ex);
            }
            set.set.loading = false;

        }

        /// <summary>
        /// Fetches from the "k-occ" server the list of tables this client and store must sync.
        /// resp.data is passed through MD5s.Decode before it is parsed. The rows are stored in
        /// sync_table_record and then passed to tableTask. In config mode "1", a further request
        /// fills tf_meter_config_record. set.msgState is set to true only on the two paths where
        /// every step has succeeded.
        /// </summary>
        public void GetTables(tf_meter_record tf_Meter_Record, MainViewModel main, SetViewModel set)
        {
            // Counts the seconds from 1970-01-01 08:00 to the current UTC time, the same way
            // timestamp() does.
            TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 8, 0, 0, 0);
            string requestUrl = $"{INI.Read("k-occ")}/k-occ/sync/syncTableRecord?timestamp={System.Convert.ToInt64(ts.TotalSeconds).ToString()}&client_code={tf_Meter_Record.CLIENT_CODE}&store_code={tf_Meter_Record.STORE_CODE}";
            Dictionary<string, string> parameter = new Dictionary<string, string>();
            parameter.Add("token", "123");
            HttpHelper httpHelper = new HttpHelper();
            string strJson = httpHelper.PostUrl(requestUrl, parameter);
            if (string.IsNullOrEmpty(strJson))
            {
                if (main.main.networkState)
                {
                    // Same retry rule as in RegisterMachineCode: one retry without parameters, and
                    // only when the network is reported up.
                    strJson = httpHelper.PostUrl(requestUrl);
                    if (string.IsNullOrEmpty(strJson))
                    {
                        MessageBox.Show("请求失败，请再次尝试");
                        return;
                    }
                }
                else
                {
                    MessageBox.Show("网络异常");
                    return;
                }
            }
            syncTableRecordResp resp = Json.JsonToObject<syncTableRecordResp>(strJson);
            if (resp == null)
            {
                MessageBox.Show("json格式有误，请联系管理员查看日志");
                return;
            }
            if (resp.code == "0000")
            {
                // A null list means the decoded data was not a valid JSON array of records.
                List<sync_table_recordResp> listRecord = Json.JsonToObject<List<sync_table_recordResp>>(MD5s.Decode(resp.data));
                if (listRecord == null)
                {
                    MessageBox.Show("json格式有误，请联系管理员查看日志");
                    return;
                }
                // Fields are copied one to one. Only CREATETIME and UPDATETIME go through
                // timestampToDateTime; QUESTTIME is copied as is.
                List<sync_table_record> inserts = new List<sync_table_record>();
                typeConversion typeConversion = new typeConversion();
                foreach (var item in listRecord)
                {
                    sync_table_record sync_Table_Record = new sync_table_record();
                    sync_Table_Record.ANOTHER_NAME = item.ANOTHER_NAME;
                    sync_Table_Record.CLIENT_CODE = item.CLIENT_CODE;
                    sync_Table_Record.CREATETIME = typeConversion.timestampToDateTime(item.CREATETIME);
                    sync_Table_Record.INIT_STATUS = item.INIT_STATUS;
                    sync_Table_Record.ISM_STATUS = item.ISM_STATUS;
                    sync_Table_Record.PRIMARYKEY = item.PRIMARYKEY;
                    sync_Table_Record.QUESTTIME = item.QUESTTIME;
                    sync_Table_Record.SEQNO = item.SEQNO;
                    sync_Table_Record.STORE_CODE = item.STORE_CODE;
                    sync_Table_Record.TABLENAME = item.TABLENAME;
                    sync_Table_Record.UPDATETIME = typeConversion.timestampToDateTime(item.UPDATETIME);
                    inserts.Add(sync_Table_Record);
                }

                // If the server did not list the member consume config table, a default entry is
                // added with this terminal's client and store codes, which the list was asked for.
                if (inserts.Find(x => x.TABLENAME == "member_consume_config_record") == null)
                {
                    inserts.Add(new sync_table_record()
                    {
                        SEQNO = "10000000000000000001",
                        TABLENAME = "member_consume_config_record",
                        PRIMARYKEY = "MI_ID",
                        INIT_STATUS = "0",
                        ISM_STATUS = "0",
                        CLIENT_CODE = tf_Meter_Record.CLIENT_CODE,
                        STORE_CODE = tf_Meter_Record.STORE_CODE,
                        CREATETIME = "2000-01-01 00:00:00",
                        UPDATETIME = "2000-01-01 00:00:00",
                        QUESTTIME = 5000,
                        ANOTHER_NAME = "用户消费配置表"
                    });
                }

                // The list written here includes the default member consume config entry when it
                // was added above.
                string sql = SqlBuilderHelper.BulkInsertSql(inserts, "sync_table_record");
                if (SqlDbHelper.ExecuteNonQuery(sql) > 0)
                {
                    // tableTask removes, from this same list, every table not named in
                    // UseTableConfig.ini. Nothing later in this method reads the list again.
                    tableTask(inserts, main);//获取同步表数据任务
                }
                else
                {
                    // If the save fails, neither the table download nor the config download runs,
                    // and msgState is left unchanged.
                    MessageBox.Show("注册信息保存失败");
                    return;
                }
                // Config mode "1" adds a download of the meter configuration. In any other mode
                // the method sets msgState and finishes at the end of this block.
                if (INI.Read("configModel") == "1") {

                    // Only page 0 is requested here, with updatetime at the 1970-01-01 08:00:00
                    // starting point. tableTask, by contrast, loops over pages.
                    requestUrl = $"{INI.Read("k-occ")}/k-occ/sync/meter/config?timestamp={timestamp()}&client_code={tf_Meter_Record.CLIENT_CODE}&store_code={tf_Meter_Record.STORE_CODE}&api=1&machineNo={tf_Meter_Record.MACHINE_NO}&pageNo=0&updatetime=1970-01-01 08:00:00";
                    // Unlike the first request, an empty reply is not retried without parameters.
                    strJson = httpHelper.PostUrl(requestUrl, parameter);

                    if (string.IsNullOrEmpty(strJson))
                    {
                        MessageBox.Show("请求失败，请再次尝试");
                        return;
                    }
                    tableResp tableResp = Json.JsonToObject<tableResp>(strJson);
                    if (tableResp == null)
                    {
                        MessageBox.Show("json格式有误，请联系管理员查看日志");
                        return;
                    }
                    if (tableResp.code == "0000")
                    {
                        // GetTime turns the known timestamp columns into date strings before the
                        // rows are used as insert values.
                        var data = GetTime(tableResp.data);
                        sql = "";
                        foreach (var item in data)
                        {
                            // A row is inserted only when no stored row has its SEQNO, so existing
                            // config rows are never updated here. A row without a "SEQNO" key
                            // throws; RegisterMachineCode catches that exception and logs it.
                            if (SqlDbHelper.ExecuteScalar("select count(*) from tf_meter_config_record where SEQNO='" + SqlEscape(item["SEQNO"]) + "'") == 0)
                            {
                                sql += SqlBuilderHelper.InsertSql(item, "tf_meter_config_record");
                            }
                        }
                        if (sql != "")
                        {
                            // A batch the database does not take ends the binding unfinished.
                            if (SqlDbHelper.ExecuteNonQuery(sql) <= 0)
                            {
                                MessageBox.Show("注册信息保存失败");
                                return;
                            }
                        }
                        // Reached only after the list, the table data and the config rows have all
                        // been handled.
                        set.set.msgState = true;
                        return;
                    }
                    MessageBox.Show(tableResp.msg);
                    return;
                }
                set.set.msgState = true;
                return;
            }
            // Any non-success code shows the server's message, and nothing is saved.
            MessageBox.Show(resp.msg);
        }


        /// <summary>
        /// First narrows tables to the names listed in UseTableConfig.ini as TableCount and
        /// Table1..TableN; this removes entries from the caller's own list. Then, for each
        /// remaining table, it pulls pages from "k-occ" and inserts the rows whose primary key is
        /// not yet stored. When a page comes back empty, the table's ISM_STATUS is set to '1'.
        /// Finally the local MAX(UPDATETIME) is written back to the table's sync_table_record row.
        /// </summary>
        public void tableTask(List<sync_table_record> tables, MainViewModel main)
        {
            try
            {
                // A value that Convert.ToInt32 cannot parse throws. The exception is logged and
                // the list is left unfiltered. A count of 0 instead removes every table.
                int count = Convert.ToInt32(INI.Read("TableCount", AppDomain.CurrentDomain.BaseDirectory + "UseTableConfig.ini"));
                string[] tableNames = new string[count];
                for (int i = 0; i < count; i++)
                {
                    tableNames[i] = INI.Read($"Table{i + 1}", AppDomain.CurrentDomain.BaseDirectory + "UseTableConfig.ini");
                }
                // After a removal, i-- makes the loop check the element that moved into slot i.
                // Example: with [A,B,C] and only C listed, A is removed, B is checked at index 0
                // and removed, and C is kept.
                for (int i = 0; i < tables.Count; i++)
                {
                    if (!tableNames.Contains(tables[i].TABLENAME))
                    {
                        tables.Remove(tables[i]);
                        i--;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.WriteErrorLog(string.Format("筛选表操作失败:{0}", ex.Message));
            }
            HttpHelper httpHelper = new HttpHelper();
            string sql = "";
            // Read once. Every table URL below is built on this base.
            string requestUrl = INI.Read("k-occ");
            foreach (var item in tables)
            {
                int pagecount = 0;
                // update stays at this starting value for every page of the table; only pageNo
                // moves.
                string update = "1970-01-01 08:00:00";
                string table_requestUrl = "";
                // This loop ends when a page comes back empty. The page number moves on only
                // after a successful insert or a page with nothing new. An empty response retries
                // the same page after the 100 ms sleep; a failed insert or a non-success code ends
                // this table's download here, and the sync service goes on with it from the
                // newest stored row.
                while (true)
                {
                    // tf_machine_task is fetched from a machine-specific endpoint. The machine
                    // number is read again from the stored tf_meter_record on each pass.
                    if (item.TABLENAME == "tf_machine_task")
                    {
                        tf_meter_record meter_Record = SqlDbHelper.GetData<tf_meter_record>("select * from tf_meter_record;");
                        table_requestUrl = $"{requestUrl}/k-occ/sync/table/machineNo?timestamp={timestamp()}&client_code={item.CLIENT_CODE}&store_code={item.STORE_CODE}&api=1&machineNo={meter_Record.MACHINE_NO}&tableName={item.TABLENAME}&pageNo={pagecount}&updatetime={update}";
                    }
                    else
                    {
                        table_requestUrl = $"{requestUrl}/k-occ/sync/table?timestamp={timestamp()}&client_code={item.CLIENT_CODE}&store_code={item.STORE_CODE}&api=1&tableName={item.TABLENAME}&pageNo={pagecount}&updatetime={update}";
                    }

                    Dictionary<string, string> parameter = new Dictionary<string, string>();
                    parameter.Add("token", "123");
                    string strJson = httpHelper.PostUrl(table_requestUrl, parameter);
                    if (!string.IsNullOrEmpty(strJson))
                    {
                        tableResp tableResp = Json.JsonToObject<tableResp>(strJson);
                        if (tableResp == null)
                        {
                            // Unparsable JSON leaves the whole method. Any remaining tables, and
                            // this table's UPDATETIME step, are skipped.
                            MessageBox.Show("json格式有误，请联系管理员查看日志");
                            return;
                        }
                        if (tableResp.code == "0000")
                        {
                            if (tableResp.data.Count == 0)
                            {
                                sql = $"update sync_table_record set ISM_STATUS='1' where TABLENAME='{SqlEscape(item.TABLENAME)}'";
                                // The update is repeated every 500 ms until it reports at least
                                // one affected row.
                                while (SqlDbHelper.ExecuteNonQuery(sql) == 0)
                                {
                                    System.Threading.Thread.Sleep(500);
                                }
                                break;
                            }
                            var data = GetTime(tableResp.data);
                            sql = "";
                            foreach (var row in data)
                            {
                                foreach (var column in row)
                                {
                                    // Only the primary key column decides whether the row is
                                    // queued. Since a dictionary has each key once, a row is
                                    // queued at most once.
                                    if (column.Key == item.PRIMARYKEY)
                                    {
                                        // Rows of tf_meter_config_record are never inserted here
                                        // unless config mode is "1".
                                        if (INI.Read("configModel") != "1" && item.TABLENAME == "tf_meter_config_record") {
                                            continue;
                                        }
                                        // The table and key names are backtick-quoted and the key
                                        // value is escaped before being placed in the query.
                                        string selectsql = $"select count(*) from {QuoteIdentifier(item.TABLENAME)} where {QuoteIdentifier(item.PRIMARYKEY)}='{SqlEscape(column.Value)}';";
                                        int count = 0;
                                        // A negative count is taken as a failed query and retried
                                        // at once, with no delay and no limit.
                                        do
                                        {
                                            count = SqlDbHelper.ExecuteScalar(selectsql);
                                        } while (count < 0);

                                        // Rows already present are left as they are; they are not
                                        // updated.
                                        if (count == 0)
                                        {
                                           sql += SqlBuilderHelper.InsertSql(row, item.TABLENAME);
                                            
                                        }
                                    }
                                }
                            }
                            // An empty batch means every row on the page was already stored, so
                            // the loop moves on to the next page.
                            if (sql != "")
                            {
                                if (SqlDbHelper.ExecuteNonQuery(sql) > 0)
                                {
                                    pagecount++;
                                }
                                else
                                {
                                    break;
                                }
                            }
                            else
                            {
                                pagecount++;
                            }
                        }
                        else
                        {
                            Log.WriteErrorLog(tableResp.msg);
                            break;
                        }
                    }
                    System.Threading.Thread.Sleep(100);
                }
                // The loop above only ends through a break, so this runs after the last page or
                // after a failed step.
                sql = $"SELECT MAX(UPDATETIME) FROM {QuoteIdentifier(item.TABLENAME)};";
                DataTable dataTable = SqlDbHelper.ExecuteDataTable(sql);
                // A null DataTable is taken as a failed query and retried every 100 ms.
                while (dataTable == null) {
                    System.Threading.Thread.Sleep(100);
                    dataTable = SqlDbHelper.ExecuteDataTable(sql);
                }
                string maxtime= "1970-01-01 08:00:00";
                // If the table is empty or the maximum is NULL, the stored UPDATETIME is left
                // unchanged.
                if (dataTable.Rows.Count > 0 && dataTable.Rows[0][0] != DBNull.Value)
                {
                    // Formatted as, for example, "2021-03-04 05:06:07", the same shape as the
                    // starting update value.
                    maxtime = Convert.ToDateTime(dataTable.Rows[0][0]).ToString("yyyy-MM-dd HH:mm:ss");
                    sql = $"update sync_table_record set UPDATETIME='{maxtime}' where SEQNO='{SqlEscape(item.SEQNO)}'";
                    // The write is retried every 100 ms until the update reports at least one
                    // affected row.
                    while (SqlDbHelper.ExecuteNonQuery(sql)<=0) { System.Threading.Thread.Sleep(100); }
                }


            }
        }


        /// <summary>
        /// Builds a new list of new dictionaries and leaves the input untouched. The seven listed
        /// column names are converted from integer timestamps with timestampToDateTime; every other
        /// value is copied unchanged. A non-numeric value in one of those columns makes
        /// Convert.ToInt64 throw, while a null value becomes 0.
        /// </summary>
        public List<Dictionary<string, string>> GetTime(List<Dictionary<string, string>> map)//时间戳转换
        {
            List<Dictionary<string, string>> data = new List<Dictionary<string, string>>();
            typeConversion typeConversion = new typeConversion();
            for (int i = 0; i < map.Count; i++)
            {
                Dictionary<string, string> row = new Dictionary<string, string>();
                foreach (var item in map[i])
                {
                    if (item.Key == "UPDATETIME" || item.Key == "CREATETIME" || item.Key == "MI_BIRTH" || item.Key == "CCR_UPLOAD_TIME" || item.Key == "CCR_DATABASE_TIME" || item.Key == "LAST_REFUND_TIME" || item.Key == "VAILD_TIME")
                    {
                        row.Add(item.Key, typeConversion.timestampToDateTime(Convert.ToInt64(item.Value)));
                    }
                    else
                    {
                        row.Add(item.Key, item.Value);
                    }
                }
                data.Add(row);
            }
            return data;
        }

        /// <summary>
        /// Counts whole seconds from 1970-01-01 08:00 to the current UTC time. Convert.ToInt64
        /// rounds to the nearest integer, so 3600.6 seconds gives "3601".
        /// </summary>
        public string timestamp()
        {
            TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 8, 0, 0, 0);
            return System.Convert.ToInt64(ts.TotalSeconds).ToString();
        }

        /// <summary>
        /// Fills CashRegisterVariable from the local tables and reports progress on the main view
        /// model, in steps from 0.05 up to 0.5. When tf_userinfo is empty it jumps straight to 0.5
        /// without loading anything. Any exception is logged, and the progress bar stays at the
        /// last step reached.
        /// </summary>
        public void Initialization(MainViewModel main)//配置加载
        {
            try
            {
                string sql = "select count(*) from tf_userinfo";
                int count = -1;
                // At most two attempts. A negative count from ExecuteScalar is treated as a failed
                // query.
                for (int i = 0; i < 2; i++)
                {
                    count = SqlDbHelper.ExecuteScalar(sql);
                    if (count >= 0) { break; }
                }
                // An empty user table ends the load at once, with progress shown at 0.5.
                if (count == 0)
                {
                    main.main.progressValue = 0.5;
                    return;
                }
                if (count < 0)
                {
                    // A database failure sets the tip text and pauses 1.5 s, so the tip stays
                    // visible before the method returns.
                    main.main.progressTips = "数据库异常";
                    System.Threading.Thread.Sleep(1500);
                    return;
                }
                sql = "select * from tf_meter_record";
                CashRegisterVariable.tf_Meter_Record = SqlDbHelper.GetData<tf_meter_record>(sql);
                main.main.progressValue = 0.05;
                sql = "select * from store_config";
                CashRegisterVariable.store_Config = SqlDbHelper.GetData<store_config>(sql);
                main.main.progressValue = 0.1;
                // store_Config must have been loaded just above: its CARD_COST and PRICING item
                // ids are left out of the commodity list. A null store_Config throws here and ends
                // in the catch.
                sql = $"select * from commodity_record where CI_ID != '{SqlEscape(CashRegisterVariable.store_Config.CARD_COST)}' and CI_ID != '{SqlEscape(CashRegisterVariable.store_Config.PRICING)}';";
                CashRegisterVariable.commoditysAll = SqlDbHelper.GetList<commodity_record>(sql);
                // commoditysAll keeps every item. commoditys keeps only those with USE_STATUS "0".
                CashRegisterVariable.commoditys = CashRegisterVariable.commoditysAll.Where(x => x.USE_STATUS == "0").ToList();
                main.main.progressValue = 0.15;
                sql = "select * from tf_store_record";
                CashRegisterVariable.tf_Store_Record = SqlDbHelper.GetData<tf_store_record>(sql);
                main.main.progressValue = 0.2;
                sql = "select * from tf_discount_record where DISCOUNT_STATUS='1'";
                CashRegisterVariable.tf_Discount_Record = SqlDbHelper.GetData<tf_discount_record>(sql);
                main.main.progressValue = 0.25;
                sql = "select * from tf_chipinfo;";
                var chipinfolist = SqlDbHelper.GetList<tf_chipinfo>(sql);
                // The map is cleared before it is rebuilt, so a repeated load does not keep
                // entries from an earlier run.
                CashRegisterVariable.tf_chipinfoMap.Clear();
                foreach (var item in chipinfolist){
                    CashRegisterVariable.tf_chipinfoMap.Add(item.CP_NO, item);
                }
                main.main.progressValue = 0.45;
                // In any other mode, a config record already held from an earlier load is kept, as
                // long as it has a CLIENT_CODE.
                if (INI.Read("configModel") == "1")
                {
                    sql = "SELECT * FROM tf_meter_config_record;";
                    CashRegisterVariable.tf_Meter_Config_Record = SqlDbHelper.GetData<tf_meter_config_record>(sql);
                }
                // With no record, or a record without CLIENT_CODE, a replacement is built from INI
                // values.
                if (CashRegisterVariable.tf_Meter_Config_Record == null||CashRegisterVariable.tf_Meter_Config_Record.CLIENT_CODE==null)
                {
                    CashRegisterVariable.tf_Meter_Config_Record = new tf_meter_config_record();
                    CashRegisterVariable.tf_Meter_Config_Record.CRM_URL = INI.Read("k-crm");
                    string k_occ = INI.Read("k-occ");
                    if (k_occ.Replace("http://","").Contains(":"))
                    {
                        string[] strings = k_occ.Split(':');
                        CashRegisterVariable.tf_Meter_Config_Record.SERVER_IP = strings[0] + ":" + strings[1];
                        CashRegisterVariable.tf_Meter_Config_Record.SERVER_PORT = strings[2];
                    }
                    else
                    {
                        CashRegisterVariable.tf_Meter_Config_Record.SERVER_IP = k_occ;
                        CashRegisterVariable.tf_Meter_Config_Record.SERVER_PORT = "80";
                    }
                    string CLEAR_PAYED_BOWL = INI.Read("CLEAR_PAYED_BOWL");
                    // An empty INI value falls back to "30".
                    CashRegisterVariable.tf_Meter_Config_Record.CLEAR_PAYED_BOWL = CLEAR_PAYED_BOWL == "" ? "30" : CLEAR_PAYED_BOWL;
                    CashRegisterVariable.tf_Meter_Config_Record.ISPRINT = INI.Read("ISPRINT");
                    CashRegisterVariable.tf_Meter_Config_Record.ISRFID = INI.Read("ISRFID");
                    CashRegisterVariable.tf_Meter_Config_Record.RFIDMODE = INI.Read("RFIDMODE");
                    CashRegisterVariable.tf_Meter_Config_Record.CARD_TYPE = INI.Read("CARD_TYPE");
                }

                // Tray records are loaded only in RFID modes "3", "4" and "5".
                if (CashRegisterVariable.tf_Meter_Config_Record.RFIDMODE == "3" || CashRegisterVariable.tf_Meter_Config_Record.RFIDMODE == "4" || CashRegisterVariable.tf_Meter_Config_Record.RFIDMODE == "5")
                {   //加载餐盘信息
                    sql = "SELECT * FROM tf_tray_record;";
                    CashRegisterVariable.tf_Tray_Records = SqlDbHelper.GetList<tf_tray_record>(sql);
                    foreach (var item in CashRegisterVariable.tf_Tray_Records)
                    {
                        string reversedID = "";
                        string chipid = item.CHIP_ID.ToUpper();
                        // Reverses the order of the two-character pairs after upper-casing. For
                        // example, "a1b2c3" becomes "C3B2A1". With an odd length the first
                        // character is left out, so "ABC" becomes "BC".
                        for (int i = chipid.Length / 2; i > 0; i--)
                        {
                            reversedID += chipid.Substring(chipid.Length - 2);
                            chipid = chipid.Substring(0, chipid.Length - 2);
                        }
                        item.CHIP_ID = reversedID;
                    }
                }
                // Reached only when every step above has succeeded.
                main.main.progressValue = 0.5;
            }
            catch (Exception e)
            {
                Log.WriteErrorLog(e.Message, e);
            }

        }


        /// <summary>
        /// Reloads the current meal time, the commodities, the discount, the meter config and the
        /// trays, with no progress reporting. It reads CashRegisterVariable.store_Config, which
        /// within this class only the other overload loads, so that overload needs to have run
        /// first; otherwise the exception is caught and logged. An empty or unreadable tf_userinfo
        /// ends the method silently.
        /// </summary>
        public void Initialization()//配置加载
        {
            try
            {
                string sql = "select count(*) from tf_userinfo";
                int count = -1;
                for (int i = 0; i < 2; i++)
                {
                    count = SqlDbHelper.ExecuteScalar(sql);
                    if (count >= 0) { break; }
                }
                if (count == 0)
                {
                    return;
                }
                if (count < 0)
                {
                    return;
                }
                // The current time is written as HH:mm:ss text, and the meal time whose STARTTIME
                // to ENDTIME range contains it is selected. For example, 12:30:00 falls in
                // 11:00:00 to 13:00:00.
                sql = $"select MT_ID from tf_mealtimes where '{DateTime.Now.ToString("HH:mm:ss")}' between STARTTIME and ENDTIME";
                CashRegisterVariable.mealtimes = SqlDbHelper.GetData<tf_mealtimes>(sql);

                sql = $"select * from commodity_record where CI_ID != '{SqlEscape(CashRegisterVariable.store_Config.CARD_COST)}' and CI_ID != '{SqlEscape(CashRegisterVariable.store_Config.PRICING)}';";
                CashRegisterVariable.commoditysAll = SqlDbHelper.GetList<commodity_record>(sql);
                CashRegisterVariable.commoditys = CashRegisterVariable.commoditysAll.Where(x => x.USE_STATUS == "0").ToList();
                var cashregisterViewModel = ServiceLocator.Current.GetInstance<CashRegisterViewModel>();
                // The cash register buttons show one page of the usable commodities. For example,
                // pagecount 1 with pagesize 12 shows items 12 to 23.
                cashregisterViewModel.cashRegister.btnlist = CashRegisterVariable.commoditys.Skip(CashRegisterVariable.pagecount * CashRegisterVariable.pagesize).Take(CashRegisterVariable.pagesize).ToList();
                sql = "select * from tf_discount_record where DISCOUNT_STATUS='1'";
                CashRegisterVariable.tf_Discount_Record = SqlDbHelper.GetData<tf_discount_record>(sql);
                if (INI.Read("configModel") == "1")
                {
                    sql = "SELECT * FROM tf_meter_config_record;";
                    CashRegisterVariable.tf_Meter_Config_Record = SqlDbHelper.GetData<tf_meter_config_record>(sql);
                }
                if (CashRegisterVariable.tf_Meter_Config_Record == null || CashRegisterVariable.tf_Meter_Config_Record.CLIENT_CODE == null)
                {
                    CashRegisterVariable.tf_Meter_Config_Record = new tf_meter_config_record();
                    CashRegisterVariable.tf_Meter_Config_Record.CRM_URL = INI.Read("k-crm");
                    string k_occ = INI.Read("k-occ");
                    if (k_occ.Replace("http://", "").Contains(":"))
                    {
                        string[] strings = k_occ.Split(':');
                        CashRegisterVariable.tf_Meter_Config_Record.SERVER_IP = strings[0] + ":" + strings[1];
                        CashRegisterVariable.tf_Meter_Config_Record.SERVER_PORT = strings[2];
                    }
                    else
                    {
                        CashRegisterVariable.tf_Meter_Config_Record.SERVER_IP = k_occ;
                        CashRegisterVariable.tf_Meter_Config_Record.SERVER_PORT = "80";
                    }
                    string CLEAR_PAYED_BOWL = INI.Read("CLEAR_PAYED_BOWL");
                    CashRegisterVariable.tf_Meter_Config_Record.CLEAR_PAYED_BOWL = CLEAR_PAYED_BOWL == "" ? "30" : CLEAR_PAYED_BOWL;
                    CashRegisterVariable.tf_Meter_Config_Record.ISPRINT = INI.Read("ISPRINT");
                    CashRegisterVariable.tf_Meter_Config_Record.ISRFID = INI.Read("ISRFID");
                    CashRegisterVariable.tf_Meter_Config_Record.RFIDMODE = INI.Read("RFIDMODE");
                    CashRegisterVariable.tf_Meter_Config_Record.CARD_TYPE = INI.Read("CARD_TYPE");
                }

                if (CashRegisterVariable.tf_Meter_Config_Record.RFIDMODE == "3" || CashRegisterVariable.tf_Meter_Config_Record.RFIDMODE == "4" || CashRegisterVariable.tf_Meter_Config_Record.RFIDMODE == "5")
                {   //加载餐盘信息
                    sql = "SELECT * FROM tf_tray_record;";
                    CashRegisterVariable.tf_Tray_Records = SqlDbHelper.GetList<tf_tray_record>(sql);
                    foreach (var item in CashRegisterVariable.tf_Tray_Records)
                    {
                        string reversedID = "";
                        string chipid = item.CHIP_ID.ToUpper();
                        for (int i = chipid.Length / 2; i > 0; i--)
                        {
                            reversedID += chipid.Substring(chipid.Length - 2);
                            chipid = chipid.Substring(0, chipid.Length - 2);
                        }
                        item.CHIP_ID = reversedID;
                    }
                }
            }
            catch (Exception e)
            {
                Log.WriteErrorLog(e.Message, e);
            }

        }

        /// <summary>
        /// Doubles backslashes and single quotes, so "it's\" becomes "it''s\\". Null comes back as
        /// null, which string interpolation writes as empty text.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value?.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Wraps the name in backticks and doubles any backtick inside it, so tf`x becomes `tf``x`.
        /// A null name gives an empty quoted identifier.
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            return "`" + (name ?? "").Replace("`", "``") + "`";
        }
    }
}
