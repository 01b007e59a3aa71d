/*
 * Wraps MySQL access: every method except the ExecuteReader overloads opens its own
 * MySqlConnection from one connection string, runs one statement and disposes the connection. The
 * ExecuteReader overloads use a connection the caller owns. Writes go through ExecuteNonQuery
 * inside a transaction that commits on success, or rolls back and returns 0 on any exception.
 * Queries come back as scalars, DataTables, DataSets, or, through reflection, as lists, observable
 * collections or single objects whose properties are filled from columns with case-insensitively
 * matching names. Some methods turn exceptions into sentinel returns and log them through
 * Mapping.Log, while others let them reach the caller.
 */
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;

namespace POS.ViewModel.DAL
{
    /// <summary>
    /// 数据库访问类
    /// </summary>
    public class SqlDbHelper
    {
        #region ==基本算法==
        /// <summary>
        /// Read once, when the class is first used, from the sqlStr entry through Mapping.INI.Read;
        /// because it is static readonly, a later change to the setting is not seen until the
        /// process starts again.
        /// </summary>
        public static readonly string connectionString = Mapping.INI.Read("sqlStr", null);

        /// <summary>
        /// 事物执行数据库操作
        /// </summary>
        /// <param name="safeSql">要执行的SQL语句</param>
        /// <returns></returns>
        public static int ExecuteNonQuery(string safeSql)
        {
            int affectedRows;
            using (MySqlConnection connection = new MySqlConnection(connectionString))
            {
                connection.Open();
                // The transaction starts right after Open so the command below can be enlisted in
                // it; the state check that follows finds the connection already open.
                MySqlTransaction tx = connection.BeginTransaction();
                try
                {
                    MySqlCommand dbCommand = new MySqlCommand(safeSql, connection)
                    {
                        Transaction = tx
                    };
                    if (connection.State != ConnectionState.Open)
                    {
                        connection.Open();
                    }
                    affectedRows = dbCommand.ExecuteNonQuery();
                    // The log entry is written before Commit; if Commit throws, the catch below
                    // still logs the error and rolls back.
                    Mapping.Log.WriteLogState(safeSql + "\r\n result：" + affectedRows);
                    tx.Commit();
                }
                catch (Exception exception)
                {
                    // Any failure in the command or the commit is logged with the SQL text and
                    // rolled back, and 0 is returned, so a return of 0 covers both failure and a
                    // statement that matched no rows.
                    Mapping.Log.WriteErrorLog(exception.Message + "\r\n SQL语句："+safeSql, exception);
                    tx.Rollback();
                    affectedRows = 0;
                }
            }
            return affectedRows;
        }

        /// <summary>
        /// Same transactional pattern as the single-string overload, with parameters attached
        /// before execution; only failures are logged here, not successful runs.
        /// </summary>
        public static int ExecuteNonQuery(string sql, MySqlParameter[] values)
        {
            int affectedRows;
            using (MySqlConnection connection = new MySqlConnection(connectionString))
            {
                connection.Open();
                MySqlTransaction tx = connection.BeginTransaction();
                try
                {
                    MySqlCommand dbCommand = new MySqlCommand(sql, connection)
                    {
                        Transaction = tx
                    };
                    // The parameter names in values must match the placeholders in sql; values
                    // must not be null, since AddRange is called without a check.
                    dbCommand.Parameters.AddRange(values);
                    if (connection.State != ConnectionState.Open)
                    {
                        connection.Open();
                    }
                    affectedRows = dbCommand.ExecuteNonQuery();
                    tx.Commit();
                }
                catch (Exception exception)
                {
                    Mapping.Log.WriteErrorLog(exception.Message + "\r\n SQL语句：" + sql, exception);

                    tx.Rollback();
                    affectedRows = 0;
                }
            }
            return affectedRows;
        }

        /// <summary>
        /// 执行查询返回首行首列，异常返回-1
        /// </summary>
        /// <param name="safeSql"></param>
        /// <returns></returns>
        public static object ExecuteScalarDefault(string safeSql)
        {
            // Returns the raw first column of the first row: null when the query yields no rows,
            // DBNull when that cell is SQL NULL, and the boxed int -1 when any exception occurs,
            // so callers must tell these three apart.
            try
            {
                using (MySqlConnection connection = new MySqlConnection(connectionString))
                {
                    if (connection.State != ConnectionState.Open)
                    {
                        connection.Open();
                    }
                    object cmdResult = new MySqlCommand(safeSql, connection).ExecuteScalar();
                    Mapping.Log.WriteLogState(safeSql + "\r\n result：" + cmdResult);
                    return cmdResult;
                }
            }
            catch (Exception exception)
            {
                Mapping.Log.WriteErrorLog(exception.Message + "\r\n SQL语句："+safeSql, exception);
                return -1;
            }
        }

