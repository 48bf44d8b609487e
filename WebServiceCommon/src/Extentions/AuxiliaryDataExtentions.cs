/*
 * Extension methods that treat a List of AuxiliaryDataPair as a loose key/value store: Add appends
 * a pair, and Get returns the first value whose key matches case-insensitively.
 */
using System;
using System.Collections.Generic;
using WebServiceCommon.Classes.Response;

namespace WebServiceCommon.Extentions
{
    public static class AuxiliaryDataExtentions
    {
        public static string Get(this List<AuxiliaryDataPair> list, string key)
        {
            if (list == null)
            {
                throw new ArgumentNullException("list");
            }
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }
            foreach (AuxiliaryDataPair pair in list)
            {
                // InvariantCultureIgnoreCase, so "TraceKey" matches "tracekey"; the first match
                // wins, so a later duplicate is never returned.
                if (pair.Key.Equals(key, StringComparison.InvariantCultureIgnoreCase))
                {
                    return pair.Value;
                }
            }
            // Null stands both for no match and for a stored null value.
            return null;
        }

        public static void Add(this List<AuxiliaryDataPair> list, string key, string value)
        {
            if (list == null)
            {
                throw new ArgumentNullException("list");
            }
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }
            // There is no duplicate check, so an existing key gets a second pair.
            list.Add(new AuxiliaryDataPair { Key = key, Value = value });
        }
    }
}
