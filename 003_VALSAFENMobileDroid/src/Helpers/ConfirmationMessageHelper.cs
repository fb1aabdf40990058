using System;
using System.Threading.Tasks;
using VALSAFEN.Mobile.Common;
using VALSAFEN.Mobile.Common.Configuration;
using VALSAFEN.Mobile.Common.Models.Notifications;
using VALSAFEN.Mobile.Common.Service.Interfaces;
using VALSAFEN.Mobile.Common.Utilities;

namespace VALSAFEN.Mobile.Droid
{
    /// <summary>
    /// Sends the user's answer to the pending server confirmation.
    /// </summary>
    public static class ConfirmationMessageHelper
    {
        private const string _Tag = nameof(ConfirmationMessageHelper);

        /// <summary>
        /// The pending id is cleared once the server has taken the answer.
        /// </summary>
        public static async Task SendAnswer(ConfirmationOption option)
        {
            var confirmationId = Config.Application.ConfirmationNotificationId;

            try
            {
                if (await Ioc.Resolve<IAuthService>().Confirm(confirmationId, option))
                {
                    Config.Application.ConfirmationNotificationId = null;
                }
            }
            catch (Exception e)
            {
                Lo.Error(_Tag, e, "SendAnswer {0} {1}", confirmationId, option);
            }
        }
    }
}
