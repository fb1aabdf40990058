using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using VALSAFEN.Mobile.Common.Server.Proxies;
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.ViewModels
{
    /// <summary>
    /// The messages screen: the user's messages, read from the server each time it appears and
    /// shown a page of twenty at a time (the load button adds the next page). A tapped message
    /// opens its details.
    /// </summary>
    public class MessageViewModel : BaseViewModel
    {
        private const int _PageSize = 20;

        private readonly IMessageProxy _messageProxy;

        public MessageViewModel(IMessageProxy messageProxy)
        {
            _messageProxy = messageProxy;
            LoadMoreCommand = new Command(() => show(CurrentCount + _PageSize));
        }

        /// <summary>
        /// The shown messages changed: the view hides its load button.
        /// </summary>
        public event EventHandler OnRefresh;

        public ICommand LoadMoreCommand { get; }

        public List<MessageItemViewModel> AllMessages { get; private set; } = new List<MessageItemViewModel>();

        public ObservableCollection<MessageItemViewModel> Messages { get; } = new ObservableCollection<MessageItemViewModel>();

        public int CurrentCount => Messages.Count;

        public override async void OnViewAppearing()
        {
            base.OnViewAppearing();
            await LoadMessages();
        }

        /// <summary>
        /// A failed call keeps the messages shown.
        /// </summary>
        public async Task LoadMessages()
        {
            var messages = await _messageProxy.GetMessages();
            if (messages != null)
            {
                AllMessages = messages.Select(m => new MessageItemViewModel(m)).ToList();
                Messages.Clear();
                show(_PageSize);
            }
        }

        public void OpenDetailView(MessageItemViewModel item)
        {
            Navigation.PushAsync<MessageDetailViewModel>((viewModel, page) => viewModel.Init(item));
        }

        private void show(int count)
        {
            foreach (var message in AllMessages.Skip(CurrentCount).Take(count - CurrentCount))
            {
                Messages.Add(message);
            }

            OnRefresh?.Invoke(this, EventArgs.Empty);
        }
    }
}
