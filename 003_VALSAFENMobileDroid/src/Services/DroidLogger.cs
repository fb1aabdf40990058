/*
 * Sends every entry to Android logcat and, through the file service, to the log files, formatting
 * the template with its arguments first. All levels share one path through write, which receives
 * the matching logcat method as a delegate. Only the Error overload that takes an exception builds
 * its own line. The Info overload without a tag falls back to the app-wide tag.
 */
using System;
using Android.Util;
using VALSAFEN.Mobile.Common.Service;
using VALSAFEN.Mobile.Common.Utilities;

namespace VALSAFEN.Mobile.Droid.Services
{
    /// <summary>
    /// Writes every entry to logcat and to the log files of the file service.
    /// </summary>
    public class DroidLogger : ILogger
    {
        private const string _Tag = "VALSAFEN";
        private readonly IFileService _fileService;

        public DroidLogger(IFileService fileService)
        {
            _fileService = fileService;
        }

        public void Error(string tag, Exception exception, string template, params object[] args)
        {
            var text = format(template, args);
            // The exception's text follows the message after a space. A null exception adds
            // nothing, because string concatenation treats null as empty.
            Log.Error(tag, text + " " + exception);
            _fileService.Write("Error", tag, text, exception);
        }

        public void Error(string tag, string template, params object[] args) => write("Error", tag, template, args, Log.Error);

        public void Info(string template, params object[] args) => write("Info", _Tag, template, args, Log.Info);

        public void Info(string tag, string template, params object[] args) => write("Info", tag, template, args, Log.Info);

        public void Warn(string tag, string template, params object[] args) => write("Warn", tag, template, args, Log.Warn);

        public void Debug(string tag, string template, params object[] args) => write("Debug", tag, template, args, Log.Debug);

        public void Trace(string tag, string template, params object[] args) => write("Trace", tag, template, args, Log.Verbose);

        /// <summary>
        /// logcat is the Log method for the level, for example Log.Verbose for Trace. Its int
        /// result is ignored.
        /// </summary>
        private void write(string level, string tag, string template, object[] args, Func<string, string, int> logcat)
        {
            var text = format(template, args);
            logcat(tag, text);
            _fileService.Write(level, tag, text);
        }

        /// <summary>
        /// Templates come with or without arguments; without, the text is taken as it is.
        /// </summary>
        private static string format(string template, object[] args)
        {
            // Without arguments, braces in the template stay as written. With arguments, a
            // placeholder index beyond the argument count makes string.Format throw
            // FormatException.
            return args == null || args.Length == 0 ? template : string.Format(template, args);
        }
    }
}
