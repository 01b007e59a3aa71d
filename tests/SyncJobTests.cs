/*
 * Runs each SynchroData Quartz job against the shared servers and checks the rows it leaves and
 * what it posted. xUnit builds a new instance per test, so the constructor resets the sync tables,
 * seeds terminal 1001 of client C1 and store S1, and removes the posted folder before each test. A
 * test writes the JSON served from KoccData through Data, runs a job to completion with Run, then
 * reads rows with Scalar and uploads with Posted. WithIni swaps the INI file around a run to point
 * a job elsewhere.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Quartz;
using SynchroData.Mapping;
using SynchroData.QuartzTask;
using Xunit;

namespace Tests
{
    [Collection("servers")]
    public class SyncJobTests
    {
        private readonly Servers servers;

        public SyncJobTests(Servers servers)
        {
            this.servers = servers;
            // The tf_meter_record row makes machine 1001 the registered terminal the later tests
            // rely on; one test deletes it.
            servers.Execute("DELETE FROM sync_table_record; DELETE FROM commodity_type_record; DELETE FROM tf_meter_record; DELETE FROM tf_meter_config_record; DELETE FROM tf_machine_task;"
                + "DELETE FROM tf_consume_card_record; DELETE FROM tf_consume_order_record; DELETE FROM tf_consume_details_record;"
                + "INSERT INTO tf_meter_record (SEQNO, MACHINE_NO, CLIENT_CODE, STORE_CODE) VALUES ('m1', '1001', 'C1', 'S1');");
            // Cleared so Posted sees only what the current test's jobs uploaded.
            if (Directory.Exists(Path.Combine(servers.KoccData, "posted")))
                Directory.Delete(Path.Combine(servers.KoccData, "posted"), true);
        }

        private void Data(string file, object rows)
        {
            // Overwrites the file, so a second call replaces the rows a job sees on its next run.
            File.WriteAllText(Path.Combine(servers.KoccData, file), JToken.FromObject(rows).ToString());
        }

        private JArray Posted(string file)
        {
            string path = Path.Combine(servers.KoccData, "posted", file);
            return File.Exists(path) ? JArray.Parse(File.ReadAllText(path)) : new JArray();
        }

        private static long Ms(string time)
        {
            // Uses the program's own typeConversion, so UPDATETIME values match what the jobs
            // decode; 2024-01-03 10:00:00 is expected back unchanged in the table.
            return new typeConversion().DateTimeToTimestamp(DateTime.Parse(time));
        }

        private static void Run(IJob job)
        {
            // Execute gets a null context; Wait rethrows any exception from the job, and a job
            // still running after 60 s fails the test instead of hanging it.
            Assert.True(Task.Run(() => job.Execute(null)).Wait(TimeSpan.FromSeconds(60)), job.GetType().Name + " did not end");
        }

        private static void WithIni(Func<string, string> change, Action action)
        {
            string ini = Servers.BaseDir + "zennedexSynchroData.ini";
            string saved = File.ReadAllText(ini);
            File.WriteAllText(ini, change(saved));
            try
            {
                action();
            }
            finally
            {
                // Restored in finally, so a failing action cannot leave the next test pointed
                // elsewhere.
                File.WriteAllText(ini, saved);
            }
        }

        private void Sale(string id, string payType, string status)
        {
            // Inserts linked card, order and details rows, all with ISM_STATUS 0: Sale("c1", "1",
            // "1") makes card c1 with order oc1 and details dc1, pay type 1 and status 1.
            servers.Execute("INSERT INTO tf_consume_card_record (CCR_ID, COR_ID, CCR_MONEY, CCR_PAY_TYPE, CCR_STATUS, ISM_STATUS, CLIENT_CODE, STORE_CODE, CREATETIME) VALUES (@p0, CONCAT('o', @p0), 12.50, @p1, @p2, '0', 'C1', 'S1', NOW());"
                + "INSERT INTO tf_consume_order_record (COR_ID, COR_AMOUNT, ISM_STATUS, CREATETIME) VALUES (CONCAT('o', @p0), 12.50, '0', NOW());"
                + "INSERT INTO tf_consume_details_record (CDR_ID, COR_ID, CDR_MONEY, ISM_STATUS, CREATETIME) VALUES (CONCAT('d', @p0), CONCAT('o', @p0), '12.50', '0', NOW());",
                id, payType, status);
        }

        [Fact]
        public void TableTaskDownloadsEveryPageThenUpdatesByPrimaryKey()
        {
            servers.Execute("INSERT INTO sync_table_record (SEQNO, TABLENAME, PRIMARYKEY, ISM_STATUS, CLIENT_CODE, STORE_CODE) VALUES ('1', 'commodity_type_record', 'SEQNO', '0', 'C1', 'S1');");
            Data("commodity_type_record.json", new[]
            {
                new { SEQNO = "t1", TYPE_NAME = "rice", UPDATETIME = Ms("2024-01-01 10:00:00") },
                new { SEQNO = "t2", TYPE_NAME = "soup", UPDATETIME = Ms("2024-01-02 10:00:00") },
                new { SEQNO = "t3", TYPE_NAME = "tea", UPDATETIME = Ms("2024-01-03 10:00:00") },
            });
            // First run: all three rows are inserted, UPDATETIME is stored from the millisecond
            // value, and the table's sync record is set to 1.
            Run(new tableTask());
            Assert.Equal(3L, servers.Scalar("SELECT COUNT(*) FROM commodity_type_record"));
            Assert.Equal("2024-01-03 10:00:00", ((DateTime)servers.Scalar("SELECT UPDATETIME FROM commodity_type_record WHERE SEQNO='t3'")).ToString("yyyy-MM-dd HH:mm:ss"));
            Assert.Equal("1", servers.Scalar("SELECT ISM_STATUS FROM sync_table_record"));

            // Second run serves only t2 with a new name; the count stays 3, so the row is updated
            // by SEQNO rather than inserted again.
            Data("commodity_type_record.json", new[] { new { SEQNO = "t2", TYPE_NAME = "noodles", UPDATETIME = Ms("2024-02-01 10:00:00") } });
            Run(new tableTask());
            Assert.Equal(3L, servers.Scalar("SELECT COUNT(*) FROM commodity_type_record"));
            Assert.Equal("noodles", servers.Scalar("SELECT TYPE_NAME FROM commodity_type_record WHERE SEQNO='t2'"));
        }

        [Fact]
        public void TableTaskGoesOnToTheNextTableWhenOneCannotBeSynced()
        {
            // Three tables in order: one absent from the database, one whose served row has a
            // column the table lacks, and tf_machine_task, which must still sync.
            servers.Execute("INSERT INTO sync_table_record (SEQNO, TABLENAME, PRIMARYKEY, ISM_STATUS, CLIENT_CODE, STORE_CODE) VALUES ('1', 'no_such_table', 'SEQNO', '0', 'C1', 'S1'),"
                + "('2', 'commodity_type_record', 'SEQNO', '0', 'C1', 'S1'), ('3', 'tf_machine_task', 'TASK_ID', '0', 'C1', 'S1');");
            Data("commodity_type_record.json", new[] { new { SEQNO = "t1", TYPE_NAME = "rice", NO_SUCH_COLUMN = "x", UPDATETIME = Ms("2024-01-01 10:00:00") } });
            Data("tf_machine_task.json", new[] { new { TASK_ID = 5, MACHINE_NO = "1001", UPDATETIME = Ms("2024-01-01 10:00:00") } });
            Run(new tableTask());
            // The failing table's record keeps status 0 while the third table's row arrives, so
            // one failure neither marks a table done nor stops the run.
            Assert.Equal("0", servers.Scalar("SELECT ISM_STATUS FROM sync_table_record WHERE SEQNO='2'"));
            Assert.Equal(1L, servers.Scalar("SELECT COUNT(*) FROM tf_machine_task WHERE TASK_ID=5"));

            // a server that answers every table with an error code
            WithIni(saved => saved.Replace(servers.KoccUrl, servers.KoccUrl + "/x"), () => Run(new tableTask()));
        }

        [Fact]
        public void InlineTaskUploadsPaidSalesInBatchesOfTenAndMarksThemSent()
        {
            // Eleven paid sales (status 1) plus one unpaid sale (status 0) that must not be sent.
            for (int i = 0; i < 11; i++)
                Sale("c" + i, "1", "1");
            Sale("unpaid", "1", "0");
            Run(new inlineTask());
            JArray posted = Posted("consume_inline.json");
            // Eleven cards give two posts, ten and then one, each carrying card and details
            // arrays; all three tables of every paid sale are then marked 1.
            Assert.Equal(2, posted.Count);
            Assert.Equal(10, ((JArray)posted[0]["card"]).Count);
            Assert.Equal(1, ((JArray)posted[1]["details"]).Count);
            Assert.Equal(11L, servers.Scalar("SELECT COUNT(*) FROM tf_consume_card_record WHERE ISM_STATUS='1'"));
            Assert.Equal(11L, servers.Scalar("SELECT COUNT(*) FROM tf_consume_order_record WHERE ISM_STATUS='1'"));
            Assert.Equal(11L, servers.Scalar("SELECT COUNT(*) FROM tf_consume_details_record WHERE ISM_STATUS='1'"));
            Assert.Equal("0", servers.Scalar("SELECT ISM_STATUS FROM tf_consume_card_record WHERE CCR_ID='unpaid'"));
        }

        [Fact]
        public void InlineTaskKeepsSalesUnsentWhileTheServerDoesNotAnswer()
        {
            Sale("c1", "1", "1");
            // Port 1 on loopback is where the test expects no server, so the upload fails and the
            // sale stays 0; the restored INI then lets it through.
            WithIni(saved => saved.Replace(servers.KoccUrl, "http://127.0.0.1:1"), () => Run(new inlineTask()));
            Assert.Equal("0", servers.Scalar("SELECT ISM_STATUS FROM tf_consume_card_record WHERE CCR_ID='c1'"));
            Run(new inlineTask());
            Assert.Equal("1", servers.Scalar("SELECT ISM_STATUS FROM tf_consume_card_record WHERE CCR_ID='c1'"));
        }

        [Fact]
        public void InlineTaskWithoutAStartDayOrAnUnsentSaleWritesTodayAsTheStartDay()
        {
            Sale("unpaid", "1", "0");
            // Drops any SyncStartTime line and appends an empty one; with only an unpaid sale
            // there is no unsent sale to date from, and INI.Read is checked before the file is
            // restored.
            WithIni(saved => Regex.Replace(saved, "SyncStartTime=.*\n", "") + "SyncStartTime=\n", () =>
            {
                Run(new inlineTask());
                Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), INI.Read("SyncStartTime"));
            });
        }

        [Fact]
        public void SelectTaskSetsTheStatusFromThePayResult()
        {
            // Four sales still at status 0, with pay types 2 and 3.
            Sale("wx-paid", "2", "0");
            Sale("wx-unknown", "2", "0");
            Sale("wx-refused", "2", "0");
            Sale("ali-paid", "3", "0");
            // Keys match the COR_ID that Sale builds, o plus the card id; wx-unknown gets no
            // entry.
            Data("pay_result.json", new JObject { ["owx-paid"] = "0000", ["owx-refused"] = "0001", ["oali-paid"] = "0000" });
            Run(new selectTask());
            // Expected: 0000 sets status 1, 0001 sets 0, and a sale with no result gets 2.
            Assert.Equal("1", servers.Scalar("SELECT CCR_STATUS FROM tf_consume_card_record WHERE CCR_ID='wx-paid'"));
            Assert.Equal("2", servers.Scalar("SELECT CCR_STATUS FROM tf_consume_card_record WHERE CCR_ID='wx-unknown'"));
            Assert.Equal("0", servers.Scalar("SELECT CCR_STATUS FROM tf_consume_card_record WHERE CCR_ID='wx-refused'"));
            Assert.Equal("1", servers.Scalar("SELECT CCR_STATUS FROM tf_consume_card_record WHERE CCR_ID='ali-paid'"));
            // The fourth recorded query carries pay type 3, so the pay type 3 sale is queried too.
            Assert.Equal("3", (string)Posted("pay_result_select.json")[3]["payType"]);
        }

        [Fact]
        public void ConfigTaskInsertsThisTerminalsConfigThenUpdatesItAndEndsOnOneItCannotStore()
        {
            // Two configs, for machines 1001 and 2002; only the registered terminal's row is
            // stored.
            Data("tf_meter_config_record.json", new[]
            {
                new { SEQNO = "cfg1", MACHINE_NO = "1001", CLIENT_CODE = "C1", STORE_CODE = "S1", SERVER_IP = "first", UPDATETIME = Ms("2024-01-01 10:00:00") },
                new { SEQNO = "cfg2", MACHINE_NO = "2002", CLIENT_CODE = "C1", STORE_CODE = "S1", SERVER_IP = "other", UPDATETIME = Ms("2024-01-01 10:00:00") },
            });
            Run(new configTask());
            Assert.Equal("first", servers.Scalar("SELECT SERVER_IP FROM tf_meter_config_record"));
            Assert.Equal(1L, servers.Scalar("SELECT COUNT(*) FROM tf_meter_config_record"));

            // Same SEQNO with a later UPDATETIME: SERVER_IP changes and the count stays 1.
            Data("tf_meter_config_record.json", new[] { new { SEQNO = "cfg1", MACHINE_NO = "1001", CLIENT_CODE = "C1", STORE_CODE = "S1", SERVER_IP = "second", UPDATETIME = Ms("2024-03-01 10:00:00") } });
            Run(new configTask());
            Assert.Equal("second", servers.Scalar("SELECT SERVER_IP FROM tf_meter_config_record WHERE SEQNO='cfg1'"));
            Assert.Equal(1L, servers.Scalar("SELECT COUNT(*) FROM tf_meter_config_record"));

            // A column the table lacks: the row stays at second, and Run still requires the job to
            // end.
            Data("tf_meter_config_record.json", new[] { new { SEQNO = "cfg1", MACHINE_NO = "1001", SERVER_IP = "third", NO_SUCH_COLUMN = "x", UPDATETIME = Ms("2024-04-01 10:00:00") } });
            Run(new configTask());
            Assert.Equal("second", servers.Scalar("SELECT SERVER_IP FROM tf_meter_config_record WHERE SEQNO='cfg1'"));
        }

        [Fact]
        public void MachineTaskRunsThePendingSqlPostsTheRowsAndMarksItDone()
        {
            // Two pending tasks in the database, 7 for machine 1001 and 8 for 2002, while the
            // server lists only task 7.
            servers.Execute("INSERT INTO tf_machine_task (TASK_ID, MACHINE_NO, SQL_STR, TASK_STATUS, URL) VALUES (7, '1001', 'select MACHINE_NO, STORE_CODE from tf_meter_record', '0', '/k-occ/machine/task/result');"
                + "INSERT INTO tf_machine_task (TASK_ID, MACHINE_NO, SQL_STR, TASK_STATUS, URL) VALUES (8, '2002', 'select 1', '0', '/k-occ/machine/task/result');");
            Data("tf_machine_task.json", new[] { new { TASK_ID = 7, MACHINE_NO = "1001", URL = "/k-occ/machine/task/result" } });
            Run(new MachineTask());
            JArray posted = Posted("machine_task_result.json");
            Assert.Single(posted);
            // One post for task 7, whose DATA holds the rows of its SQL_STR run on this database,
            // so STORE_CODE is the seeded S1, and whose EXCE_RESULT is 1.
            Assert.Equal(7, (int)posted[0]["TASK_ID"]);
            Assert.Equal("S1", (string)posted[0]["DATA"][0]["STORE_CODE"]);
            Assert.Equal(1, (int)posted[0]["EXCE_RESULT"]);
            Assert.Equal("1", servers.Scalar("SELECT TASK_STATUS FROM tf_machine_task WHERE TASK_ID=7"));
            // Task 8, present in the database but not served, stays at 0.
            Assert.Equal("0", servers.Scalar("SELECT TASK_STATUS FROM tf_machine_task WHERE TASK_ID=8"));
        }

        [Fact]
        public void MachineTaskOnATerminalNotYetRegisteredDoesNothing()
        {
            // With no terminal row, the test only requires the job to end within Run's limit
            // without throwing.
            servers.Execute("DELETE FROM tf_meter_record;");
            Run(new MachineTask());
        }
    }
}
