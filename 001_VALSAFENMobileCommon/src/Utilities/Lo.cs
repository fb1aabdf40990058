/*
 * Static logging facade. Every call is dropped until the XLabs resolver is set; after that, calls
 * go to an ILogger resolved once through Ioc and cached by the Lazy.
 */
using System;
using XLabs.Ioc;

namespace VALSAFEN.Mobile.Common.Utilities
{
    public static class Lo
    {
        private const string _AppCenterTag = "AppCenter";

        /// <summary>
        /// Resolved on the first logged call after the resolver is set, then reused for all later
        /// calls.
        /// </summary>
        private static Lazy<ILogger> _logger = new Lazy<ILogger>(Ioc.Resolve<ILogger>);

        /// <summary>
        /// Checked before _logger.Value is touched, so resolution is only tried once a resolver
        /// exists. Otherwise the Lazy could cache a failed resolve.
        /// </summary>
        private static bool isLoggerReady => Resolver.IsSet;

        [JetBrains.Annotations.StringFormatMethod("template")]
        public static void Error(string tag, Exception exception, string template, params object[] args)
        {
            if (isLoggerReady)
            {
                _logger.Value.Error(tag, exception, template, args);
            }
        }

        [JetBrains.Annotations.StringFormatMethod("template")]
        public static void Error(string tag, string template, params object[] args)
        {
            if (isLoggerReady)
            {
                _logger.Value.Error(tag, template, args);
            }
        }

        [JetBrains.Annotations.StringFormatMethod("template")]
        public static void Info(string tag, string template, params object[] args)
        {
            if (isLoggerReady)
            {
                _logger.Value.Info(tag, template, args);
            }
        }

        [JetBrains.Annotations.StringFormatMethod("template")]
        public static void Warn(string tag, string template, params object[] args)
        {
            if (isLoggerReady)
            {
                _logger.Value.Warn(tag, template, args);
            }
        }

        [JetBrains.Annotations.StringFormatMethod("template")]
        public static void Debug(string tag, string template, params object[] args)
        {
            if (isLoggerReady)
            {
                _logger.Value.Debug(tag, template, args);
            }
        }

        [JetBrains.Annotations.StringFormatMethod("template")]
        public static void Trace(string tag, string template, params object[] args)
        {
            if (isLoggerReady)
            {
                _logger.Value.Trace(tag, template, args);
            }
        }

        /// <summary>
        /// A message for the app's crash and analytics reports (tag AppCenter in the log).
        /// </summary>
        public static void TraceAppCenter(string message)
        {
            // The message goes in as an argument to "{0}", so braces inside it are not read as
            // format placeholders.
            Info(_AppCenterTag, "{0}", message);
        }

        public static void TraceAppCenter(Exception exception)
        {
            // Logs the exception object together with its Message at Error level under the same
            // tag. A null exception throws when Message is read.
            Error(_AppCenterTag, exception, "{0}", exception.Message);
        }
    }
}
