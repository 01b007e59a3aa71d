/*
 * Builds a numeric ID string from the current time followed by random digits.
 */
using System;

namespace POS.ViewModel.Mapping
{
    public class MyRandom
    {
        public string GetID()
        {
            TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 8, 0, 0, 0);
            Random random = new Random(Guid.NewGuid().GetHashCode());

            // Uses the milliseconds since the fixed base time, then numbers in 100–998 and
            // 1000–9998, because Next excludes its upper bound.
            return Convert.ToInt64(ts.TotalMilliseconds).ToString() + random.Next(100, 999).ToString() + random.Next(1000, 9999).ToString();
        }
    }
}
