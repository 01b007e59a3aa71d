/*
 * Polls pending tasks for this machine and reports each task's query result to a remote endpoint.
 * The machine number comes from the first tf_meter_record row, the task list from tf_machine_task
 * rows with TASK_STATUS 0, and the target address from the "k-occ" INI key joined with each task's
 * URL. Each task's own SQL_STR is run, and its rows are wrapped with the TASK_ID and posted as
 * JSON. A reply whose result is "true" marks the task done.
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
using Newtonsoft.Json;
using SynchroData.Model.Request;
using SynchroData.Model.Response;

namespace SynchroData.QuartzTask
{
    /// <summary>
    /// Quartz will not start a new run of this job while the previous one is still posting, so the
    /// 60 second trigger cannot overlap itself.
    /// </summary>
    [DisallowConcurrentExecution]
    class MachineTask : IJob
    {
        public async Task Execute(IJobExecutionContext context)
        {
            HttpHelper http = new HttpHelper();
            string sql = "select MACHINE_NO from tf_meter_record";
            tf_meter_record meter = SqlDbHelper.GetData<tf_meter_record>(sql);
            if (meter == null)
                return;
            sql = $"select * from tf_machine_task where MACHINE_NO={meter.MACHINE_NO} and TASK_STATUS=0";
            List<tf_machine_task> taskList = SqlDbHelper.GetList<tf_machine_task>(sql);
            string url = INI.Read("k-occ");
            foreach (tf_machine_task task in taskList)
            {
                sql= task.SQL_STR;
                if (!string.IsNullOrEmpty(sql))
                {

                    List<Dictionary<string, string>> rows = SqlDbHelper.GetDictionary(sql);
                    MachineReq req = new MachineReq();
                    req.TASK_ID = task.TASK_ID;
                    req.DATA = rows;
                    // Only a null row list counts as a failed query and is sent as EXCE_RESULT 0.
                    // An empty but non-null list still sends 1.
                    req.EXCE_RESULT = rows == null ? 0 : 1;
                    req.MSG = SqlDbHelper.Message;
                    string body = Json.ObjectToJson(req);
                    string json = http.PostUrlJson($"{url}{task.URL}", body);
                    // An empty reply ends the whole run, so this task and any later ones stay at
                    // TASK_STATUS 0 until the next trigger.
                    if (string.IsNullOrEmpty(json))
                        return;
                    MachineResp resp = Json.JsonToObject<MachineResp>(json);
                    if(resp.result=="true")
                    {
                        // Backslashes and single quotes are doubled so the message can sit inside
                        // the quoted literal below. For example, it's becomes it''s.
                        string resultMsg = resp.msg == null ? null : resp.msg.Replace("\\", "\\\\").Replace("'", "''");
                        sql = $"UPDATE tf_machine_task set TASK_STATUS=1,RESULT=1,RESULT_MSG='{resultMsg}' where TASK_ID={task.TASK_ID};";
                        // The update is tried up to three times and stops at the first attempt
                        // that reports an affected row.
                        for (int i = 0; i < 3; i++)
                        {
                            if(SqlDbHelper.ExecuteNonQuery(sql)>0)
                            {
                                break;
                            }
                        }
                    }
                }
            }      
        }
    }
}
