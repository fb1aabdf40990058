// Stands in for Android's Java bridge (Mono.Android: Java.Lang, Java.IO, Java.Net, Java.Util): plain .NET objects, HTTP over
// HttpClient.
using System;
using System.Linq;
using System.Net.Http;

namespace Java.Lang
{
    /// <summary>Base of every Android object; boxes the primitive values Android passes as objects.</summary>
    public class Object : IDisposable
    {
        internal object Value;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing) { }

        public override string ToString() => Value?.ToString() ?? base.ToString();

        public static implicit operator Object(bool value) => new Object { Value = value };

        public static implicit operator Object(string value) => value == null ? null : new Object { Value = value };

        public static explicit operator bool(Object value) => (bool)value.Value;
    }

    /// <summary>The Java class of a .NET type.</summary>
    public class Class : Object
    {
        internal System.Type Type;

        public static Class FromType(System.Type type) => new Class { Type = type };
    }

    public class Exception : System.Exception
    {
        public Exception(string message, System.Exception inner = null) : base(message, inner) { }
    }

}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path)
        {
            AbsolutePath = System.IO.Path.GetFullPath(path);
            System.IO.Directory.CreateDirectory(AbsolutePath);
        }

        public string AbsolutePath { get; }
    }

    public class IOException : Java.Lang.Exception
    {
        public IOException(string message, System.Exception inner) : base(message, inner) { }
    }
}

namespace Java.Net
{
    public class URL : Java.Lang.Object
    {
        readonly Uri _uri;

        public URL(string spec) => _uri = new Uri(spec);

        public URLConnection OpenConnection() => new HttpURLConnection(_uri);
    }

    public class URLConnection : Java.Lang.Object
    {
        /// <summary>Milliseconds; 0, Java's default, waits for ever.</summary>
        public int ConnectTimeout { get; set; }

        /// <summary>Milliseconds the answer may take; 0, Java's default, waits for ever.</summary>
        public int ReadTimeout { get; set; }
    }

    /// <summary>
    /// A GET over HttpClient; network failures and timeouts surface as Java IOExceptions, as on Android. The
    /// phone's hosts setting (a DNS override) may point a host name at another server.
    /// </summary>
    public class HttpURLConnection : URLConnection
    {
        readonly Uri _uri;

        internal HttpURLConnection(Uri uri) => _uri = Hosts.Resolve(uri);

        static TimeSpan timeout(int ms) => ms > 0 ? TimeSpan.FromMilliseconds(ms) : System.Threading.Timeout.InfiniteTimeSpan;

        public Java.Lang.Object GetContent()
        {
            try
            {
                using var client = new HttpClient(new SocketsHttpHandler { ConnectTimeout = timeout(ConnectTimeout) }) { Timeout = timeout(ReadTimeout) };
                using var response = client.GetAsync(_uri).GetAwaiter().GetResult();
                return response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            }
            catch (System.Exception e) when (e is HttpRequestException || e is System.Threading.Tasks.TaskCanceledException)
            {
                throw new Java.IO.IOException(e.Message, e);
            }
        }

        public void Disconnect() { }
    }
}

namespace Java.Net
{
    /// <summary>
    /// The phone's hosts setting: the file ANDROID_HOSTS names (else "hosts" beside the app), read at each
    /// connection. A line "http://127.0.0.1:5080 www.example.org" sends that host's requests to that server
    /// (plain HTTP, the same path); "#" begins a comment.
    /// </summary>
    static class Hosts
    {
        internal static Uri Resolve(Uri uri)
        {
            var path = Environment.GetEnvironmentVariable("ANDROID_HOSTS") ?? System.IO.Path.Combine(AppContext.BaseDirectory, "hosts");
            if (!System.IO.File.Exists(path))
                return uri;
            foreach (var line in System.IO.File.ReadAllLines(path))
            {
                var words = line.Split('#')[0].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (words.Skip(1).Contains(uri.Host, StringComparer.OrdinalIgnoreCase))
                    return new Uri(new Uri(words[0]), uri.PathAndQuery);
            }
            return uri;
        }
    }
}

namespace Java.Util
{
    /// <summary>A UUID, as GATT names services, characteristics and descriptors.</summary>
    public sealed class UUID : Java.Lang.Object
    {
        readonly Guid _uuid;

        UUID(Guid uuid) => _uuid = uuid;

        public static UUID FromString(string uuid) => new UUID(Guid.Parse(uuid));

        public override bool Equals(object obj) => obj is UUID other && other._uuid == _uuid;

        public override int GetHashCode() => _uuid.GetHashCode();

        public override string ToString() => _uuid.ToString();
    }
}
