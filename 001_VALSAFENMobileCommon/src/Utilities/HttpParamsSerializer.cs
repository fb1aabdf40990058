/*
 * Builds URL fragments. A query string comes either from an object's public instance properties or
 * from a dictionary, and a path comes from a list of segments. Values are percent-escaped;
 * dictionary keys and property names are written as they are.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace VALSAFEN.Mobile.Common.Utilities
{
    public class HttpParamsSerializer
    {
        public string Serialize(object obj)
        {
            var typeInfo = obj.GetType().GetTypeInfo();

            // Value types and strings are rejected, so only objects whose properties can be read
            // are serialized.
            if (typeInfo.IsValueType || typeInfo.AsType() == typeof(string))
            {
                throw new InvalidOperationException("Only complex types are supported");
            }

            return serializeClass(obj);
        }

        /// <summary>
        /// Null or empty input gives "" with no "?". For example, {a: "x y", b: "1"} gives
        /// "?a=x%20y&amp;b=1", with pairs in dictionary enumeration order.
        /// </summary>
        public string Serialize(IDictionary<string, string> parameters)
        {
            if (parameters == null || parameters.Count == 0)
            {
                return string.Empty;
            }

            var sb = new StringBuilder();
            sb.Append("?");

            foreach (var parameter in parameters)
            {
                sb.AppendFormat("{0}={1}&", parameter.Key, Uri.EscapeDataString(parameter.Value));
            }

            // Trims the separator left after the last pair.
            return sb.ToString().TrimEnd('&');
        }

        /// <summary>
        /// Each part gets a leading "/", so ["a", "b c"] gives "/a/b%20c"; null or empty input
        /// gives "".
        /// </summary>
        public string Serialize(IList<string> pathParts)
        {
            if (pathParts == null || pathParts.Count == 0)
            {
                return string.Empty;
            }

            var sb = new StringBuilder();

            foreach (var part in pathParts)
            {
                sb.AppendFormat("/{0}", Uri.EscapeUriString(part));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Convert.ToString turns a null property value into an empty string, so such a property is
        /// written as "Name=".
        /// </summary>
        private static string serializeClass(object obj)
        {
            var properties = obj.GetType().GetRuntimeProperties()
                .Where(pi => !pi.GetMethod.IsStatic && pi.GetMethod.IsPublic);
            var sb = new StringBuilder();

            sb.Append("?");

            foreach (var propertyInfo in properties)
            {
                sb.AppendFormat("{0}={1}&", propertyInfo.Name, Uri.EscapeDataString(Convert.ToString(propertyInfo.GetValue(obj, new object[0]))));
            }

            // remove trailing '&'
            sb.Remove(sb.Length - 1, 1);

            return sb.ToString();
        }
    }
}
