using Obvino.Common.Proto.Crypto;
using Obvino.Models.Http;
using Obvino.Proto.Zenvafen;
using Obvino.Proto.Zenvafen.Api;
using System.Threading.Tasks;

namespace Zenvafen.Client.Context
{
    /// <summary>
    /// The key commands of the context (the rest of the class is in ClientContext.cs): wrap,
    /// unwrap and reseal a key through the mobile app.
    /// </summary>
    public partial class ClientContext
    {
        /// <summary>
        /// Builds a single-item request. An empty id is used for the one-key overloads.
        /// </summary>
        public WrapKeyRequest GetWrapKeyRequest(string id, CryptoKey unwrappedDek, AssociatedDataDek associatedDataSource)
        {
            var request = new WrapKeyRequest();
            {
                var reqItem = WrapKeyRequestItem.Create(id, unwrappedDek, associatedDataSource);
                request.Items.Add(reqItem);
            }

            return request;
        }

        /// <summary>
        /// Wrap key
        /// </summary>
        /// <param name="unwrappedDek"></param>
        /// <param name="associatedDataSource"></param>
        /// <returns></returns>
        public async Task<HttpResponseModel<WrapKeyResponse>> WrapKeyAsync(CryptoKey unwrappedDek, AssociatedDataDek associatedDataSource)
        {
            var request = GetWrapKeyRequest(string.Empty, unwrappedDek, associatedDataSource);

            return await WrapKeyAsync(request);
        }

        public async Task<HttpResponseModel<WrapKeyResponse>> WrapKeyAsync(WrapKeyRequest request)
        {
            // Issue QR command and get back the response
            var respQrCommand = await ExecuteQrCommandAsync("wrapkey", request);
            // Only the message text is carried over from the failed response.
            if (!respQrCommand.IsSuccess())
            {
                return ErrorResponse<WrapKeyResponse>(respQrCommand.Message);
            }

            // Convert message bytes msg into WrapKeyResponse proto instance
            return new HttpResponseModel<WrapKeyResponse>() { Data = WrapKeyResponse.Create(respQrCommand.Data.MessageBytes) };
        }

        public UnwrapKeyRequest GetUnwrapKeyRequest(string id, SymEncryptedBytes wrappedDek, AssociatedDataDek associatedDataDek, bool validateAssociatedData)
        {
            var request = new UnwrapKeyRequest();
            {
                var reqItem = UnwrapKeyRequestItem.Create(id, wrappedDek, associatedDataDek, validateAssociatedData);
                request.Items.Add(reqItem);
            }

            return request;
        }

        /// <summary>
        /// Unwrap key
        /// </summary>
        /// <param name="wrappedDek"></param>
        /// <param name="associatedDataDek"></param>
        /// <returns></returns>
        public async Task<HttpResponseModel<UnwrapKeyResponse>> UnwrapKeyAsync(SymEncryptedBytes wrappedDek, AssociatedDataDek associatedDataDek, bool validateAssociatedData = true)
        {
            var request = GetUnwrapKeyRequest(string.Empty, wrappedDek, associatedDataDek, validateAssociatedData);

            return await UnwrapKeyAsync(request);

        }

        public async Task<HttpResponseModel<UnwrapKeyResponse>> UnwrapKeyAsync(UnwrapKeyRequest request)
        {
            // Issue QR command and get back the response
            var respQrCommand = await ExecuteQrCommandAsync("unwrapkey", request);
            if (!respQrCommand.IsSuccess())
            {
                return ErrorResponse<UnwrapKeyResponse>(respQrCommand.Message);
            }

            // Convert message bytes msg into UnwrapKeyResponse proto instance
            return new HttpResponseModel<UnwrapKeyResponse>() { Data = UnwrapKeyResponse.Create(respQrCommand.Data.MessageBytes) };
        }

        public ResealKeyRequest GetResealKeyRequest(string id, SymEncryptedBytes wrappedDek, AssociatedDataDek oldAdDek, AssociatedDataDek newAdDek, bool validateAssociatedData)
        {
            var request = new ResealKeyRequest();
            var reqItem = ResealKeyRequestItem.Create(id, wrappedDek, oldAdDek, newAdDek, validateAssociatedData);
            request.Items.Add(reqItem);
           
            return request;
        }

        /// <summary>
        /// Reseal key
        /// </summary>
        /// <param name="wrappedDek"></param>
        /// <param name="oldAdDek"></param>
        /// <param name="newAdDek"></param>
        /// <returns></returns>
        public async Task<HttpResponseModel<ResealKeyResponse>> ResealKeyAsync(SymEncryptedBytes wrappedDek, AssociatedDataDek oldAdDek, AssociatedDataDek newAdDek , bool validateAssociatedData = true)
        {            
            var request = GetResealKeyRequest(string.Empty, wrappedDek, oldAdDek, newAdDek, validateAssociatedData);

            return await ResealKeyAsync(request);
        }

        public async Task<HttpResponseModel<ResealKeyResponse>> ResealKeyAsync(ResealKeyRequest request)
        {         
            // Issue QR command and get back the response
            var respQrCommand = await ExecuteQrCommandAsync("resealkey", request);
            if (!respQrCommand.IsSuccess())
            {
                return ErrorResponse<ResealKeyResponse>(respQrCommand.Message);
            }     

            // Convert message bytes msg into ResealKeyResponse proto instance
            return new HttpResponseModel<ResealKeyResponse>() { Data = ResealKeyResponse.Create(respQrCommand.Data.MessageBytes) };
        }
    }
}
