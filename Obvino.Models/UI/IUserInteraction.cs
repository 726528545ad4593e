/*
 * Callbacks that client code uses to reach the user: a username prompt answered through a
 * continuation, QR code windows keyed by session id, messages and errors, and awaited free-text
 * input returned in a response that carries a status.
 */
using System;
using System.Threading.Tasks;
using Obvino.Models.Http;

namespace Obvino.Models.UI
{
    public interface IUserInteraction
    {
        void ShowUsernameWindow(Action<string> continueWithUsername);
        void ShowQrCodeWindow(string sessionId, string qrString);
        Task ShowQrCodeWindowAsync(string sessionId, string qrString);
        void HideQrCodeWindow(string sessionId);
        void ShowMessageWindow(string title);
        void ShowMessage(string message);
        void ShowError(string message);
        Task<HttpResponseModel<StringResponse>> GetUserInputAsync(string inputContext);
        void HideMessageWindow();
    }
}
