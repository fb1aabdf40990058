using System;
using System.Windows.Input;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Service;
using Xamarin.Forms;

namespace VALSAFEN.Mobile.Common.ViewModels
{
    /// <summary>
    /// The local log that FileService keeps (the general or the error log): switched on here for a
    /// day, shown and cleared.
    /// </summary>
    public class LogViewModel : BaseViewModel
    {
        private static readonly TimeSpan _LocalLogTime = TimeSpan.FromDays(1);

        private readonly IFileService _fileService;
        private bool _isErrorLog;

        public LogViewModel(IFileService fileService)
        {
            _fileService = fileService;
            ClearCommand = new Command(async () =>
            {
                await _fileService.Clear();
                NotifyPropertyChanged(nameof(Log));
            });
        }

        public ICommand ClearCommand { get; }

        public string Log => _fileService.Read(IsErrorLog);

        public bool IsErrorLog
        {
            get => _isErrorLog;
            set
            {
                SetProperty(ref _isErrorLog, value);
                NotifyPropertyChanged(nameof(Log));
            }
        }

        /// <summary>
        /// FileService writes only while this is on and its time has not run out.
        /// </summary>
        public bool IsLogLocal
        {
            get => Config.Application.IsLogLocal && Config.Application.LogTimeout > DateTime.Now;
            set
            {
                Config.Application.LogTimeout = DateTime.Now.Add(_LocalLogTime);
                Config.Application.IsLogLocal = value;
                NotifyPropertyChanged();
            }
        }

        public override void OnViewAppearing()
        {
            base.OnViewAppearing();
            NotifyPropertyChanged(nameof(Log));
            NotifyPropertyChanged(nameof(IsLogLocal));
        }
    }
}
