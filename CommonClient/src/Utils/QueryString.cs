/*
 * Helpers for building query strings. Format joins key=value pairs with '&' and URL-encodes only
 * the values. The Add methods append one pair to an existing query through the ref parameter,
 * writing enum values by name and other values with their default text, unencoded.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace CommonClient.Utils
{
    public static class QueryString
    {
        public static string Format(LinkedList<KeyValuePair<string, string>> collection)
        {
            List<string> strings = new List<string>();
            foreach (KeyValuePair<string, string> keyValuePair in collection)
            {
                strings.Add(string.Format("{0}={1}", keyValuePair.Key, System.Web.HttpUtility.UrlEncode(keyValuePair.Value)));
            }
            return string.Join("&", strings.ToArray());
        }

        public static void AddIntParam(ref string query, string param, int value)
        {
            query = AddParam(query, param, value);
        }

        public static void AddBoolParam(ref string query, string param, bool value)
        {
            query = AddParam(query, param, value);
        }

        /// <summary>
        /// Appends one pair per element under the same name; for example, ids [1, 2] added to "x?"
        /// give "x?ids=1&amp;ids=2".
        /// </summary>
        public static void AddEnumarableParam<T>(ref string query, string param, IEnumerable<T> value)
        {
            param = string.Format("{0}", param);
            foreach (T b in value)
            {
                query = AddParam(query, param, b);
            }
        }

        private static string AddParam(string query, string param, object value)
        {
            // No '&' is added right after '?' or '&': "items?" plus id 5 gives "items?id=5", and
            // adding flag true then gives "items?id=5&flag=True". An empty query gets a leading
            // '&'.
            string begin = query.EndsWith("?") ? "" : query.EndsWith("&") ? "" : "&";

            if (value.GetType().IsEnum)
            {
                value = Enum.GetName(value.GetType(), value);
            }

            return string.Format("{0}{1}{2}={3}", query, begin, param, value);
        }

    }
}
