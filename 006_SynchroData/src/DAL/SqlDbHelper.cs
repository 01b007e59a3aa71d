/*
 * Runs SQL against MySQL through MySql.Data, opening a new connection for each call from one
 * connection string that is read through Mapping.INI.Read when the class is first used. The two
 * ExecuteNonQuery overloads wrap a single statement in a transaction, committing on success and
 * rolling back on an exception. The other methods return scalars, readers on a connection the
 * caller supplies, DataTables and DataSets, or push DataSet changes back to a table. GetList,
 * GetData and GetDictionary map result rows onto objects of type T by reflection or onto string
 * dictionaries. When the LogInfoState setting is "1", several methods log the SQL and its result,
 * and failures turn into sentinel values in some methods but propagate as exceptions in others.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Data.SqlClient;//添加程序集指向
using System.Reflection;
using MySql.Data.MySqlClient;

namespace SynchroData.DAL
{
    public class SqlDbHelper
    {
        /// <summary>
        /// 数据库的连接字符串
        /// </summary>
        public static readonly string  connectionString =(Mapping.INI.Read("sqlStr"));

        /// <summary>
        /// Shared by all callers and threads because it is static; only GetDictionary writes it,
        /// clearing it on success and storing the exception message on failure, so it reflects
        /// whichever GetDictionary call finished last.
        /// </summary>
        public static string Message="";

        public static int ExecuteNonQuery(string safeSql)
        {
            using (MySqlConnection conn = new MySqlConnection(connectionString))
            {
                conn.Open();//打开连接，更新记录
                // The transaction starts right after Open, so the statement's changes stay pending
                // until Commit and the Rollback in the catch can undo them.
                MySqlTransaction myTrans = conn.BeginTransaction();//开事务，
                try
                {
                    MySqlCommand cmd = new MySqlCommand(safeSql, conn);
                    cmd.Transaction = myTrans;

                    if (conn.State != ConnectionState.Open)
                    {
                        conn.Open();
                    }
                    //调用SqlCommand的ExecuteNonQuery方法时，才真正地执行了SQL语句
                    int rows = cmd.ExecuteNonQuery();
                    //只有调用了 Commit 方法后事务中的更新才会生效。

                    string strLogInfo = Mapping.INI.Read("LogInfoState");
                    // The log is written before Commit, so an exception from Mapping.Log.WriteLog
                    // lands in the catch and rolls back a statement that has already run; the
                    // logged count is what the server reported before commit.
                    if (strLogInfo != null && strLogInfo == "1")
                    {
                        Mapping.Log.WriteLog(safeSql + "\r\n result：" + rows);
                    }
                    myTrans.Commit();//提交
                    // 0 also comes back on failure, so callers cannot tell "no rows" from "error".
                    return rows;
                }
                catch (Exception ex)
                {
                    Mapping.Log.WriteErrorLog(ex.Message + "\r\n SQL语句：" + safeSql, ex);//写日志
                    // Rollback runs after the error is logged and has no try of its own, so an
                    // exception it throws leaves the method; the using still disposes the
                    // connection.
                    myTrans.Rollback();//异常，回归初始状态
                    return 0;
                }
            }//会自动关闭
        }

        public static int ExecuteNonQuery(string sql, MySqlParameter[] values)
        {
            using (MySqlConnection conn = new MySqlConnection(connectionString))
            {
                conn.Open();//打开连接，更新记录
                MySqlTransaction myTrans = conn.BeginTransaction();//开事务，
                try
                {
                    MySqlCommand cmd = new MySqlCommand(sql, conn);
                    cmd.Transaction = myTrans;
                    cmd.Parameters.AddRange(values);//添加参数

                    if (conn.State != ConnectionState.Open)
                    {
                        conn.Open();
                    }
                    //调用SqlCommand的ExecuteNonQuery方法时，才真正地执行了SQL语句
                    int rows = cmd.ExecuteNonQuery();
                    //只有调用了 Commit 方法后事务中的更新才会生效。

                   
                    myTrans.Commit();//提交
                    return rows;
                }
                catch (Exception ex)
                {
                    // Only the SQL text is logged, not the parameter values.
                    Mapping.Log.WriteErrorLog(ex.Message + "\r\n SQL语句：" + sql, ex);//写日志
                    myTrans.Rollback();//异常，回归初始状态
                    return 0;
                }
            }//会自动关闭
        }
        /// <summary>
        /// Runs without a transaction, and Convert.ToInt32 shapes the result: "SELECT COUNT(*) FROM
        /// t" over 5 rows gives 5, a query with no rows gives a null result and therefore 0, while
        /// a SQL NULL comes back as DBNull, which Convert rejects, so that case ends in the catch.
        /// </summary>
        public static int ExecuteScalar(string safeSql)
        {
            try
            {
                //首先新建一个数据连接对象，这里需要注意ConnectionString
                using (MySqlConnection conn = new MySqlConnection(connectionString))
                {
                    if (conn.State != ConnectionState.Open)
                    {
                        conn.Open();
                    }
                    //调用ExecuteScalar方法时，才正真的执行了Command
                    int count = Convert.ToInt32(new MySqlCommand(safeSql, conn).ExecuteScalar());


                    string strLogInfo = Mapping.INI.Read("LogInfoState");
                    if (strLogInfo != null && strLogInfo == "1")
                    {
                        Mapping.Log.WriteLog(safeSql + "\r\n result：" + count);
                    }
                    return count;


                }//自动关闭conn连接，释放资源
            }
            catch (Exception ex)
            {

                Mapping.Log.WriteErrorLog(ex.Message + "\r\n SQL语句：" + safeSql, ex);//写日志

                // Any exception from opening, executing, converting or logging is logged and
                // becomes -100, so callers test for this value instead of catching.
                return -100;
            }
        }

        /// <summary>
        /// Has no try/catch and no logging, so connection, execution and conversion errors all
        /// reach the caller; a query with no rows still yields 0.
        /// </summary>
        public static int ExecuteScalar(string sql, MySqlParameter[] values)
        {
            using (MySqlConnection conn = new MySqlConnection(connectionString))
            {
                if (conn.State != ConnectionState.Open)
                {
                    conn.Open();
                }
                MySqlCommand cmd = new MySqlCommand(sql, conn);
                cmd.Parameters.AddRange(values);//添加参数

                //调用ExecuteScalar方法时，才正真的执行了Command
                return Convert.ToInt32(cmd.ExecuteScalar());
            }//自动关闭conn连接，释放资源
        }
        /// <summary>
        /// 返回sqlDataReader
        /// </summary>
        /// <param name="safeSql"></param>
        /// <returns></returns>
        public static MySqlDataReader ExecuteReader(string safeSql, MySqlConnection Connection)
        {
            // The caller owns Connection: it is opened here if needed but never closed, and the
            // reader uses default command behavior, so closing the reader leaves the connection
            // open for the caller to dispose.
            if (Connection.State != ConnectionState.Open)
            { Connection.Open(); }
            MySqlCommand command = new MySqlCommand(safeSql, Connection);
            return command.ExecuteReader();
        }

        public static MySqlDataReader ExecuteReader(string sql, MySqlParameter[] values, MySqlConnection Connection)
        {
            if (Connection.State != ConnectionState.Open)
            { Connection.Open(); }
            MySqlCommand command = new MySqlCommand(sql, Connection);
           
            // Parameters are bound to this command only; the caller must close the returned reader
            // before running another command on the same connection.
            command.Parameters.AddRange(values);//添加参数
            return command.ExecuteReader();
        }

        /// <summary>
        /// 查询返回Table对象
        /// </summary>
        /// <param name="type"></param>
        /// <param name="safeSql"></param>
        /// <param name="values"></param>
        /// <returns></returns>
        public static DataTable ExecuteDataTable(CommandType type, string safeSql, params MySqlParameter[] values)
        {
            // Has no catch, so open and Fill errors propagate while the using still disposes the
            // connection.
            using (MySqlConnection conn = new MySqlConnection(connectionString))
            {
                if (conn.State != ConnectionState.Open)
                {
                    conn.Open();
                }
                MySqlCommand cmd = new MySqlCommand(safeSql, conn);
                // type decides whether safeSql is plain text or a stored procedure name.
                cmd.CommandType = type;
                cmd.Parameters.AddRange(values);//添加参数

                DataSet ds = new DataSet();

                MySqlDataAdapter sqlda = new MySqlDataAdapter(cmd);
                // Fill adds one DataTable per result set and only the first is returned; a command
                // that produces no result set leaves ds without tables, and Tables[0] then throws.
                sqlda.Fill(ds);

                return ds.Tables[0];
            }
        }
        /// <summary>
        /// 查询返回Table对象
        /// </summary>
        /// <param name="safeSql"></param>
        /// <returns></returns>
        public static DataTable ExecuteDataTable(string safeSql)
        {
            // Handles errors at two levels: a Fill error is logged and turned into null, while an
            // error opening the connection or writing the success log reaches the outer catch,
            // which logs it and rethrows with the original stack, so callers must handle both null
            // and an exception.
            try
            {
                using (MySqlConnection conn = new MySqlConnection(connectionString))
                {
                    if (conn.State != ConnectionState.Open)
                    {
                        conn.Open();
                    }

                    DataSet ds = new DataSet();
                    MySqlDataAdapter sqlda = new MySqlDataAdapter(new MySqlCommand(safeSql, conn));
                    try
                    {
                        sqlda.Fill(ds);
                    }
                    catch (Exception e)
                    {
                        Mapping.Log.WriteErrorLog(e.Message + "\r\n SQL语句：" + safeSql, e);//写日志
                        return null;
                    }


                    // The success log records only the SQL text, not the number of rows returned.
                    string strLogInfo = Mapping.INI.Read("LogInfoState");
                    if (strLogInfo != null && strLogInfo == "1")
                    {
                        Mapping.Log.WriteLog(safeSql);
                    }
                    return ds.Tables[0];
                }
            }
            catch (Exception ex)
            {
                Mapping.Log.WriteErrorLog(ex.Message + "\r\n SQL语句：" + safeSql, ex);//写日志
                throw;
            }
        }
        /// <summary>
        /// 查询返回Table对象
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="values"></param>
        /// <returns></returns>
        public static DataTable ExecuteDataTable(string sql, params MySqlParameter[] values)
        {
            using (MySqlConnection conn = new MySqlConnection(connectionString))
            {
                if (conn.State != ConnectionState.Open)
                {
                    conn.Open();
                }

                DataSet ds = new DataSet();
                MySqlCommand cmd = new MySqlCommand(sql, conn);
                // In ADO.NET a CommandTimeout of 0 means no limit, so a long query waits
                // indefinitely instead of failing.
                cmd.CommandTimeout = 0;
                cmd.Parameters.AddRange(values);//添加参数
                MySqlDataAdapter sqlda = new MySqlDataAdapter(cmd);
                sqlda.Fill(ds);

                return ds.Tables[0];
            }
        }

        /// <summary>
        /// tabName names the filled table, so callers read ds.Tables[tabName]; when the query
        /// returns several result sets, the later ones are named tabName1, tabName2 and so on.
        /// </summary>
        public static DataSet GetDataSet(string safeSql, string tabName, params MySqlParameter[] values)
        {
            using (MySqlConnection conn = new MySqlConnection(connectionString))
            {
                if (conn.State != ConnectionState.Open)
                {
                    conn.Open();
                }


                DataSet ds = new DataSet();
                MySqlCommand cmd = new MySqlCommand(safeSql, conn);
                // A call with no trailing arguments passes an empty params array, so only an
                // explicit null reaches this check and skips binding.
                if (values != null)
                {
                    cmd.Parameters.AddRange(values);//添加参数
                }

                MySqlDataAdapter sqlda = new MySqlDataAdapter(cmd);

                // Fill errors reach the caller, as in the other overloads that take parameters.
                sqlda.Fill(ds, tabName);



                return ds;
            }
        }


        /// <summary>
        /// 更新 操作 成功返回1 失败返回-1 异常throw
        /// </summary>
        /// <param name="ds">DataSet 容器</param>
        /// <param name="strTblName">表名</param>
        /// <returns></returns>
        public static int ExecuteData(DataSet ds, string strTblName)
        {
            // Writes the Added, Modified and Deleted rows of ds.Tables[strTblName] to the
            // same-named database table and returns the count from Update; for example, two
            // modified rows and one added row give 3, and Unchanged rows are skipped.
            try
            {
                using (MySqlConnection conn = new MySqlConnection(connectionString))
                {
                    if (conn.State != ConnectionState.Open)
                    {
                        conn.Open();
                    }
                    // The builder uses this SELECT only to learn the table's columns and key; the
                    // database needs a primary key for it to generate UPDATE and DELETE commands.
                    MySqlCommand command = new MySqlCommand("SELECT * FROM " + strTblName, conn);
                    MySqlDataAdapter sqlda = new MySqlDataAdapter();

                    sqlda.SelectCommand = command;
                    // Constructing the builder attaches it to sqlda, which is why the instance is
                    // not stored.
                    new MySqlCommandBuilder(sqlda);
                    return sqlda.Update(ds, strTblName);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// 返回DataTable SQL语句中列名 必须和类中相同 区分大小写
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="select"></param>
        /// <returns></returns>
        public static List<T> GetList<T>(string select)
        {
            // No explicit Open is needed because DataAdapter.Fill opens a closed connection and
            // closes it again; on any error the method logs and returns an empty list, which
            // callers cannot tell apart from a query that matched no rows.
            try
            {
                using (MySqlConnection conn = new MySqlConnection(connectionString))
                {
                    using (MySqlDataAdapter sqlda = new MySqlDataAdapter(select, conn))
                    {
                        DataSet ds = new DataSet();
                        sqlda.Fill(ds);

                        List<T> listT = DataSetToList<T>(ds, 0);

                        string strLogInfo = Mapping.INI.Read("LogInfoState");
                        if (strLogInfo != null && strLogInfo == "1")
                        {
                            // With logging on, the whole list is serialized to JSON, so the log
                            // cost grows with the row count.
                            Mapping.Log.WriteLog(select + "\r\n result：" + Mapping.Json.ObjectToJson(listT));
                        }

                        return listT;
                    }
                }
            }
            catch (Exception ex)
            {
                Mapping.Log.WriteErrorLog(ex.Message + "\r\n SQL语句：" + select, ex);//写日志

                return new List<T>();
            }
        }

        /// <summary>
        /// DataSet转换成数据集合.
        /// </summary>
        /// <typeparam name="T">集合中的元素类型</typeparam>
        /// <param name="dataSet">数据集源</param>
        /// <param name="tableIndex">目标表索引</param>
        /// <returns>目标类型集合</returns>
        public static List<T> DataSetToList<T>(DataSet dataSet, int tableIndex)
        {
            #region 参数校验
            // Returns null rather than an empty list for these inputs; an index past the last
            // table is not checked here and throws on the next line.
            if (dataSet == null || dataSet.Tables.Count <= 0 || tableIndex < 0)
            {
                return null;
            }
            DataTable table = dataSet.Tables[tableIndex];
            List<T> result = new List<T>();
            #endregion

            for (int j = 0; j < table.Rows.Count; j++)
            {
                // T must have a public parameterless constructor; each row gets a new instance,
                // and its properties are looked up again for every row.
                T model = (T)Activator.CreateInstance(typeof(T));
                PropertyInfo[] properties = model.GetType().GetProperties();

                for (int i = 0; i < table.Columns.Count; i++)
                {

                    foreach (PropertyInfo pi in properties)
                    {
                        // Names are compared in upper case, so a column user_name fills a property
                        // User_Name or USER_NAME but not UserName; columns with no matching
                        // property are ignored, and properties with no column keep their defaults.
                        if (table.Columns[i].ColumnName.ToUpper().Equals(pi.Name.ToUpper()))
                        {
                            if (table.Rows[j][i] != DBNull.Value)
                            {
                                switch (table.Rows[j][i].GetType().Name)
                                {
                                    case "DateTime":
                                        // DateTime values are stored as text such as "yyyy-MM-dd
                                        // HH:mm:ss", so the property must be a string; a DateTime
                                        // property would make SetValue throw ArgumentException.
                                        pi.SetValue(model, Convert.ToDateTime(table.Rows[j][i]).ToString("yyyy-MM-dd HH:mm:ss"), null);
                                        break;
                                    default:
                                        // The value is assigned as the provider returned it, so
                                        // the property type must match exactly; for example, a
                                        // column read as Int64 cannot go into an int property.
                                        pi.SetValue(model, table.Rows[j][i], null);
                                        break;
                                }
                            }
                            else
                            {
                                // For a non-nullable value-type property, reflection turns this
                                // null into the type's default value, for example 0 for an int.
                                pi.SetValue(model, null, null);
                            }
                            // Stops at the first matching property, so each column fills at most
                            // one property.
                            break;
                        }
                    }

                }
                result.Add(model);
            }
            return result;
        }



        /// <summary>
        /// 返回DataTable SQL语句中列名 必须和类中相同 返回对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="select"></param>
        /// <returns></returns>
        public static T GetData<T>(string select)
        {
            try
            {
                using (MySqlConnection conn = new MySqlConnection(connectionString))
                {
                    using (MySqlDataAdapter sqlda = new MySqlDataAdapter(select, conn))
                    {
                        DataSet ds = new DataSet();
                        sqlda.Fill(ds);

                        // If the query matches no rows, DataSetToObject's read of Rows[0] throws,
                        // and the catch below turns that into default(T), which is null for a
                        // class.
                        T t = DataSetToObject<T>(ds, 0);

                        string strLogInfo = Mapping.INI.Read("LogInfoState");
                        if (strLogInfo != null && strLogInfo == "1")
                        {
                            Mapping.Log.WriteLog(select + "\r\n result：" + Mapping.Json.ObjectToJson(t));
                        }

                        return t;
                    }
                }
            }
            catch (Exception ex)
            {
                Mapping.Log.WriteErrorLog(ex.Message + "\r\n SQL语句：" + select, ex);//写日志

                return default(T);
            }
        }

        /// <summary>
        /// DataSet转换成数据对象.
        /// </summary>
        /// <typeparam name="T">对象类型</typeparam>
        /// <param name="dataSet">数据集源</param>
        /// <param name="tableIndex">目标表索引</param>
        /// <returns>目标类型对象</returns>
        public static T DataSetToObject<T>(DataSet dataSet, int tableIndex)
        {
            #region 参数校验
            if (dataSet == null || dataSet.Tables.Count <= 0 || tableIndex < 0)
            {
                return default(T);
            }
            DataTable table = dataSet.Tables[tableIndex];
            #endregion

            // One instance is created before any row is read; only the first row is mapped and any
            // further rows are ignored.
            T model = (T)Activator.CreateInstance(typeof(T));
            PropertyInfo[] properties = model.GetType().GetProperties();

            for (int i = 0; i < table.Columns.Count; i++)
            {

                foreach (PropertyInfo pi in properties)
                {
                    if (table.Columns[i].ColumnName.ToUpper().Equals(pi.Name.ToUpper()))
                    {
                        if (table.Rows[0][i] != DBNull.Value)
                        {
                            switch (table.Rows[0][i].GetType().Name)
                            {
                                case "DateTime":
                                    pi.SetValue(model, Convert.ToDateTime(table.Rows[0][i]).ToString("yyyy-MM-dd HH:mm:ss"), null);
                                    break;
                                default:
                                    pi.SetValue(model, table.Rows[0][i], null);
                                    break;
                            }
                        }
                        else
                        {
                            pi.SetValue(model, null, null);
                        }


                        break;
                    }
                }

            }

            return model;
        }

        /// <summary>
        /// 使用MySqlDataReader 返回字典对象 列表 
        /// </summary>
        /// <param name="select"></param>
        public static List<Dictionary<string, string>> GetDictionary(string select)
        {

            // Reads with a data reader and converts every value to text with ToString; a SQL NULL
            // comes back as DBNull, whose ToString is an empty string.
            List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();

            //返回字典对象表
            try
            {
                using (MySqlConnection conn = new MySqlConnection(connectionString))
                {
                    conn.Open();
                    MySqlCommand command = conn.CreateCommand();
                    command.CommandText = select;
                    command.CommandType = CommandType.Text;
                    MySqlDataReader reader = command.ExecuteReader();
                    while (reader.Read())
                    {
                        Dictionary<string, string> dict = new Dictionary<string, string>();

                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            string key = reader.GetName(i);
                            string value = string.Empty;
                            try
                            {
                                // A field the provider cannot read becomes "" here instead of
                                // aborting the row or the whole query.
                                value = reader.GetValue(i).ToString();
                

                            }
                            catch
                            {
                                value = "";
                            }
                            // Keys are the column names, so two result columns with the same name,
                            // such as an id from each side of a join, make Add throw; that lands
                            // in the outer catch, and the method returns null.
                            dict.Add(key, value);
                        }
                        rows.Add(dict);
                    }

                    Message = "";
                    return rows;
                }//会自动关闭
            }
            catch (Exception ex)
            {
                // Failure returns null rather than an empty list, and the reason is left in
                // Message for the caller.
                Message = ex.Message;
                Mapping.Log.WriteErrorLog("GetDictionary------>"+ ex.ToString());
                return null;
            }
        }

    }
}
