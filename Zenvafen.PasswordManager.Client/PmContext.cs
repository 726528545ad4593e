/*
 * Keeps a password manager's encrypted folders and resources on disk, using the key wrap, unwrap
 * and reseal calls inherited from ClientContext. Each folder has a folder key stored in an
 * envelope: a wrapped DEK plus the folder key encrypted under that DEK. Each *.zenvafen2 file
 * holds ResourceData encrypted with the folder key, and that data carries its own envelope for the
 * secret. Associated data is rebuilt from the current folder or resource fields and compared with
 * the associated data embedded in the envelope, so unexpected changes show up as integrity errors.
 * FolderOpen must load or create the folder key before resources can be created, opened, saved or
 * deleted, and FolderMigrate rewrites a whole folder with rebuilt associated data.
 */
using Google.Protobuf;
using Obvino.Models;
using Obvino.Models.Http;
using Obvino.Models.UI;
using Obvino.Proto.Crypto;
using Obvino.Proto.Zenvafen;
using Obvino.Proto.Zenvafen.Api;
using Obvino.Shared.Core;
using Zenvafen.BlindApi.Client;
using Zenvafen.Client.Context;
using Zenvafen.Client.Services;
using Zenvafen.PasswordManager.Client.Models;
using Zenvafen.PasswordManager.Client.Proto;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Zenvafen.PasswordManager.Client
    {
    /// <summary>
    /// Most methods report failure through a returned message string or Folder.ErrorMessage rather
    /// than by throwing; an empty string means success.
    /// </summary>
    public class PmContext : ClientContext
        {
        /// <summary>
        /// Passed to the base constructor as the application name; associated data built in this
        /// class reads this.AppName instead of this constant.
        /// </summary>
        public const string APP_NAME = "PASSWORD MANAGER";

        public PmContext(Obvino.Models.UI.IUserInteraction ui, IAsymKeyItemProvider asymKeyItemProvider, Obvino.Client.Core.ICookieProvider cookieProvider) :
            base(APP_NAME, ui, asymKeyItemProvider, cookieProvider)
            {
            // Starts with a folder named "main" and an empty root path; FolderOpen and
            // FolderMigrate return their own Folder instances and do not assign this property.
            this.Folder = new Folder("main", "");
            }

        #region Folder / ResourceInfo

        public Folder Folder { get; set; }

        /// <summary>
        /// Only builds the object in memory and adds it to the folder's search list; nothing is
        /// written until ResourceSave, which sees IsNew and generates the DEK and ResourceId.
        /// fi.Searched must already exist, so the folder has to come from FolderOpen.
        /// </summary>
        public ResourceInfo ResourceCreate(Folder fi)
            {
            ResourceInfo ri = new();
            ri.IsNew = true;
            ri.Id = Guid.NewGuid().ToString();

            ri.ResourceData = new ResourceData();
            ri.Secret = new Secret();

            fi.Searched.AddResourceInfo(ri, true);
            return ri;
            }

        /// <summary>
        /// Strict checks run in this order: DEK associated data, then unwrap, then payload
        /// associated data, and only then decryption. Renaming the resource, username or file path
        /// in ResourceData without saving makes the rebuilt associated data differ, so the secret
        /// will not open.
        /// </summary>
        public async Task<string> ResourceOpenSecret(Folder fi, ResourceInfo ri)
            {
            var env = ZenvafenEnvelope.Create(ri.ResourceData.SecretEnvelopeBytes);
            ResourceData rd = ri.ResourceData;
            var responseAad = GetAdDekForResource(env.EncryptedDek, rd.ResourceId, rd.FilePath, rd.ResourceName, rd.Username,
                Validation.Strict);
            if (responseAad.IsError())
                return responseAad.Message;

            // The final true is the same flag that LoadExistingFolderKey passes as
            // validateAssociatedData; it is always on here.
            var responseUnwrap = await UnwrapKeyAsync(env.EncryptedDek, responseAad.Data, true);
            if (responseUnwrap.IsError())
                return responseUnwrap.Message;

            // Payload associated data binds only the app name and the ResourceId, so a payload
            // moved under another resource's envelope fails this check.
            var responseAadPayload = this.GetAdPayloadForResource(env.EncryptedPayload, rd.ResourceId);
            if (responseAadPayload.IsError())
                return responseAadPayload.Message;

            // Reseal has potentially changed the envelope. Ensure we are using the sealed key returned by Api
            ri.SecretDek = responseUnwrap.Data.Items[0].UnwrappedKey;

            // The decrypted DEK is kept on ri so that a later ResourceSave can re-encrypt the
            // secret without unwrapping it again.
            var secretBytes = CryptoUtils.SymDecrypt(env.EncryptedPayload, ri.SecretDek);
            ri.Secret = Secret.Create(secretBytes);
            // ResourceSave fills Padding with 'p' characters only. This failure throws, unlike the
            // earlier failures, which return a message.
            if (!ri.Secret.IsValidPadding())
                throw new ApplicationException($"Detected unexpected invalid Padding = '{ri.Secret.Padding}'");

            ri.IsSecretOpen = true;
            return String.Empty;
            }

        /// <summary>
        /// 16 Guid bytes encode to a 24-character Base64 string ending in "==". It is used as the
        /// ResourceId of a resource and as the DekId of a folder key.
        /// </summary>
        public string GetNewGuid64()
            {
            return Convert.ToBase64String(Guid.NewGuid().ToByteArray());
            }

        /// <summary>
        /// New resources get a fresh DEK and envelope. Existing ones have their DEK resealed
        /// against associated data rebuilt from the current fields. The payload is re-encrypted
        /// only when the secret DEK is known. ResourceData is then encrypted with the folder key
        /// and written.
        /// </summary>
        public async Task<string> ResourceSave(Folder fi, ResourceInfo ri)
            {
            ResourceData rd = ri.ResourceData;
            // New random-length padding on every save, so the ciphertext length does not follow
            // the secret's length exactly.
            ri.Secret.Padding = "".PadRight(CryptoUtils.GetRandomInteger(0, 50), 'p');
            if (ri.IsNew)
                {
                ri.SecretDek = CryptoUtils.GetRandomSymKey();
                // ResourceId is separate from ri.Id: ri.Id names the file, and ResourceId is bound
                // into the associated data.
                rd.ResourceId = GetNewGuid64();
                // With no existing envelope there is nothing to compare against, so this builds
                // fresh associated data with the current timestamp and TopLevelKey 0 and always
                // succeeds.
                var responseWrapGetAad = GetAdDekForResource(null, rd.ResourceId, rd.FilePath, rd.ResourceName, rd.Username,
                    Validation.Strict);
                if (responseWrapGetAad.IsError())
                    return responseWrapGetAad.Message;

                var responseWrapKey = await WrapKeyAsync(ri.SecretDek, responseWrapGetAad.Data);
                if (responseWrapKey.IsError())
                    return responseWrapKey.Message;

                // Payload associated data is built directly here rather than through
                // GetAdPayloadForResource, because there is no existing payload to compare
                // against.
                var aadPayload = AssociatedData.Create(AssociatedDataPayload.Create(this.AppName, rd.ResourceId));

                ZenvafenEnvelope envelope = new ZenvafenEnvelope();
                envelope.EncryptedDek = responseWrapKey.Data.Items[0].WrappedKey;
                envelope.EncryptedPayload = CryptoUtils.SymEncrypt(ri.Secret, ri.SecretDek, aadPayload);

                // The serialized envelope is stored inside ResourceData and is encrypted again
                // with the folder key further down.
                rd.SecretEnvelopeBytes = envelope.ToByteString();
                }

            else  // !new
                {
                var envelope = ZenvafenEnvelope.Create(rd.SecretEnvelopeBytes);
                // The associated data currently sealed with the DEK; ResealKeyAsync gets it
                // together with the rebuilt associated data so the DEK can move from one to the
                // other.
                AssociatedDataDek ad = envelope.EncryptedDek.GetAssociatedDataDek();
                var responseWrapGetAad = GetAdDekForResource(envelope.EncryptedDek, rd.ResourceId, rd.FilePath, rd.ResourceName, rd.Username,
                    Validation.StrictExceptUpdateTimestamp);  // updates skip confirmation of timestamp
                if (responseWrapGetAad.IsError())
                    return responseWrapGetAad.Message;

                var respReseal = await ResealKeyAsync(envelope.EncryptedDek, ad, responseWrapGetAad.Data, true);
                if (respReseal.IsError())
                    return respReseal.Message;

                // SecretDek is set only after ResourceOpenSecret (or by a previous save of a new
                // resource). When it is null, the existing encrypted payload is kept as it is and
                // only the DEK is resealed.
                if (ri.SecretDek != null)
                    {
                    var responseWrapGetAadPayload= GetAdPayloadForResource(envelope.EncryptedPayload, rd.ResourceId);
                    if (responseWrapGetAadPayload.IsError())
                        return responseWrapGetAadPayload.Message;

                    // Uses the payload associated data rebuilt and checked against the existing
                    // payload, so the new ciphertext carries the same app name and ResourceId
                    // binding.
                    envelope.EncryptedPayload = CryptoUtils.SymEncrypt(ri.Secret, ri.SecretDek, AssociatedData.Create(responseWrapGetAadPayload.Data));
                    }

                // Replaced after the payload step so that payload validation above still reads the
                // old envelope.
                envelope.EncryptedDek = respReseal.Data.Items[0].WrappedKey;
                rd.SecretEnvelopeBytes = envelope.ToByteString();
                }

            // save the resource entry itself
            var seb = CryptoUtils.SymEncrypt(ri.ResourceData, fi.FolderKey);
            // The file name is fixed on the first save as Id + ".zenvafen2". Later saves overwrite
            // that same file.
            ri.ZenvafenFile ??= Path.Combine(fi.FolderPath, ri.Id + ".zenvafen2");
            // The written file holds only the folder-key ciphertext; the secret stays inside the
            // nested envelope.
            var bytes = seb.GetByteArray();
            await File.WriteAllBytesAsync(ri.ZenvafenFile, bytes);

            // The state flags are cleared only after the write succeeds; an exception from the
            // write leaves them set.
            ri.IsNew = false;
            ri.IsModified = false;
            ri.IsSecretModified = false;
            ri.IsAssociatedDataModified = false;
            return String.Empty;
            }

        /// <summary>
        /// Builds the file name the same way ResourceSave does, so an unsaved resource can be
        /// removed too. A missing file is not an error, and a failed delete returns the exception
        /// message and leaves the search list unchanged.
        /// </summary>
        public async Task<string> ResourceDelete(Folder fi, ResourceInfo ri)
            {
            ri.ZenvafenFile ??= Path.Combine(fi.FolderPath, ri.Id + ".zenvafen2");

            if (File.Exists(ri.ZenvafenFile))
                {
                try
                    {
                    File.Delete(ri.ZenvafenFile);
                    }
                catch (Exception ex)
                    {
                    return ex.Message;
                    }
                }

            // Guarded by ExistsId so that deleting a resource that was never added to the list
            // still succeeds.
            if (fi.Searched.ExistsId(ri.Id))
                fi.Searched.Delete(ri.Id);

            return String.Empty;
            }
        #endregion

        #region Wrap // Unwrap

        public AssociatedDataDek GetBlankAssociatedData()
            {
            // Only KekName and AppName are filled; there is no DekId, timestamp or items.
            return new AssociatedDataDek() { KekName = string.Empty, AppName = this.AppName };
            }

        /// <summary>
        /// Builds the associated data a resource DEK should carry and, depending on validation,
        /// compares it with the data embedded in existingSeb. Skip returns the rebuilt data
        /// unchecked. StrictExceptUpdateTimestamp uses InvalidDifferenceWith. Strict uses
        /// DifferenceWith. When existingSeb is null, both strict comparisons yield null and
        /// succeed.
        /// </summary>
        public HttpResponseModel<AssociatedDataDek> GetAdDekForResource(SymEncryptedBytes existingSeb, string dekId, string filePath, string resourceName, string username,
            Validation validation = Validation.Strict)
            {
            HttpResponseModel<AssociatedDataDek> response = new();

            AssociatedDataDek genAd = new();
            AssociatedDataDek existingAd = existingSeb?.GetAssociatedDataDek();
            if (existingAd == null)
                {
                genAd.KekName = string.Empty;
                // Created is truncated to minutes. TopLevelKey 0 marks resource DEKs; folder keys
                // use 1 in GetAssociatedDataForFolder.
                genAd.Created = SharedUtils.GetTimestampNowTruncatedToMinutes();
                genAd.TopLevelKey = 0;
                }
            else
                {
                // For an existing DEK, the fields that CopyCarriedOverFields copies (such as the
                // creation data) come from the sealed associated data and are not regenerated.
                genAd.CopyCarriedOverFields(existingAd);
                }

            genAd.AppName = this.AppName;
            genAd.DekId = dekId;
            // Items are added in a fixed order and only for non-blank values. For example,
            // resourceName "example.com", a blank username and filePath "a/b" produce two items:
            // "Website / Resource" and then "File".
            if (!String.IsNullOrWhiteSpace(resourceName))
                genAd.AssociatedDataItems.Add(new AssociatedDataItem() { Key = "Website / Resource", Value = resourceName });
            if (!String.IsNullOrWhiteSpace(username))
                genAd.AssociatedDataItems.Add(new AssociatedDataItem() { Key = "Username", Value = username });
            if (!String.IsNullOrWhiteSpace(filePath))
                genAd.AssociatedDataItems.Add(new AssociatedDataItem() { Key = "File", Value = filePath });

            if (validation == Validation.Skip)
                {
                response.Data = genAd;
                }
            else if (validation == Validation.StrictExceptUpdateTimestamp)
                {
                // The null-conditional gives null differences when there is no existing associated
                // data, which counts as success.
                var differences = existingAd?.InvalidDifferenceWith(genAd);
                if (string.IsNullOrWhiteSpace(differences))
                    response.Data = genAd;
                else
                    response.SetError("Data integrity error - RESEALING - these unexpected changes are not allowed: " + differences);
                }
            else
                {
                var differences = existingAd?.DifferenceWith(genAd);
                if (string.IsNullOrWhiteSpace(differences))
                    response.Data = genAd;
                else
                    response.SetError("Data integrity error - resource secret DEK - found unexpected differences in the following fields: " + differences);
                }

            return response;
            }

        /// <summary>
        /// Callers pass the ResourceId as dekId, matching the value ResourceSave binds into the
        /// payload. The comparison runs from the rebuilt side, so existingAd is passed as the
        /// argument even when existingSeb is null.
        /// </summary>
        public HttpResponseModel<AssociatedDataPayload> GetAdPayloadForResource(SymEncryptedBytes existingSeb, string dekId)
            {
            HttpResponseModel<AssociatedDataPayload> response = new();

            AssociatedDataPayload genAd = new();
            var existingAd = existingSeb?.GetAssociatedDataPayload();
            genAd.AppName = this.AppName;
            genAd.DekId = dekId;

            var differences = genAd.DifferenceWith(existingAd);
            if (string.IsNullOrWhiteSpace(differences))
                response.Data = genAd;
            else
                response.SetError("Data integrity error - resource secret PAYLOAD - found unexpected differences in the following fields: " + differences);

            return response;
            }

        /// <summary>
        /// Folder DEKs are marked TopLevelKey 1 and carry one "Folder" item with the invariant
        /// folder path; a null path becomes an empty string.
        /// </summary>
        public AssociatedDataDek GetAssociatedDataForFolder(string invariantFolderPath, string dekId)
            {
            AssociatedDataDek genAd = new AssociatedDataDek() 
                { AppName = this.AppName, 
                KekName = string.Empty, 
                Created = SharedUtils.GetTimestampNowTruncatedToMinutes(), 
                DekId = dekId,
                TopLevelKey = 1 
                };

            genAd.AssociatedDataItems.Add(new AssociatedDataItem() { Key = "Folder", Value = invariantFolderPath ?? "" });

            return genAd;
            }

        /// <summary>
        /// Two random keys are made: the folder key that encrypts every resource file, and a DEK
        /// that encrypts the folder key. Only the DEK is wrapped. The folder key itself is stored
        /// encrypted in the envelope payload.
        /// </summary>
        public async Task CreateNewFolderKey(Folder res, string folderKeyFile)
            {
            res.FolderKey = CryptoUtils.GetRandomSymKey(); // to be wrapped below for a new folder!
            CryptoKey folderKeyDek = CryptoUtils.GetRandomSymKey();
            res.FolderKeyAdDek = GetAssociatedDataForFolder(res.InvariantFolderPath, GetNewGuid64());

            // If wrapping fails, ErrorMessage is set and no file is written, so the next
            // FolderOpen will again find no key file.
            var responseWrapKey = await WrapKeyAsync(folderKeyDek, res.FolderKeyAdDek);
            if (!responseWrapKey.IsSuccess())
                {
                res.ErrorMessage = responseWrapKey.Message;
                return;
                }

            // The payload associated data reuses the freshly generated DekId, tying the payload to
            // this DEK.
            res.FolderKeyAdPayload = AssociatedDataPayload.Create(this.AppName, res.FolderKeyAdDek.DekId);
            var aadPayload = AssociatedData.Create(res.FolderKeyAdPayload);
            res.FolderKeyEnvelope = new ZenvafenEnvelope();
            res.FolderKeyEnvelope.EncryptedDek = responseWrapKey.Data.Items[0].WrappedKey;
            res.FolderKeyEnvelope.EncryptedPayload = CryptoUtils.SymEncrypt(res.FolderKey, folderKeyDek, aadPayload);

            await File.WriteAllBytesAsync(folderKeyFile, res.FolderKeyEnvelope.ToByteArray());
            }

        /// <summary>
        /// Needs FolderKey, FolderKeyDek, FolderKeyAdDek and FolderKeyAdPayload to be filled, as
        /// LoadExistingFolderKey does. It rewraps the same DEK under the current associated data
        /// and re-encrypts the same folder key, then overwrites the key file.
        /// </summary>
        public async Task SaveExistingFolderKey(Folder res, string folderKeyFile)
            {
            var responseWrapKey = await WrapKeyAsync(res.FolderKeyDek, res.FolderKeyAdDek);
            if (!responseWrapKey.IsSuccess())
                {
                res.ErrorMessage = responseWrapKey.Message;
                return;
                }

            var aad = AssociatedData.Create(res.FolderKeyAdPayload);
            res.FolderKeyEnvelope = new ZenvafenEnvelope();
            res.FolderKeyEnvelope.EncryptedDek = responseWrapKey.Data.Items[0].WrappedKey;
            res.FolderKeyEnvelope.EncryptedPayload = CryptoUtils.SymEncrypt(res.FolderKey, res.FolderKeyDek, aad);

            await File.WriteAllBytesAsync(folderKeyFile, res.FolderKeyEnvelope.ToByteArray());
            }

        /// <summary>
        /// The expected associated data is rebuilt from the folder's invariant path and the stored
        /// DekId, and the carried-over fields are copied from the stored data. A strict comparison
        /// therefore catches changes in the remaining fields, for example a folder opened from a
        /// different path. On any error, ErrorMessage is set and FolderKey is left unset.
        /// </summary>
        public async Task LoadExistingFolderKey(Folder res, string folderKeyFile, bool validateAssociatedData)
            {
            res.FolderKeyEnvelope = ZenvafenEnvelope.Create(File.ReadAllBytes(folderKeyFile));
            AssociatedDataDek ad = res.FolderKeyEnvelope.EncryptedDek.GetAssociatedDataDek();
            res.FolderKeyAdDek = GetAssociatedDataForFolder(res.InvariantFolderPath, ad.DekId);
            res.FolderKeyAdDek.CopyCarriedOverFields(ad);

            if (validateAssociatedData)
                {
                var specificDifferences = ad.DifferenceWith(res.FolderKeyAdDek);
                if (!string.IsNullOrWhiteSpace(specificDifferences))
                    {
                    res.ErrorMessage = "Data integrity error - folder key DEK - found unexpected differences in the following fields: " + specificDifferences;
                    return;
                    }
                }

            // The rebuilt associated data, not the stored one, is sent with the unwrap. With
            // validation off this lets migration unwrap keys whose stored associated data no
            // longer matches.
            var responseUnwrap = await UnwrapKeyAsync(res.FolderKeyEnvelope.EncryptedDek, res.FolderKeyAdDek, validateAssociatedData);
            if (!responseUnwrap.IsSuccess())
                {
                res.ErrorMessage = responseUnwrap.Message;
                return;
                }

            // Rebuilt from the app name and DekId so that SaveExistingFolderKey can reuse it when
            // re-encrypting.
            res.FolderKeyAdPayload = AssociatedDataPayload.Create(this.AppName, res.FolderKeyAdDek.DekId);
            if (validateAssociatedData)
                {
                var adp = res.FolderKeyEnvelope.EncryptedPayload.GetAssociatedDataPayload();
                var specificDifferences = res.FolderKeyAdPayload.DifferenceWith(adp);
                if (!string.IsNullOrWhiteSpace(specificDifferences))
                    {
                    res.ErrorMessage = "Data integrity error - folder key PAYLOAD - found unexpected differences in the following fields: " + specificDifferences;
                    return;
                    }
                }

            // The DEK is stored on the folder so that SaveExistingFolderKey can rewrap it later
            // without another unwrap.
            res.FolderKeyDek = responseUnwrap.Data.Items[0].UnwrappedKey;
            var folderKey = CryptoUtils.SymDecrypt(res.FolderKeyEnvelope.EncryptedPayload, res.FolderKeyDek);
            res.FolderKey = CryptoKey.Create(folderKey);
            }

        #endregion

        #region FolderList

        /// <summary>
        /// Loads the existing folder key, or creates one when the key file is absent, then decrypts
        /// every resource file's ResourceData into a new search list. Secrets stay sealed until
        /// ResourceOpenSecret. On a key error it returns before Searched is assigned.
        /// </summary>
        public async Task<Folder> FolderOpen(string folderPath, string keywords = "", SortBy sortBy = SortBy.NameAsc, string appRootPath = "")
            {
            Folder res = new Folder(folderPath, appRootPath);

            var folderKeyFile = res.GetFolderKeyFileName();
            if (File.Exists(folderKeyFile))
                {
                await LoadExistingFolderKey(res, folderKeyFile, true);
                }
            else
                {
                await CreateNewFolderKey(res, folderKeyFile);
                }

            if (res.IsError)
                return res;

            res.Searched = new SearchedList();
            var files = Directory.EnumerateFiles(res.FolderPath, "*.zenvafen2");
            foreach (var file in files)
                {
                // Only the outer layer is decrypted with the folder key; the secret envelope
                // inside ResourceData is left untouched.
                var clearBytes = CryptoUtils.SymDecrypt(SymEncryptedBytes.Create(await File.ReadAllBytesAsync(file)), res.FolderKey);
                ResourceInfo ri = new ResourceInfo();
                ri.ZenvafenFile = file;
                // The Id is the file name without its extension: "abc.zenvafen2" gives "abc",
                // matching the name that ResourceSave writes.
                ri.Id = Path.GetFileName(file);
                ri.Id = ri.Id.Substring(0, ri.Id.Length - ".zenvafen2".Length);
                ri.ResourceData = ResourceData.Create(clearBytes);
                res.Searched.AddResourceInfo(ri, false);
                }

            // Criteria are set after all items are added, so the single Sort call orders the full
            // list.
            res.Searched.Criteria.Keywords = keywords;
            res.Searched.Criteria.SortBy = sortBy;
            res.Searched.Sort();
            return res;
            }

        /// <summary>
        /// Loads the folder key without associated-data validation and resaves it with rebuilt
        /// associated data. It then unwraps every resource DEK in one bulk request and re-encrypts
        /// each payload with fresh payload associated data. Finally it wraps all DEKs in one bulk
        /// request under associated data rebuilt from the current fields and rewrites each file.
        /// </summary>
        public async Task<Folder> FolderMigrate(string folderPath, string appRootPath = "")
            {
            Folder res = new Folder(folderPath, appRootPath);

            var folderKeyFile = res.GetFolderKeyFileName();
            if (File.Exists(folderKeyFile))
                {
                await LoadExistingFolderKey(res, folderKeyFile, false); // PASS FALSE to force calculated unwrap dek during migration
                }
            else
                {
                res.ErrorMessage = "Migrate should not be called for an empty folder. This folder does not contain folder_key.zenvafen1 file";
                }

            if (res.IsError)
                return res;

            await SaveExistingFolderKey(res, folderKeyFile); // SAVE after load with FALSE means keeping folder key under new protocols

            // One request collects every resource, so a single failing item fails the whole unwrap
            // step before any resource file is rewritten.
            UnwrapKeyRequest unwrapRequest = new UnwrapKeyRequest();
            res.Searched = new SearchedList();
            var files = Directory.EnumerateFiles(res.FolderPath, "*.zenvafen2");
            foreach (var file in files)
                {
                var clearBytes = CryptoUtils.SymDecrypt(SymEncryptedBytes.Create(await File.ReadAllBytesAsync(file)), res.FolderKey);
                ResourceInfo ri = new ResourceInfo();
                ri.ZenvafenFile = file;
                ri.Id = Path.GetFileName(file);
                ri.Id = ri.Id.Substring(0, ri.Id.Length - ".zenvafen2".Length);
                ResourceData rd = ResourceData.Create(clearBytes);
                ri.ResourceData = rd;
                ZenvafenEnvelope env = ZenvafenEnvelope.Create(ri.ResourceData.SecretEnvelopeBytes);
                res.Searched.AddResourceInfo(ri, false); // do not sort here - would be unnecessary - we sort after unwrapping for acurate displayname

                UnwrapKeyRequestItem unwrapItem = new();
                unwrapItem.Id = ri.Id;
                unwrapItem.WrappedKey = env.EncryptedDek;
                unwrapItem.ValidateAssociatedData = false;
                unwrapItem.AssociatedDataDek = env.EncryptedDek.GetAssociatedDataDek();
                // Skip rebuilds the associated data from the current ResourceData fields plus
                // carried-over fields without comparing. This rebuilt data replaces the embedded
                // associated data assigned just above.
                var responseAad = GetAdDekForResource(env.EncryptedDek, rd.ResourceId, rd.FilePath, rd.ResourceName, rd.Username,
                        Validation.Skip);
                unwrapItem.AssociatedDataDek = responseAad.Data;
                unwrapRequest.Items.Add(unwrapItem);
                }

            var responseUnwrap = await UnwrapKeyAsync(unwrapRequest);
            if (responseUnwrap.IsError())
                {
                res.ErrorMessage = "Bulk unwrap error - " + responseUnwrap.Message;
                return res;
                }

            // first time through - resave EVERYTHING to ensure associated data is correct in ALL resources.
            // A second migration pass should have few entries in the foreach
            WrapKeyRequest wrapRequest = new WrapKeyRequest();
            // Results are matched back to resources by Id, the file-name id set in the request
            // items; results whose Id is not in the list are skipped.
            foreach (var ui in responseUnwrap.Data.Items)  // foreach unwrapped entry
                {
                if (res.Searched.SourceItems.ContainsKey(ui.Id)) // search for the corresponding ZENVAFEN entry
                    {
                    ResourceInfo ri = res.Searched.SourceItems[ui.Id].ResourceInfo;
                    ResourceData rd = ri.ResourceData;
                    // Opening stores the envelope on ri.SecretEnvelope, which the next lines
                    // change in place before it is serialized again.
                    ResourceOpenForMigration(res, ri, ui.UnwrappedKey); // use the unwrapped key and decrypt the secret
                    var aadPayload = AssociatedData.Create(AssociatedDataPayload.Create(this.AppName, rd.ResourceId));
                    // The secret is re-encrypted under the same DEK, with payload associated data
                    // built from the app name and ResourceId.
                    ri.SecretEnvelope.EncryptedPayload = CryptoUtils.SymEncrypt(ri.Secret, ri.SecretDek, aadPayload);

                    WrapKeyRequestItem wkri = new();
                    wkri.Id = ui.Id;
                    wkri.UnwrappedKey = ri.SecretDek;
                    // Built from the envelope's own embedded associated data with Skip, so the
                    // carried-over fields are kept and the item fields reflect the current
                    // ResourceData.
                    wkri.AssociatedDataDek = GetAdDekForResource(ri.SecretEnvelope.EncryptedDek, rd.ResourceId, rd.FilePath, rd.ResourceName, rd.Username,
                        Validation.Skip).Data;
                    wrapRequest.Items.Add(wkri);
                    }
                }

            var responseWrapKey = await WrapKeyAsync(wrapRequest);
            if (responseWrapKey.IsError())
                {
                res.ErrorMessage = "Bulk wrap error - " + responseWrapKey.Message;
                return res;
                }

            // Files are rewritten one at a time. An exception partway through leaves earlier files
            // in the new form and later ones unchanged, while the folder key file has already been
            // resaved.
            foreach (var wkri in responseWrapKey.Data.Items)
                {
                if (res.Searched.SourceItems.ContainsKey(wkri.Id)) // search for the corresponding ZENVAFEN entry
                    {
                    ResourceInfo ri = res.Searched.SourceItems[wkri.Id].ResourceInfo;
                    ResourceData rd = ri.ResourceData;
                    // The new wrapped DEK goes into the envelope object that already holds the
                    // re-encrypted payload, and then into ResourceData before encryption with the
                    // folder key.
                    ri.SecretEnvelope.EncryptedDek = wkri.WrappedKey;
                    rd.SecretEnvelopeBytes = ri.SecretEnvelope.ToByteString();
                    await ResourceSaveForMigration(res, ri);
                    }
                }

            return res;
            }

        /// <summary>
        /// Unlike ResourceOpenSecret, this runs no associated-data comparison and no padding check;
        /// the DEK is supplied by the bulk unwrap in FolderMigrate.
        /// </summary>
        public string ResourceOpenForMigration(Folder fi, ResourceInfo ri, CryptoKey unwrappedDek)
            {
            ri.SecretEnvelope = ZenvafenEnvelope.Create(ri.ResourceData.SecretEnvelopeBytes);
            ResourceData rd = ri.ResourceData;
           
            ri.SecretDek = unwrappedDek;

            var secretBytes = CryptoUtils.SymDecrypt(ri.SecretEnvelope.EncryptedPayload, ri.SecretDek);
            ri.Secret = Secret.Create(secretBytes);

            ri.IsSecretOpen = true;
            return String.Empty;
            }


        /// <summary>
        /// Writes only the folder-key layer; the caller must already have put the updated envelope
        /// into ResourceData. Unlike ResourceSave, it changes no padding and no state flags.
        /// </summary>
        public async Task<string> ResourceSaveForMigration(Folder fi, ResourceInfo ri)
            {
            // save the resource entry itself
            var seb = CryptoUtils.SymEncrypt(ri.ResourceData, fi.FolderKey);
            ri.ZenvafenFile ??= Path.Combine(fi.FolderPath, ri.Id + ".zenvafen2");
            var bytes = seb.GetByteArray();
            await File.WriteAllBytesAsync(ri.ZenvafenFile, bytes);
            return String.Empty;
            }


        #endregion
        }
    }
