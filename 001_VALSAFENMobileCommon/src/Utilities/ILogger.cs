/*
 * Declares a levelled logger from Error to Trace. Each call takes a template and params args. Most
 * calls also take a tag, Error has an extra overload with an exception, and Info has a form
 * without a tag.
 */
namespace VALSAFEN.Mobile.Common.Utilities
{
    public interface ILogger
    {
        void Error(string tag, System.Exception exception, string template, params object[] args);

        void Error(string tag, string template, params object[] args);

        /// <summary>
        /// With two string arguments, C# overload resolution prefers the tagged Info below, so
        /// Info("a", "b") treats "a" as the tag and "b" as the template.
        /// </summary>
        void Info(string template, params object[] args);

        void Info(string tag, string template, params object[] args);

        void Warn(string tag, string template, params object[] args);

        void Debug(string tag, string template, params object[] args);

        void Trace(string tag, string template, params object[] args);
    }
}
