/*
 * Stores and reads an auth token under one fixed header key. SetAuthToken rejects a null or empty
 * token. GetAuthToken matches the key exactly and returns the first value of the first match, or
 * null when no key matches.
 */
using System.Net;
using System.Collections.Generic;
using System;
using System.Linq;

namespace Fendemex.SOne.Core
{
    public static class HttpHeadersExtensions
    {
        private const string _AuthTokenHeadersKey = "AuthTokenHeadersKey";

        public static void SetAuthToken(this WebHeaderCollection headers, string token)
        {
            if (string.IsNullOrEmpty(token))
            {
                throw new ArgumentNullException("token", "Token should have a value.");
            }

            headers[_AuthTokenHeadersKey] = token;
        }

        public static string GetAuthToken(this IEnumerable<KeyValuePair<string, IEnumerable<string>>> headers)
        {
            var result =
                headers.Where(x => x.Key == _AuthTokenHeadersKey).ToList();

            if (!result.Any())
                return null;

            // A matching key with no values also yields null.
            var token = result.First().Value.FirstOrDefault();

            return token;
        }
    }
}
