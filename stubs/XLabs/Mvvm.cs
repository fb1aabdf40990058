// Stand-in for XLabs.Forms.Mvvm (XLabs is not served by NuGet): view models, the base page and the
// view factory that pairs each view with its view model, written from the app's calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;
using XLabs.Ioc;

namespace XLabs.Forms.Mvvm
{
    /// <summary>
    /// What the view factory needs of a view model.
    /// </summary>
    public interface IViewModel : INotifyPropertyChanged
    {
        ViewModelNavigation Navigation { get; set; }

        void OnViewAppearing();

        void OnViewDisappearing();
    }

    /// <summary>
    /// Base of all view models: change notification, busy flag and navigation.
    /// </summary>
    public class ViewModel : IViewModel
    {
        private bool _isBusy;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Navigation of the page this view model was last paired with by <see cref="ViewFactory"/>.
        /// </summary>
        public ViewModelNavigation Navigation { get; set; }

        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }

        /// <summary>
        /// Called when the paired page appears.
        /// </summary>
        public virtual void OnViewAppearing()
        {
        }

        /// <summary>
        /// Called when the paired page disappears.
        /// </summary>
        public virtual void OnViewDisappearing()
        {
        }

        protected virtual void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void NotifyPropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            NotifyPropertyChanged(((MemberExpression)propertyExpression.Body).Member.Name);
        }

        /// <summary>
        /// Stores the value and notifies when it differs from the current one.
        /// </summary>
        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
            {
                return false;
            }

            storage = value;
            NotifyPropertyChanged(propertyName);
            return true;
        }
    }

    /// <summary>
    /// Base page of the views paired with view models.
    /// </summary>
    public class BaseView : ContentPage
    {
    }

    /// <summary>
    /// The navigation of a view model's page.
    /// </summary>
    public class ViewModelNavigation
    {
        private readonly INavigation _navigation;

        public ViewModelNavigation(INavigation navigation)
        {
            _navigation = navigation;
        }

        public Task PopToRootAsync(bool animated)
        {
            return _navigation.PopToRootAsync(animated);
        }

        /// <summary>
        /// Pushes the page paired with the view model (see <see cref="ViewFactory"/>), after the
        /// initialiser has prepared its view model.
        /// </summary>
        public Task PushAsync<TViewModel>(Action<TViewModel, Page> initialiser = null, bool animated = true) where TViewModel : class, IViewModel
        {
            var page = (Page)ViewFactory.CreatePage(typeof(TViewModel));
            initialiser?.Invoke((TViewModel)page.BindingContext, page);
            return _navigation.PushAsync(page, animated);
        }
    }

    /// <summary>
    /// Pairs views with view models and builds a view with its view model as binding context.
    /// </summary>
    public static class ViewFactory
    {
        private static readonly Dictionary<Type, Type> _viewTypes = new Dictionary<Type, Type>();

        /// <summary>
        /// Pairs the view with the view model and registers the view model with the container, so that
        /// its constructor gets its services; a registration the app made (a singleton) is kept.
        /// </summary>
        public static void Register<TView, TViewModel>() where TView : class where TViewModel : class, IViewModel
        {
            _viewTypes[typeof(TViewModel)] = typeof(TView);

            var container = Resolver.IsSet && !Resolver.IsRegistered<TViewModel>() ? Resolver.Resolve<IDependencyContainer>() : null;
            container?.Register<TViewModel, TViewModel>();
        }

        public static TPage CreatePage<TViewModel, TPage>() where TViewModel : class, IViewModel where TPage : VisualElement
        {
            return (TPage)CreatePage(typeof(TViewModel));
        }

        /// <summary>
        /// Builds the view paired with the view model type; the view model comes from the resolver (or its
        /// parameterless constructor) and follows the page's appearing and disappearing.
        /// </summary>
        public static VisualElement CreatePage(Type viewModelType)
        {
            if (!_viewTypes.TryGetValue(viewModelType, out var viewType))
            {
                throw new InvalidOperationException("No view registered for " + viewModelType.FullName);
            }

            var view = (VisualElement)Activator.CreateInstance(viewType);
            var viewModel = (IViewModel)((Resolver.IsSet ? Resolver.Resolve(viewModelType) : null) ?? Activator.CreateInstance(viewModelType));

            viewModel.Navigation = new ViewModelNavigation(view.Navigation);
            view.BindingContext = viewModel;

            if (view is Page page)
            {
                page.Appearing += (s, e) => viewModel.OnViewAppearing();
                page.Disappearing += (s, e) => viewModel.OnViewDisappearing();
            }

            return view;
        }
    }
}
