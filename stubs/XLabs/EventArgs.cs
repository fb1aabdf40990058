// Stand-in for XLabs' generic EventArgs (XLabs is not served by NuGet).
namespace XLabs
{
    /// <summary>
    /// Event arguments carrying one value.
    /// </summary>
    public class EventArgs<T> : System.EventArgs
    {
        public EventArgs(T value)
        {
            Value = value;
        }

        public T Value { get; }
    }
}
