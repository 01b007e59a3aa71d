/*
 * Builds MySQL statement text (INSERT, multi-row INSERT, UPDATE and COUNT) from column-to-value
 * dictionaries or from an object's public properties. ToDictionary flattens a model to strings:
 * DateTime as yyyy-MM-dd HH:mm:ss, other values in invariant culture, and null kept as null. Every
 * value then goes through Value, which quotes and escapes it with MySqlHelper.EscapeString or
 * writes NULL. Table and column names are wrapped in backticks.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MySql.Data.MySqlClient;

namespace SynchroData.DAL
{
    /// <summary>
    /// Builds the INSERT, UPDATE and COUNT statements that the callers join and run through
    /// SqlDbHelper; every statement ends with ';', values are escaped and null becomes NULL.
    /// </summary>
    public class SqlBuilderHelper
    {
        public static string InsertSql(Dictionary<string, string> data, string tableName)
        {
            return $"INSERT INTO `{tableName}` ({string.Join(",", data.Keys.Select(k => $"`{k}`"))}) VALUES {Values(data.Values)};";
        }

        public static string InsertSql<T>(T model, string tableName)
        {
            return InsertSql(ToDictionary(model), tableName);
        }

        public static string BulkInsertSql<T>(List<T> models, string tableName)
        {
            // An empty or null list gives an empty string instead of an INSERT with no rows.
            if (models == null || models.Count == 0)
                return "";
            List<Dictionary<string, string>> rows = models.Select(m => ToDictionary(m)).ToList();
            // The column list comes from the first row only, so every row must flatten to the same
            // properties in the same order. Two rows give, for example, INSERT INTO `t` (`a`,`b`)
            // VALUES ('1','x'),('2',NULL);
            return $"INSERT INTO `{tableName}` ({string.Join(",", rows[0].Keys.Select(k => $"`{k}`"))}) VALUES {string.Join(",", rows.Select(r => Values(r.Values)))};";
        }

        public static string UpdateSql(Dictionary<string, string> data, string tableName, string keyColumn, string keyValue)
        {
            return $"UPDATE `{tableName}` SET {string.Join(",", data.Select(c => $"`{c.Key}`={Value(c.Value)}"))} WHERE {Condition(keyColumn, keyValue)};";
        }

        public static string UpdateSql<T>(T model, string tableName, string keyColumn)
        {
            Dictionary<string, string> data = ToDictionary(model);
            // The key value is read from the flattened model and the key column also stays in the
            // SET list. A keyColumn that differs from a property name, even only in case, throws
            // KeyNotFoundException.
            return UpdateSql(data, tableName, keyColumn, data[keyColumn]);
        }

        public static string SelectCountSql(Dictionary<string, string> data, string tableName)
        {
            return $"SELECT COUNT(*) FROM `{tableName}` WHERE {string.Join(" AND ", data.Select(c => Condition(c.Key, c.Value)))};";
        }

        private static Dictionary<string, string> ToDictionary(object model)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            foreach (var property in model.GetType().GetProperties())
            {
                object value = property.GetValue(model, null);
                // A decimal 1.5 becomes "1.5" whatever the machine's culture is. Null stays null
                // so that Value can write NULL.
                data.Add(property.Name, value == null ? null : value is DateTime time ? time.ToString("yyyy-MM-dd HH:mm:ss") : Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            return data;
        }

        private static string Condition(string column, string value)
        {
            // A null value becomes IS NULL, because =NULL matches no row in SQL. Conditions are
            // joined with AND in SelectCountSql.
            return value == null ? $"`{column}` IS NULL" : $"`{column}`={Value(value)}";
        }

        private static string Values(IEnumerable<string> values)
        {
            return $"({string.Join(",", values.Select(Value))})";
        }

        private static string Value(string value)
        {
            return value == null ? "NULL" : $"'{MySqlHelper.EscapeString(value)}'";
        }
    }
}
