/*
 * Extension helpers: build a dictionary from a DataTable's rows, and turn a null string into an
 * empty one.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace OppdaterSokn
{
    public static class Extensions
    {
        public static Dictionary<TKey, TValue> TableToDictionary<TKey, TValue>(this DataTable table, Func<DataRow, TKey> keySelector, Func<DataRow, TValue> valueSelector)
        {
            // ToDictionary throws when two rows give the same key.
            return table.AsEnumerable().ToDictionary(keySelector, valueSelector);
        }

        public static string EmptyIfNull(this string value)
        {
            return value ?? "";
        }
    }
}
