/*
 * Base view for a given view-model type that exposes the binding context as that type and clears
 * toolbar items each time the view appears.
 */
using XLabs.Forms.Mvvm;
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.UI.ViewsXaml
{
    public class BaseView<TModel> : XLabs.Forms.Mvvm.BaseView where TModel : XLabs.Forms.Mvvm.ViewModel
    {
        public TModel ViewModel
        {
            get
            {
                // A null context gives null, and a context of another type throws on the cast.
                return (BindingContext != null) ? (TModel) BindingContext : default (TModel);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            ToolbarItems.Clear();
        }
    }
}