        /// <summary>
        /// Convert.ToInt32 turns null (no rows) into 0, so a COUNT of 5 returns 5 and an empty
        /// result returns 0, while a DBNull cell fails the conversion and, like any other exception
        /// or a value beyond int range, yields -1.
        /// </summary>
        public static int ExecuteScalar(string safeSql)
        {
            try
            {
                using (MySqlConnection connection = new MySqlConnection(connectionString))
                {
                    if (connection.State != ConnectionState.Open)
                    {
                        connection.Open();
                    }
                    int result = Convert.ToInt32(new MySqlCommand(safeSql, connection).ExecuteScalar());
                    Mapping.Log.WriteLogState(safeSql + "\r\n result：" + result);
                    return result;
                }
            }
            catch (Exception exception)
            {
                Mapping.Log.WriteErrorLog(exception.Message + "\r\n SQL语句：" + safeSql, exception);

                return -1;
            }
        }
        /// <summary>
        /// Widens to long for values beyond int range; unlike the int overload it has no catch, so
        /// a failed open, query or conversion propagates to the caller, and no rows still gives 0.
        /// </summary>
        public static long ExecuteScalarDetailed(string safeSql)
        {
            using (MySqlConnection connection = new MySqlConnection(connectionString))
            {
                if (connection.State != ConnectionState.Open)
                {
                    connection.Open();
                }
                long result = Convert.ToInt64(new MySqlCommand(safeSql, connection).ExecuteScalar());
                Mapping.Log.WriteLogState(safeSql + "\r\n result：" + result);
                return result;
            }
        }

        /// <summary>
        /// Parameterized int scalar with neither logging nor a catch: exceptions reach the caller,
        /// and a query with no rows returns 0 through Convert.ToInt32(null).
        /// </summary>
        public static int ExecuteScalar(string sql, MySqlParameter[] values)
        {
            int result;
            using (MySqlConnection connection = new MySqlConnection(connectionString))
            {
                if (connection.State != ConnectionState.Open)
                {
                    connection.Open();
                }
                MySqlCommand dbCommand = new MySqlCommand(sql, connection);
                dbCommand.Parameters.AddRange(values);
                result = Convert.ToInt32(dbCommand.ExecuteScalar());
            }
            return result;
        }

        /// <summary>
        /// Works on the caller's connection, opening it if needed and leaving it open, because the
        /// returned reader reads through it; the caller must dispose both the reader and the
        /// connection.
        /// </summary>
        public static MySqlDataReader ExecuteReader(string safeSql, MySqlConnection connection)
        {
            if (connection.State != ConnectionState.Open)
            {
                connection.Open();
            }
            return new MySqlCommand(safeSql, connection).ExecuteReader();
        }

        /// <summary>
        /// Same as the overload above with parameters added; the caller still owns the connection
        /// and the reader.
        /// </summary>
        public static MySqlDataReader ExecuteReader(string sql, MySqlParameter[] values, MySqlConnection connection)
        {
            if (connection.State != ConnectionState.Open)
            {
                connection.Open();
            }
            MySqlCommand cmd = new MySqlCommand(sql, connection);
            cmd.Parameters.AddRange(values);
            return cmd.ExecuteReader();
        }

