/*
 * Checks whether the internet is reachable by running an Android AsyncTask that opens an HTTP
 * connection to the configured ping address on a background thread, then awaits its boolean
 * result. If the caller asks for it, the result is passed on as Online or Offline to a network
 * state listener resolved from the IoC container, when one is registered.
 */
using Android.OS;
using VALSAFEN.Mobile.Common;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.UI;
using VALSAFEN.Mobile.Common.Utilities;
using System.Threading.Tasks;

namespace VALSAFEN.Mobile.Droid
{
    public class ConnectionChecker : IConnectionChecker
    {
        //https://stackoverflow.com/questions/4086127/checking-for-internet-connection-from-a-imageview-android
        public async Task<bool> IsReachable(bool handle)
        {
            var task = new ConnectionCheckAsyncTask();
            task.Execute();
            // The task's result comes back as a Java object, and the explicit cast unwraps the
            // boolean that DoInBackground produced.
            var callResult = (bool)await task.GetAsync();
            if (handle)
            {
                HandleInetConnectionState(callResult);
            }
            return callResult;
        }

        private class ConnectionCheckAsyncTask : AsyncTask
        {
            /// <summary>
            /// Used for both the connect and the read timeout, so a slow host can take about ten
            /// seconds to connect plus ten more to read.
            /// </summary>
            private const int _TimeoutMs = 10 * 1000;

            private bool isInternetReachable()
            {
                Java.Net.HttpURLConnection urlc = null;
                try
                {
                    // The host counts as reachable only if GetContent completes; any Java
                    // exception, such as a malformed address, a timeout or an IO failure, is
                    // reported as unreachable.
                    urlc = (Java.Net.HttpURLConnection)new Java.Net.URL(Customizations.Instance.PingAddress).OpenConnection();
                    urlc.ConnectTimeout = _TimeoutMs;
                    urlc.ReadTimeout = _TimeoutMs;
                    urlc.GetContent();
                }
                catch (Java.Lang.Exception)
                {
                    return false;
                }
                finally
                {
                    // Runs on both the success and the failure path, so the connection is released
                    // before either result is returned.
                    if (urlc != null)
                    {
                        urlc.Disconnect();
                    }
                    urlc?.Dispose();
                }

                return true;
            }

            protected override Java.Lang.Object DoInBackground(params Java.Lang.Object[] @params)
            {
                // Runs on the background thread, and the bool is implicitly converted to the Java
                // object that AsyncTask hands back.
                var result = isInternetReachable();
                Lo.Info("Ping", $"DoInBackground {result}");
                return result;
            }
        }

        public void HandleInetConnectionState(bool isReacheble)
        {
            Ioc.Resolve<Common.Service.Interfaces.INetworkStateListener>()?.NetworkStateChanged(isReacheble ? NetworkState.Online : NetworkState.Offline);
        }
    }
}
