/*
 * Flattens a parsed JSON tree into a list of scalar values so that callers can join the list into
 * one string for signing. Objects are walked in sorted key order and arrays in element order. A
 * "#" marker follows each non-empty scalar that is a direct property of an object.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace com.caltazo
{
    public class GetValue
    {

        public static List<string> GetValues(Object inp)
        {
            List<String> li = new List<string>();
            SortedDictionary<String, JToken> sorted = new SortedDictionary<String, JToken>();
            // Dispatches on the runtime type name, so any other token type, such as a JProperty,
            // yields an empty list.
            switch (inp.GetType().Name)
            {
                case "JValue":
                    li.Add(string.Format("{0}", (inp as JValue).Value));
                    break;
                case "JArray":
                    foreach (var j in (inp as JArray))
                    {
                        li.AddRange(GetValues(j));
                    }
                    break;
                case "JObject":
                    foreach (KeyValuePair<String, JToken> j in (inp as JObject))
                    {
                        sorted.Add(j.Key, j.Value);
                    }
                    // For {"b":"2","a":"1"} this yields "1","#","2","#". Nested objects and arrays
                    // get no marker after their values. An empty string value adds "" but no "#".
                    foreach (KeyValuePair<String, JToken> j in sorted)
                    {
                        li.AddRange(GetValues(j.Value));
                        if (j.Value is JObject)
                        {
                            continue;
                        }
                        else if (j.Value is JArray)
                        {
                            continue;
                        }
                        else if (String.IsNullOrEmpty(j.Value.ToString()))
                        {
                            continue;
                        }
                        else
                            li.Add("#");
                    }

                    break;
            }
            return li;
        }
    }
}
