using System;
using System.Net;
using System.Xml.Linq;
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;

namespace VALSAFEN.Mobile.Common.Extensions
{
    /// <summary>
    /// Small extension methods shared by the app.
    /// </summary>
    public static class CommonExtensions
    {
        /// <summary>
        /// Milliseconds since 1970-01-01 UTC; a local or unspecified time is taken as local.
        /// </summary>
        public static long ToUnixTimeMilliseconds(this DateTime dateTime)
        {
            return new DateTimeOffset(dateTime.ToUniversalTime()).ToUnixTimeMilliseconds();
        }

        /// <summary>
        /// The UTC time of Unix milliseconds.
        /// </summary>
        public static DateTime ToUnixTime(this long unixTimeMilliseconds)
        {
            return DateTimeOffset.FromUnixTimeMilliseconds(unixTimeMilliseconds).UtcDateTime;
        }

        /// <summary>
        /// The first WebException in the chain of inner exceptions, or null (also for a null exception).
        /// </summary>
        public static WebException RetreiveWebException(this Exception exception)
        {
            while (exception != null)
            {
                if (exception is WebException webException)
                    return webException;
                exception = exception.InnerException;
            }
            return null;
        }

        /// <summary>
        /// The attribute's value, or null when it is absent.
        /// </summary>
        public static string Attr(this XElement element, string name)
        {
            return element.Attribute(name)?.Value;
        }

        public static bool IsEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }

        /// <summary>
        /// The exception with its inner exceptions and stack trace, for logs.
        /// </summary>
        public static string ToStr(this Exception exception)
        {
            return exception?.ToString() ?? string.Empty;
        }

        /// <summary>
        /// A value stored as JSON; the default when the key is absent or unreadable.
        /// </summary>
        public static T GetDeserialized<T>(this ISettings settings, string key, T defaultValue)
        {
            var json = settings.GetValueOrDefault(key, (string)null);
            if (string.IsNullOrEmpty(json))
                return defaultValue;
            try
            {
                var value = JsonConvert.DeserializeObject<T>(json);
                return value == null ? defaultValue : value;
            }
            catch (JsonException)
            {
                return defaultValue;
            }
        }

        public static void SetWithSerializing<T>(this ISettings settings, string key, T value)
        {
            settings.AddOrUpdateValue(key, JsonConvert.SerializeObject(value));
        }
    }
}
