namespace VALSAFEN.Mobile.Common.Models.Notifications
{
    /// <summary>
    /// Texts for a dialog with accept and decline buttons.
    /// </summary>
    public class DialogData
    {
        public string Title { get; set; }
        
        public string Message { get; set; }
        
        public string AcceptBtnCaption { get; set; }
        
        public string DeclineBtnCaption { get; set; }

        /// <summary>
        /// The server's confirmation request the answer goes to.
        /// </summary>
        public string ConfirmationId { get; set; }
    }
}