        /// <summary>
        /// 获取datatable
        /// </summary>
        /// <param name="safeSql">查询语句</param>
        /// <param name="values"></param>
        /// <returns></returns>
        public static DataTable ExecuteDataTable(CommandType type, string safeSql, params MySqlParameter[] values)
        {
            // type lets the text run as a stored procedure or plain SQL; there is no catch, so
            // errors propagate to the caller.
            DataTable table;
            using (MySqlConnection conn = new MySqlConnection(connectionString))
            {
                if (conn.State != ConnectionState.Open)
                {
                    conn.Open();
                }
                DataSet ds = new DataSet();
                MySqlCommand cmd = new MySqlCommand(safeSql, conn) { CommandType = type };
                // An explicit null for values skips parameters instead of failing in AddRange.
                if (values != null)
                {
                    cmd.Parameters.AddRange(values);
                }
                MySqlDataAdapter sda = new MySqlDataAdapter(cmd);
                sda.Fill(ds);
                // Tables[0] is the first result set; a statement that returns no result set leaves
                // Tables empty, and this index then throws.
                table = ds.Tables[0];
            }
            return table;
        }
        /// <summary>
        /// 获取datatable
        /// </summary>
        /// <param name="safeSql">查询语句</param>
        /// <returns>返回DataTable</returns>
        public static DataTable ExecuteDataTable(string safeSql)
        {
            DataTable dt;
            // Two catch levels: a Fill failure is handled by the inner catch and returns null at
            // once, while a failure opening the connection reaches the outer catch and also ends
            // in null, so callers must test for null rather than expect an empty table.
            try
            {
                using (MySqlConnection conn = new MySqlConnection(connectionString))
                {
                    if (conn.State != ConnectionState.Open)
                    {
                        conn.Open();
                    }
                    //ds不起连接作用仅仅起个容器作用
                    DataSet ds = new DataSet();
                    //建立适配对象
                    MySqlDataAdapter sda = new MySqlDataAdapter(new MySqlCommand(safeSql, conn));
                    //将查询结果放到数据集容器
                    try
                    {
                        sda.Fill(ds);
                    }
                    catch (Exception exception)
                    {
                        Mapping.Log.WriteErrorLog(exception.Message + "\r\n SQL语句：" + safeSql, exception);

                        return null;
                    }
                    // Success logs only the SQL text, without a row count.
                    Mapping.Log.WriteLogState(safeSql);
                    //从数据集容器中取出首个表返回
                    dt = ds.Tables[0];
                }
            }
            catch (Exception exception)
            {
                Mapping.Log.WriteErrorLog(exception.Message + "\r\n SQL语句："+safeSql, exception);
                dt = null;
            }
            return dt;
        }

        /// <summary>
        /// 获取datatable
        /// </summary>
        /// <param name="sql">查询语句</param>
        /// <param name="values">参数</param>
        /// <returns></returns>
        public static DataTable ExecuteDataTable(string sql, params MySqlParameter[] values)
        {
            // A call with only a SQL string binds to the single-string overload, because the form
            // without params is preferred; a call here with no extra arguments passes an empty
            // array.
            DataTable table;
            using (MySqlConnection connection = new MySqlConnection(connectionString))
            {
                if (connection.State != ConnectionState.Open)
                {
                    connection.Open();
                }
                DataSet ds = new DataSet();
                // A timeout of 0 lets the query run without a time limit.
                MySqlCommand dbCommand = new MySqlCommand(sql, connection)
                {
                    CommandTimeout = 0
                };
                // Unlike the CommandType overload there is no null check here, so an explicit null
                // for values throws.
                dbCommand.Parameters.AddRange(values);
                MySqlDataAdapter sda = new MySqlDataAdapter(dbCommand);
                sda.Fill(ds);
                table = ds.Tables[0];
            }
            return table;
        }

        public static DataSet GetDataSet(string safeSql, string tabName, params MySqlParameter[] values)
        {
            DataSet dataSet;
            using (MySqlConnection conn = new MySqlConnection(connectionString))
            {
                if (conn.State != ConnectionState.Open)
                {
                    conn.Open();
                }
                DataSet ds = new DataSet();
                MySqlCommand cmd = new MySqlCommand(safeSql, conn);
                if (values != null)
                {
                    cmd.Parameters.AddRange(values);
                }
                MySqlDataAdapter sda = new MySqlDataAdapter(cmd);
                try
                {
                    // Results go into a table named tabName; a Fill error is logged and swallowed,
                    // so the caller receives the DataSet as far as it was filled, possibly with no
                    // table at all.
                    sda.Fill(ds, tabName);
                }
                catch (Exception exception)
                {
                    Mapping.Log.WriteErrorLog(exception.Message + "\r\n SQL语句：" + safeSql, exception);

                }
                dataSet = ds;
            }
            return dataSet;
        }

        /// <summary>
        /// Saves the changes tracked in table strTblName of ds: the SELECT of all columns gives the
        /// command builder the schema from which it generates INSERT, UPDATE and DELETE statements.
        /// </summary>
        public static int ExecuteData(DataSet ds, string strTblName)
        {
            int affectedRows;
            try
            {
                using (MySqlConnection con = new MySqlConnection(connectionString))
                {
                    if (con.State != ConnectionState.Open)
                    {
                        con.Open();
                    }
                    MySqlCommand cmd = new MySqlCommand("SELECT * FROM " + strTblName, con);
                    MySqlDataAdapter oda = new MySqlDataAdapter
                    {
                        SelectCommand = cmd
                    };
                    // The builder is not stored in a variable; constructing it with oda attaches
                    // it to that adapter, which is enough for Update to use the generated
                    // commands. Generated UPDATE and DELETE need a primary key on the table.
                    new MySqlCommandBuilder(oda);
                    // Returns the number of rows saved; by default the saved rows are accepted
                    // afterwards, so calling again with the same ds saves nothing new.
                    affectedRows = oda.Update(ds, strTblName);
                }
            }
            catch (Exception exception)
            {
                throw exception;
            }
            return affectedRows;
        }
        #endregion

