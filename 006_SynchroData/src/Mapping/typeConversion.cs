/*
 * Converts between millisecond Unix timestamps and local date-time values, and filters row
 * dictionaries against the database. GetTime reformats known timestamp columns in each row through
 * timestampToDateTime, while Comparative keeps only the rows that a count query finds absent from
 * a table.
 */
using SynchroData.DAL;
using System;
using System.Collections.Generic;

namespace SynchroData.Mapping
{
    public class typeConversion
    {
        /// <summary>
        /// 时间戳转DateTime格式
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public string timestampToDateTime(long date)
        {
            // The 1970 epoch is shifted into the machine's local time zone, so the returned text
            // is a local time.
            DateTime dateTimeStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            // Appending four zeros multiplies milliseconds by 10,000 to get 100-nanosecond ticks:
            // 1500 becomes 15000000 ticks, which is 1.5 seconds after the epoch.
            long ticks = long.Parse(date + "0000"); //精确到7位
            TimeSpan toNow = new TimeSpan(ticks);
            return dateTimeStart.Add(toNow).ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// DateTime时间格式转换为Unix时间戳格式
        /// </summary>
        /// <param name="date"> DateTime时间格式</param>
        /// <returns>Unix时间戳格式</returns>
        public long DateTimeToTimestamp(DateTime date)
        {
            DateTime dateTimeStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1, 0, 0, 0, 0));
            // Returns milliseconds since that same local epoch, rounded away from zero, which
            // matches the millisecond unit that timestampToDateTime expects.
            return (long)Math.Round((date - dateTimeStart).TotalMilliseconds, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// 对比数据
        /// </summary>
        /// <param name="map"></param>
        /// <returns></returns>
        public List<Dictionary<string, string>> Comparative(List<Dictionary<string, string>> map,string tableName)
        {
            List<Dictionary<string, string>> data = new List<Dictionary<string, string>>();
            foreach (var item in map)
            {
                // Runs one count query per row, built from the row's values and tableName, and
                // keeps the row only when the count is zero; input order is preserved, and an
                // empty input returns an empty list.
                if (SqlDbHelper.ExecuteScalar(SqlBuilderHelper.SelectCountSql(item,tableName)) == 0)
                {
                    data.Add(item);
                }
            }
            return data;
        }

        public List<Dictionary<string, string>> GetTime(List<Dictionary<string, string>> map)
        {
            List<Dictionary<string, string>> data = new List<Dictionary<string, string>>();
            for (int i = 0; i < map.Count; i++)
            {
                // Each row is copied into a new dictionary, so the input rows stay unchanged.
                Dictionary<string, string> row = new Dictionary<string, string>();
                foreach (KeyValuePair<string, string> item in map[i])
                {
                    switch (item.Key)
                    {
                        case "UPDATETIME":
                        case "CREATETIME":
                        case "MI_BIRTH":
                        case "CCR_UPLOAD_TIME":
                        case "CCR_DATABASE_TIME":
                        case "LAST_REFUND_TIME":
                        case "VAILD_TIME":
                            // Values in these columns must be numeric millisecond strings:
                            // non-numeric text throws a FormatException, and a null value converts
                            // to 0 and becomes the epoch in local time.
                            row.Add(item.Key, timestampToDateTime(Convert.ToInt64(item.Value)));
                            break;
                        default:
                            row.Add(item.Key, item.Value);
                            break;
                    }
                }
                data.Add(row);
            }

            return data;
        }

        public string timestamp()
        {
            // The base is 08:00 on 1970-01-01 rather than midnight, so the result is 28800 below
            // the plain UTC Unix count; the unit here is seconds, not the milliseconds used above.
            TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 8, 0, 0, 0);
             return Convert.ToInt64(ts.TotalSeconds).ToString();
        }



    }
}
