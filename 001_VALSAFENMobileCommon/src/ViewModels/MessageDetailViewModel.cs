using System;
using System.Text.RegularExpressions;
using System.Windows.Input;
using VALSAFEN.Mobile.Common.Enums;
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.ViewModels
{
    /// <summary>
    /// One message: its title, kind, sender, send time and text. The first web address in the
    /// text is shown as a link that opens in the browser.
    /// </summary>
    public class MessageDetailViewModel : BaseViewModel
    {
        private static readonly Regex _Link = new Regex(@"https?://\S+");

        public MessageDetailViewModel()
        {
            HyperlinkCommand = new Command<string>(url => Device.OpenUri(new Uri(url)));
        }

        public ICommand HyperlinkCommand { get; }

        public string Title { get; private set; }

        public MessageType Type { get; private set; }

        public string From { get; private set; }

        public string SendDateTime { get; private set; }

        public string Message { get; private set; }

        public bool IsLink => MessageLink != null;

        /// <summary>
        /// The text before the link, the link and the text after it.
        /// </summary>
        public string MessagePart1 { get; private set; }

        public string MessageLink { get; private set; }

        public string MessagePart2 { get; private set; }

        public void Init(MessageItemViewModel item)
        {
            Title = item.Title;
            Type = item.Type;
            From = item.From;
            SendDateTime = item.SendDateTime;
            Message = item.Message;
            var link = _Link.Match(Message ?? string.Empty);
            MessagePart1 = link.Success ? Message.Substring(0, link.Index) : null;
            MessageLink = link.Success ? link.Value : null;
            MessagePart2 = link.Success ? Message.Substring(link.Index + link.Length) : null;
            NotifyPropertyChanged(string.Empty);
        }
    }
}
