/*
 * Declares a ListView subclass that adds no members or behaviour.
 */
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.UI.Controls
{
	public class SoundListView : ListView
	{
		public SoundListView()
		{
		}
	}
}
