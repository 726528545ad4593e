/*
 * Wraps storage commands as typed async calls: each method fills a request object with a command
 * name and its data, passes it with a relative route to HttpCommandAsync, and returns that call's
 * response model. InitAfterLogin keeps the certified key pair from a blind login response in
 * ServerAccessKey.
 */
using Obvino.Storage.Models.Commands;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Obvino.Client.Core;
using Obvino.Models.Http;
using Obvino.Models.Messages;
using Obvino.Models.Messages.Request;
using Obvino.Proto.BaseApi;
using Obvino.Proto.BlindApi;
using Obvino.Shared.Core.Auth;
using Obvino.Shared.Core.Exceptions;
using Obvino.Shared.Core.Helpers;

namespace Obvino.Storage.Client
{
    public class StorageClient : ApiClient
    {
        public StorageClient(string baseUrl, string appName)
        {
            BaseUrl = baseUrl;
            AppName = appName;
        }

        public override string DefaultPort()
        {
            return "5003";
        }

        public override string InitAfterLogin(BlindLoginResponse blr)
        {
            // Only the certified key pair is taken from the login response; the method returns an
            // empty string whatever the input.
            ServerAccessKey = blr.GetKeyApiAccessCertifiedKeyPair();

            return string.Empty;
        }

        public async Task<HttpResponseModel<BlobGetByFolderResponse>> BlobGetByFolderAsync(int folderId)
        {
            var request = new BlobGetByFolderRequest();
            // The command name travels inside the request body, separate from the route passed to
            // HttpCommandAsync.
            request.CommandName = "BlobGetByFolder";
            request.FolderId = folderId;

            return await HttpCommandAsync<BlobGetByFolderRequest, BlobGetByFolderResponse>("api/Blob/GetByFolder", request);
        }

        public async Task<HttpResponseModel<FolderGetOrCreateResponse>> FolderGetOrCreateAsync(string folder)
        {
            // One folder is wrapped in a one-item list so both overloads share one request path;
            // for example "docs" becomes ["docs"].
            var folders = new List<string>(1) { folder };
            return await FolderGetOrCreateAsync(folders);
        }

        public async Task<HttpResponseModel<FolderGetOrCreateResponse>> FolderGetOrCreateAsync(List<string> folders)
        {
            var request = new FolderGetOrCreateRequest();
            request.CommandName = "FolderGetOrCreate";
            request.Folders = folders;

            return await HttpCommandAsync<FolderGetOrCreateRequest, FolderGetOrCreateResponse>("api/Folder/GetOrCreate", request);
        }
    }
}
