/*
 * Defines the UI callbacks the client needs: a username prompt answered through a callback, QR
 * code windows opened and closed by session id, message and error display, text input returned as
 * a response envelope, and setting the description and tunnel service address.
 */
using System.Threading.Tasks;
using Obvino.Models.Http;

namespace Obvino.Common.Client.UI;

public interface IUserInteraction
{
    void ShowUsernameWindow(System.Action<string> continueWithUsername);
    void ShowQrCodeWindow(string sessionId, string qrString);
    Task ShowQrCodeWindowAsync(string sessionId, string qrString);
    void HideQrCodeWindow(string sessionId);
    
    /// <summary>
    /// status display that no interaction is required on
    /// </summary>
    void ShowMessageWindow(string title);
    void ShowMessage(string message);
    void ShowError(string message);
    Task<HttpResponseModel<StringResponse>> GetUserInputAsync(string inputContext);
    void HideMessageWindow();

    void SetDescription(string title, string subtitle);
    void SetTunnelServiceUri(string tunnelServiceUri);
}
