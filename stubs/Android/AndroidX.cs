// Stands in for the AndroidX libraries (AppCompat, Core) as the app calls them; permission state is
// kept by the stand-in OS (Os, in Phone.cs).
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : Activity
    {
    }

    public static class AppCompatDelegate
    {
        public static bool CompatVectorFromResourcesEnabled { get; set; }
    }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static Permission CheckSelfPermission(Context context, string permission)
        {
            lock (Os.GrantedPermissions) return Os.GrantedPermissions.Contains(permission) ? Permission.Granted : Permission.Denied;
        }
    }
}

namespace AndroidX.Core.App
{
    public static class ActivityCompat
    {
        /// <summary>Asks the user; the stand-in's user allows, and the activity gets the result on the main thread.</summary>
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            lock (Os.GrantedPermissions)
            {
                foreach (var p in permissions)
                    Os.GrantedPermissions.Add(p);
            }
            Os.RunOnMain(() => activity.OnRequestPermissionsResult(requestCode, permissions, permissions.Select(_ => Permission.Granted).ToArray()));
        }
    }
}