        /// <summary>
        /// 获取实体集
        /// </summary>
        public static List<T> GetList<T>(string select)
        {
            // Fill opens and closes the connection itself, so no explicit Open is needed here. An
            // exception yields an empty list, but a query with no result set yields null from
            // DataSetToList.
            try
            {
                using (MySqlConnection con = new MySqlConnection(connectionString))
                {
                    using (MySqlDataAdapter adapter = new MySqlDataAdapter(select, con))
                    {
                        DataSet ds = new DataSet();
                        adapter.Fill(ds);
                        Mapping.Log.WriteLogState(select);
                        return DataSetToList<T>(ds, 0);
                    }
                }
            }
            catch (Exception exception)
            {
                Mapping.Log.WriteErrorLog($"{select}\r\n{exception.Message}", exception);
                return new List<T>();
            }
        }
        /// <summary>
        /// DataSet转换为对应的实体对象集
        /// </summary>
        /// <param name="dataSet">dataSet</param>
        /// <param name="tableIndex">数据集下标(将转换dataSet某个下表集)</param>
        /// <returns></returns>
        public static List<T> DataSetToList<T>(DataSet dataSet, int tableIndex)
        {
            // A null DataSet, a DataSet with no tables or a negative index returns null; an index
            // past the last table is not checked and throws.
            if (dataSet == null || dataSet.Tables.Count <= 0 || tableIndex < 0)
            {
                return null;
            }
            DataTable dt = dataSet.Tables[tableIndex];
            List<T> list = new List<T>();
            for (int j = 0; j < dt.Rows.Count; j++)
            {
                // T needs a public parameterless constructor; one instance is created for each
                // row, so zero rows give an empty list.
                T _t = (T)Activator.CreateInstance(typeof(T));
                PropertyInfo[] propertyinfo = _t.GetType().GetProperties();
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    foreach (PropertyInfo pi in propertyinfo)
                    {
                        // Names are compared after ToUpper, so a column ORDER_NO fills a property
                        // named Order_No. Columns without a matching property are skipped, and
                        // properties without a column keep the value the constructor gave them.
                        if (dt.Columns[i].ColumnName.ToUpper().Equals(pi.Name.ToUpper()))
                        {
                            if (dt.Rows[j][i] != DBNull.Value)
                            {
                                // DateTime cells are stored as yyyy-MM-dd HH:mm:ss strings, so the
                                // matching property must accept a string; a DateTime-typed
                                // property would make SetValue throw.
                                if (dt.Rows[j][i].GetType().Name == "DateTime")
                                {
                                    pi.SetValue(_t, Convert.ToDateTime(dt.Rows[j][i]).ToString("yyyy-MM-dd HH:mm:ss"), null);
                                }
                                else
                                {
                                    // Other values are set with the provider's own type and no
                                    // conversion, so the property type must match that type; a
                                    // mismatch throws, and GetList then returns an empty list.
                                    pi.SetValue(_t, dt.Rows[j][i], null);
                                }
                            }
                            else
                            {
                                pi.SetValue(_t, null, null);
                            }
                            // Stops at the first matching property, so of two properties whose
                            // names differ only in case, only the first one found is filled.
                            break;
                        }
                    }
                }
                list.Add(_t);
            }
            return list;
        }

