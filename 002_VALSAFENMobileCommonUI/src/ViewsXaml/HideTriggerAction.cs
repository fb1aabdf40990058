/*
 * A trigger action that turns the navigation bar back on for whichever registration view instances
 * exist when it fires; the element that fired it is not used.
 */
using VALSAFEN.Mobile.Common.UI.ViewsXaml.Registration;

namespace VALSAFEN.Mobile.Common.UI.ViewsXaml
{
	using Xamarin.Forms;

    /// <summary>
    /// Class HideTriggerAction.
    /// </summary>
    /// <seealso cref="Xamarin.Forms.TriggerAction{T}" />
    public class HideTriggerAction : TriggerAction<VisualElement>
	{
	    public HideTriggerAction()
	    {
	    }

        /// <summary>
        /// Invokes the specified visual.
        /// </summary>
        /// <param name="visual">The visual.</param>
        protected override void Invoke(VisualElement visual)
		{
			// Each generic form keeps its own static Instance, so both are set, and `?.` skips any
			// registration view not yet created.
			BaseRegistrationView<ViewModels.Registration.SimpleRegistrationViewModel>.Instance?.SetValue(NavigationPage.HasNavigationBarProperty, true);
			BaseRegistrationView<ViewModels.Registration.RegistrationViewModel>.Instance?.SetValue(NavigationPage.HasNavigationBarProperty, true);
		}
	}
}
