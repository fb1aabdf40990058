/*
 * Shows a full-screen status page that has a central message, a bottom hint and a gear image, and
 * it can pulse the hint's opacity. The constructor sets up the background-execution texts and
 * builds the fade animation. StartAnimation runs the animation on the bottom label under the name
 * "loop" and repeats it while `_isRunning` stays true. StopAnimation only clears that flag, so the
 * pulse stops at the end of the current cycle.
 */
using Xamarin.Forms;
using VALSAFEN.Mobile.Common.Enums;
using VALSAFEN.Mobile.Common.Extensions;
using XLabs.Forms.Controls;
using Xamarin.Forms.Xaml;

namespace VALSAFEN.Mobile.Common.UI.ViewsXaml
{
	[XamlCompilation ( XamlCompilationOptions.Compile )]
	public partial class BackgroundPage : ContentPage
	{
		private readonly        Animation                        _storyBoard;
		public  bool                                             _isRunning;
		private TranslateExtension                               _translateExtension = new TranslateExtension();
		
		public BackgroundPage ()
		{
			InitializeComponent ();
			
			SetPageType(PageMessage.BackgroundExecution);
			
			// The first half fades from 0.1 to 1.0 and the second half fades back to 0.1, so the
			// 2000 ms cycle is 1000 ms up and 1000 ms down.
			_storyBoard = new Animation
			              {
				              {     0.0, 0.5,
					              new Animation ( v => _bottomMessage.Opacity = v, 0.1, 1.0, Easing.Linear )
				              },

				              {
					              0.5, 1.0,
					              new Animation ( v => _bottomMessage.Opacity = v, 1.0, 0.1, Easing.Linear )
				              }
			              };
		}

		public void SetPageType ( PageMessage message )
		{
			_centralMessage.Text   = _translateExtension.Translate ( message.ToString () );
			// Any message other than BackgroundExecution gets the "PressHomeButton" hint and also
			// hides the gear.
			_bottomMessage.Text    = message == PageMessage.BackgroundExecution ? _translateExtension.Translate ( "BackgroundHint" ) : _translateExtension.Translate ( "PressHomeButton" );
			_imageGear.IsVisible   = message == PageMessage.BackgroundExecution;
		}

		public void StartAnimation ()
		{
			_isRunning = true;
			// This runs at 16 ms per frame. The repeat callback reads `_isRunning` at the end of
			// each cycle, so the loop continues only while the flag is true.
			_storyBoard.Commit ( _bottomMessage
			                   , "loop"
			                   , 16
			                   , 2000
			                   , Easing.Linear
			                   , ( v, c ) => { }
			                   , () => _isRunning );
		}

		public void StopAnimation ()
		{
			_isRunning = false;
		}
	}
}