        /// <summary>
        /// 获取单个实体
        /// </summary>
        public static T GetData<T>(string select)
        {
            // Same fetch path as GetList, but maps only the first row. Any failure returns
            // default(T), which is null for reference types.
            try
            {
                using (MySqlConnection con = new MySqlConnection(connectionString))
                {
                    using (MySqlDataAdapter adapter = new MySqlDataAdapter(select, con))
                    {
                        DataSet ds = new DataSet();
                        adapter.Fill(ds);
                        Mapping.Log.WriteLogState(select);
                        return DataSetToObject<T>(ds, 0);
                    }
                }
            }
            catch (Exception exception)
            {
                Mapping.Log.WriteErrorLog($"{select}\r\n{exception.Message}", exception);
                return default(T);
            }
        }
        /// <summary>
        /// DataSet首行转换为对应的实体对象
        /// </summary>
        /// <param name="dataSet">dataSet</param>
        /// <param name="tableIndex">数据集下标(将转换dataSet某个下表集)</param>
        /// <returns></returns>
        public static T DataSetToObject<T>(DataSet dataSet, int tableIndex)
        {
            if (dataSet == null || dataSet.Tables.Count <= 0 || tableIndex < 0)
            {
                return default(T);
            }
            DataTable dt = dataSet.Tables[tableIndex];
            // The object is created before any row is read; the mapping rules match DataSetToList,
            // applied to row 0 only.
            T _t = (T)Activator.CreateInstance(typeof(T));
            PropertyInfo[] propertyinfo = _t.GetType().GetProperties();
            for (int i = 0; i < dt.Columns.Count; i++)
            {
                foreach (PropertyInfo pi in propertyinfo)
                {
                    if (dt.Columns[i].ColumnName.ToUpper().Equals(pi.Name.ToUpper()))
                    {
                        // Rows[0] requires at least one row; for an empty result this throws, and
                        // GetData's catch turns that into default(T).
                        if (dt.Rows[0][i] != DBNull.Value)
                        {
                            if (dt.Rows[0][i].GetType().Name == "DateTime")
                            {
                                pi.SetValue(_t, Convert.ToDateTime(dt.Rows[0][i]).ToString("yyyy-MM-dd HH:mm:ss"), null);
                            }
                            else
                            {
                                pi.SetValue(_t, dt.Rows[0][i], null);
                            }
                        }
                        else
                        {
                            pi.SetValue(_t, null, null);
                        }
                        break;
                    }
                }
            }
            return _t;
        }

        /// <summary>
        /// 获取实体集
        /// </summary>
        public static System.Collections.ObjectModel.ObservableCollection<T> GetObservableCollection<T>(string select)
        {
            // Same as GetList but returns a collection that raises change notifications; a
            // successful query is not logged here, only failures.
            try
            {
                using (MySqlConnection con = new MySqlConnection(connectionString))
                {
                    using (MySqlDataAdapter adapter = new MySqlDataAdapter(select, con))
                    {
                        DataSet ds = new DataSet();
                        adapter.Fill(ds);
                        return DataSetToObservableCollection<T>(ds, 0);
                    }
                }
            }
            catch (Exception exception)
            {
                Mapping.Log.WriteErrorLog($"{select}\r\n{exception.Message}", exception);
                return new System.Collections.ObjectModel.ObservableCollection<T>();
            }
        }
        /// <summary>
        /// DataSet转换为对应的实体对象集
        /// </summary>
        /// <param name="dataSet">dataSet</param>
        /// <param name="tableIndex">数据集下标(将转换dataSet某个下表集)</param>
        /// <returns></returns>
        public static System.Collections.ObjectModel.ObservableCollection<T> DataSetToObservableCollection<T>(DataSet dataSet, int tableIndex)
        {
            if (dataSet == null || dataSet.Tables.Count <= 0 || tableIndex < 0)
            {
                return null;
            }
            DataTable dt = dataSet.Tables[tableIndex];
            System.Collections.ObjectModel.ObservableCollection<T> list = new System.Collections.ObjectModel.ObservableCollection<T>();
            // Same row-to-object mapping as DataSetToList, filling an ObservableCollection
            // instead. A change to the mapping rules has to be made in all three converters to
            // keep their results consistent.
            for (int j = 0; j < dt.Rows.Count; j++)
            {
                T _t = (T)Activator.CreateInstance(typeof(T));
                PropertyInfo[] propertyinfo = _t.GetType().GetProperties();
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    foreach (PropertyInfo pi in propertyinfo)
                    {
                        if (dt.Columns[i].ColumnName.ToUpper().Equals(pi.Name.ToUpper()))
                        {
                            if (dt.Rows[j][i] != DBNull.Value)
                            {
                                if (dt.Rows[j][i].GetType().Name == "DateTime")
                                {
                                    pi.SetValue(_t, Convert.ToDateTime(dt.Rows[j][i]).ToString("yyyy-MM-dd HH:mm:ss"), null);
                                }
                                else
                                {
                                    pi.SetValue(_t, dt.Rows[j][i], null);
                                }
                            }
                            else
                            {
                                pi.SetValue(_t, null, null);
                            }
                            break;
                        }
                    }
                }
                list.Add(_t);
            }
            return list;
        }
    }
}
