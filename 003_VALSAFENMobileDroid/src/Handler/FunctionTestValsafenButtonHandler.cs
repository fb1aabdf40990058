/*
 * Long-tap button handler for the red-button function test. It uses the same timer and sound
 * services and marks the test passed after the base touch-up handling.
 */
using VALSAFEN.Mobile.Common.Service;
using VALSAFEN.Mobile.Common.UI.Controls;
using VALSAFEN.Mobile.Droid.FunctionTest;
using VALSAFEN.Mobile.Droid.Services;

namespace VALSAFEN.Mobile.Droid.Handler
{
	public class FunctionTestValsafenButtonHandler : ButtonLongTapHandler
	{
		public FunctionTestValsafenButtonHandler() : base(
			new DroidTimerService(),
			new SoundPlayerBuilder(
				DroidSoundPlayManager.Instance,
				DroidRingtoneService.Instance,
				AudioDeviceManager.Instance)
			)
		{
		}

		protected override void TouchUpHandler()
		{
			base.TouchUpHandler();

			RedButtonFunctionTest.TestPassed();
		}
	}
}
