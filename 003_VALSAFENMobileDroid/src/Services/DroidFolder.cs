using Android.App;
using PCLStorage;

namespace VALSAFEN.Mobile.Droid.Services
{
    /// <summary>
    /// The app's private files folder (Context.FilesDir), where the log files are kept.
    /// </summary>
    public class DroidFolder : FileSystemFolder
    {
        public static DroidFolder Instance { get; } = new DroidFolder();

        private DroidFolder() : base(Application.Context.FilesDir.AbsolutePath)
        {
        }
    }
}
