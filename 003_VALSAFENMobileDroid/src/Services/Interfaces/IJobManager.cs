/*
 * Contract with one operation that refreshes the app-running job.
 */
namespace VALSAFEN.Mobile.Droid.Services.Interfaces
{
	public interface IJobManager
	{
		void RefreshAppRunningJob();
	}
}
