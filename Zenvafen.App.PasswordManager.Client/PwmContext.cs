/*
 * Keeps a folder of password entries on disk, one file per entry, each holding resource data
 * encrypted with the folder key; the secret inside that data is a separate envelope that is
 * wrapped and unwrapped through the base context. FolderOpen loads the folder key, or creates one,
 * and puts every entry into the Searched list; saves and loads then use that FolderKey.
 * ResourceSave wraps the secret first, copies the envelope bytes into the resource data, and only
 * then encrypts and writes the file. Export needs every secret open and writes one
 * password-encrypted file. Import merges its entries, rewraps all entries, replaces the folder key
 * and rewrites each file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Google.Protobuf;
using Obvino.Common.Client.Cookie;
using Obvino.Common.Client.UI;
using Obvino.Common.Crypto;
using Obvino.Models.Http;
using Obvino.Proto;
using Obvino.Proto.Zenvafen;
using Obvino.Common.Proto.Crypto;
using Obvino.Shared.Core;
using Zenvafen.App.PasswordManager.Client.Models;
using Zenvafen.App.PasswordManager.Client.Proto;
using Zenvafen.App.PasswordManager.Client.Wrappers;
using Zenvafen.Client.Context;
using Zenvafen.Proto;
using Zenvafen.Tunnel.Client;

namespace Zenvafen.App.PasswordManager.Client;

public class PwmContext : ClientContext
{
    public const string APP_NAME = "PASSWORD MANAGER";
    /// <summary>
    /// Starts as a folder named "main" with an empty root path. ExportFolder and ImportFolder act
    /// only on this property, so it has to hold an opened folder before either is called.
    /// </summary>
    public Folder Folder { get; set; }

    public PwmContext(IUserInteraction ui, IAsymKeyItemProvider asymKeyItemProvider, ICookieProvider cookieProvider) : base(
        APP_NAME, ui, asymKeyItemProvider, cookieProvider)
    {
        Folder = new Folder("main", "");
    }

    /// <summary>
    /// Builds the entry only in memory. It gets a new GUID Id and a Created time truncated to
    /// minutes, and it is added to the folder's Searched list at once, but no file is written and
    /// no secret is wrapped until ResourceSave.
    /// </summary>
    public ResourceInfo ResourceCreate(Folder fi)
    {
        ResourceInfo res = new();
        res.IsNew = true;

        // create an id for the resource
        res.Id = Guid.NewGuid().ToString();
        
        res.ResourceData = new();
        res.ResourceData.Created = SharedUtils.GetTimestampNowTruncatedToMinutes();
        
        // The wrapper holds the entry itself, so the associated data it builds reflects the
        // resource data as it stands when the wrap happens.
        res.SecretWrapper = new SecretWrapper(APP_NAME, res);

        fi.Searched.AddResourceInfo(res, true);

        return res;
    }

    /// <summary>
    /// Runs the batch path with a one-item list, so the result and the IsSecretOpen flag follow the
    /// same rules as for a whole folder.
    /// </summary>
    public async Task<ResponseModel> ResourceOpenSecret(Folder fi, ResourceInfo ri)
    {
        return await ResourceOpenSecrets(fi, [ri], true); // validate associated data    
    }

    public async Task<ResponseModel> ResourceSave(Folder fi, ResourceInfo ri)
    {
        var rd = ri.ResourceData;
        if (ri.IsNew)
        {
            // Keeps a Created value that is already set, for example by ResourceCreate or an
            // import, and fills it only when it is null.
            rd.Created ??= SharedUtils.GetTimestampNowTruncatedToMinutes();
            // A new secret gets a run of 'p' characters as padding, with its length drawn by
            // GetRandomInteger with bounds 0 and 50. ResourceOpenSecrets later checks this padding
            // with IsValidPadding and throws if the check fails.
            ri.Secret.Padding = "".PadRight(CryptoUtils.GetRandomInteger(0, 50), 'p');
        }
        else
        {
            // An existing entry reloads its last saved envelope into the wrapper, and
            // IsModifiedPayload tells the update whether the secret changed. SecretWrapper turns
            // off a new DEK for a modified payload.
            ri.SecretWrapper.ZenvafenEnvelope = ZenvafenEnvelope.Create(rd.SecretEnvelopeBytes);
            ri.SecretWrapper.IsModifiedPayload = ri.IsSecretModified;
        }
            
        ResponseModel res;
        if (ri.IsNew)
            res = await WrapNewPayload(ri.SecretWrapper);
        else
            res = await WrapUpdatedPayload(ri.SecretWrapper);
        // On a wrap error nothing is written and the modified flags stay set, so the same entry
        // can be saved again.
        if (res.IsError())
            return res;
            
        // The new envelope has to go into the resource data before that data is encrypted;
        // encrypting first would write the previous envelope into the file. The file path is built
        // once from the folder path and file name, and it is kept for later saves and for
        // ResourceDelete.
        rd.SecretEnvelopeBytes = ri.SecretWrapper.ZenvafenEnvelope.ToByteString();
            
        // encrypt the resource data
        SymEncryptedBytes encryptedData = CryptoUtils.SymEncrypt(ri.ResourceData, fi.FolderKey, ProtoBase.Null);

        // save it to a file
        ri.ZenvafenFile ??= Path.Combine(fi.FolderPath, ri.ZenvafenFileName);
        var data = encryptedData.GetByteArray();
        await File.WriteAllBytesAsync(ri.ZenvafenFile, data);

        // The flags are cleared only after the file write returns, so a write that throws leaves
        // the entry marked as new or modified.
        ri.IsNew = false;
        ri.IsModified = false;
        ri.IsSecretModified = false;
        ri.IsAssociatedDataModified = false;
            
        return SuccessResponse();
    }
        
    /// <summary>
    /// Returns an empty string on success, or the exception message when the file can't be deleted;
    /// in that case the entry stays in Searched. A file that doesn't exist is not an error, and the
    /// entry is still removed from the list.
    /// </summary>
    public async Task<string> ResourceDelete(Folder fi, ResourceInfo ri)
    {
        ri.ZenvafenFile ??= Path.Combine(fi.FolderPath, ri.ZenvafenFileName);
        // remove the file
        if (File.Exists(ri.ZenvafenFile))
        {
            try
            {
                File.Delete(ri.ZenvafenFile);
            }
            catch (Exception ex)
            {
                // most likely the file is opened by another app.
                return ex.Message;
            }
        }
        
        // then remove it from the searched list
        if (fi.Searched.ExistsId(ri.Id))
            fi.Searched.Delete(ri.Id);

        return string.Empty;
    }

    /// <summary>
    /// The associated data carries this context's AppName and an empty KekName.
    /// </summary>
    public AssociatedDataDek GetBlankAssociatedData()
    {
        return new()
        {
            KekName = string.Empty,
            AppName = AppName,
        };
    }

    /// <summary>
    /// Swaps in a random symmetric key and wraps it. On a wrap error the old key is put back, the
    /// message goes to ErrorMessage and nothing is thrown, so callers must check folder.IsError.
    /// The key file holds the wrapped envelope, not the raw key, and it is overwritten only after
    /// the wrap succeeds.
    /// </summary>
    public async Task CreateNewFolderKey(Folder folder, string folderKeyFile)
    {
        var previousFolderKey = folder.FolderKeyWrapper.Payload;
        folder.FolderKeyWrapper.Payload = CryptoUtils.GetRandomSymKey();
        var resp = await WrapNewPayload(folder.FolderKeyWrapper);
        if (resp.IsError())
        {
            // The folder keeps the key that its key file holds.
            folder.FolderKeyWrapper.Payload = previousFolderKey;
            folder.ErrorMessage = resp.Message;
            return;
        }
        // save the folder key
        await File.WriteAllBytesAsync(folderKeyFile, folder.FolderKeyEnvelope.ToByteArray());
    }

    /// <summary>
    /// Wraps the key that is already in the wrapper again as a new payload and overwrites the key
    /// file. On any non-success the message goes to ErrorMessage and the file is left as it was.
    /// </summary>
    public async Task SaveExistingFolderKey(Folder folder, string folderKeyFile)
    {
        ResponseModel resp = await WrapNewPayload(folder.FolderKeyWrapper);
        if (!resp.IsSuccess())
        {
            folder.ErrorMessage = resp.Message;
            return;
        }

        // save the folder key
        await File.WriteAllBytesAsync(folderKeyFile, folder.FolderKeyEnvelope.ToByteArray());
    }

    /// <summary>
    /// Reads the key file, sets its envelope on the wrapper and unwraps it. An unwrap error is
    /// recorded in ErrorMessage rather than thrown, and FolderOpen checks IsError right after this
    /// call.
    /// </summary>
    public async Task LoadExistingFolderKey(Folder folder, string folderKeyFile, bool validateAssociatedData)
    {
        var bytes = File.ReadAllBytes(folderKeyFile);
        
        folder.FolderKeyWrapper.ZenvafenEnvelope = ZenvafenEnvelope.Create(bytes);
        var resp = await UnwrapPayload(folder.FolderKeyWrapper);
        if (resp.IsError())
        {
            folder.ErrorMessage = resp.Message;
        }
    }

    /// <summary>
    /// Loads the folder key, or creates one on first open. Then it decrypts the resource data of
    /// every *.zenvafen2 file; secrets stay wrapped until opened.
    /// </summary>
    public async Task<Folder> FolderOpen(string folderPath, string keywords = "", SortBy sortBy = SortBy.NameAsc, string appRootPath = "")
    {
        Folder res = new(folderPath, appRootPath);
        string folderKeyFile = res.GetFolderKeyFileName();
        if (File.Exists(folderKeyFile))
        {
            await LoadExistingFolderKey(res, folderKeyFile, true);
        }
        else
        {
            await CreateNewFolderKey(res, folderKeyFile);
        }
        if (res.IsError)
            return res; // let this error stop it from loading anything
    
        // A fresh list is made here, so entries from an earlier open are not carried over.
        res.Searched = new SearchedList();

        // EnumerateFiles without a search option looks only in the top directory, so entries in
        // subfolders are not loaded.
        var allFiles = Directory.EnumerateFiles(res.FolderPath,"*.zenvafen2");
        foreach (string file in allFiles)
        {
            var bytes = await File.ReadAllBytesAsync(file);
            var decrypted = CryptoUtils.SymDecrypt(SymEncryptedBytes.Create(bytes), res.FolderKey, null);
            ResourceInfo item = new();
            item.ZenvafenFile = file;
            // The Id comes from the file name, not from the decrypted content.
            item.SetIdFromZenvafenFileName(Path.GetFileName(file));
            item.ResourceData = ResourceData.Create(decrypted);
            res.Searched.AddResourceInfo(item, false);
        }
    
        // Keywords and sort order are applied once, after every file is loaded, so Sort sees the
        // whole list.
        res.Searched.Criteria.Keywords = keywords;
        res.Searched.Criteria.SortBy = sortBy;
        res.Searched.Sort();

        return res;
    }

    /// <summary>
    /// Opens a secret without a wrap round trip. The caller supplies a DEK it has already
    /// unwrapped, and the envelope's encrypted payload is decrypted here directly. The method
    /// always returns an empty string.
    /// </summary>
    public string ResourceOpenForMigration(Folder fi, ResourceInfo ri, CryptoKey unwrappedDek)
    {
        ri.SecretWrapper.ZenvafenEnvelope = ZenvafenEnvelope.Create(ri.ResourceData.SecretEnvelopeBytes);
        ri.SecretWrapper.DEK = unwrappedDek;

        var bytes = CryptoUtils.SymDecrypt(ri.SecretEnvelope.EncryptedPayload, ri.SecretDek, null);
        ri.SecretWrapper.Payload = Proto.Secret.Create(bytes);

        ri.IsSecretOpen = true;

        return string.Empty;
    }

    /// <summary>
    /// Encrypts and writes the resource data as it stands. It does not wrap the secret or clear any
    /// flags, so the caller must first copy the current envelope bytes into SecretEnvelopeBytes, as
    /// ImportFolder does.
    /// </summary>
    public async Task<string> ResourceSaveForMigration(Folder fi, ResourceInfo ri)
    {
        // encrypt the resource data
        SymEncryptedBytes encryptedData = CryptoUtils.SymEncrypt(ri.ResourceData, fi.FolderKey, ProtoBase.Null);

        // save it to a file
        ri.ZenvafenFile ??= Path.Combine(fi.FolderPath, ri.ZenvafenFileName);
        var data = encryptedData.GetByteArray();
        await File.WriteAllBytesAsync(ri.ZenvafenFile, data);

        return string.Empty;
    }

    /// <summary>
    /// Flattens one entry, with the plain fields and the secret fields side by side. ri.Secret must
    /// be set, which ExportList checks before calling this. Padding is carried over, so a re-import
    /// keeps it.
    /// </summary>
    public Proto.ExportedResource GetExportedResource(ResourceInfo ri)
    {
        return new()
        {
            ZenvafenFileName = ri.ZenvafenFileName,
            ResourceId = ri.ResourceData.ResourceId,
            ResourceType = ri.ResourceData.ResourceType,
            ResourceName = ri.ResourceData.ResourceName,
            Username = ri.ResourceData.Username,
            ResourceNotes = ri.ResourceData.ResourceNotes,
            FilePath = ri.ResourceData.FilePath,
            Created = ri.ResourceData.Created,
                
            SecretPassword = ri.Secret.Password,
            SecretNotes = ri.Secret.SecretNotes,
            SecretFileContent = ri.Secret.FileContent,
            SecretPadding = ri.Secret.Padding,
                
        };
    }

    /// <summary>
    /// Rebuilds an entry from an exported one. The Id comes from the exported file name, so an
    /// entry exported and imported back gets the Id it had, and ImportFolder uses that Id to detect
    /// conflicts. CreatePayload has to run before the secret fields are set.
    /// </summary>
    public ResourceInfo GetResourceInfo(Proto.ExportedResource er)
    {
        ResourceInfo res = new();
        ResourceData rd = new();
        res.ResourceData = rd;
        
        res.SetIdFromZenvafenFileName(er.ZenvafenFileName);

        rd.ResourceId = er.ResourceId;
        rd.ResourceType = er.ResourceType;
        rd.ResourceName = er.ResourceName;
        rd.Username = er.Username;
        rd.ResourceNotes = er.ResourceNotes;
        rd.FilePath = er.FilePath;
        rd.Created = er.Created;
        
        res.SecretWrapper = new SecretWrapper(APP_NAME, res);
        res.SecretWrapper.CreatePayload();

        res.Secret.Password = er.SecretPassword;
        res.Secret.SecretNotes = er.SecretNotes;
        res.Secret.FileContent = er.SecretFileContent;
        res.Secret.Padding = er.SecretPadding;
        
        return res;
    }

    /// <summary>
    /// Compares the plain fields, the secret fields except Padding, and the Ids. Two entries that
    /// differ only in padding count as equal.
    /// </summary>
    public bool IsEqual(ResourceInfo ri1, ResourceInfo ri2)
    {
        ResourceData rd1 = ri1.ResourceData;
        ResourceData rd2 = ri2.ResourceData;
        
        var isRdEqual = rd1.ResourceId == rd2.ResourceId
            && rd1.ResourceType == rd2.ResourceType
            && rd1.ResourceName == rd2.ResourceName
            && rd1.Username == rd2.Username
            && rd1.ResourceNotes == rd2.ResourceNotes
            && rd1.FilePath == rd2.FilePath
            && rd1.Created == rd2.Created;
        
        var isSecretEqual = ri1.Secret.Password == ri2.Secret.Password
                            && ri1.Secret.SecretNotes == ri2.Secret.SecretNotes
                            && ri1.Secret.FileContent == ri2.Secret.FileContent;

        var isIdEqual = ri1.Id == ri2.Id;
        
        return isRdEqual & isSecretEqual & isIdEqual;
    }

    public async Task<ResponseModel> ExportFolder(string exportFilePath, string exportFilePassword)
    {
        // Exports the list from Folder.Searched.SourceAsResourceInfos, so every secret in it has
        // to be open first, for example through ResourceOpenAllSecrets.
        return await ExportList(Folder.Searched.SourceAsResourceInfos, Folder.FolderPath, exportFilePath, exportFilePassword);
    }

    public async Task<ResponseModel> ExportList(List<ResourceInfo> rins, string folderPath, string exportFilePath, string exportFilePassword)
    {
        exportFilePath = FileUtils.RemoveQuotes(exportFilePath);

        // make sure the folder is complete -> everything is open so we can just encrypt as is and save it
        foreach (var ri in rins)
        {
            // The whole list is checked before anything is built or written, so one closed secret
            // means no export file at all. An empty list passes and yields a file with no
            // resources.
            if (!ri.IsSecretOpen || ri.Secret == null)
                return ErrorResponse($"Cannot export b/c secret is NOT open for resource='{ri.ResourceData.ResourceName}', username='{ri.ResourceData.Username}'");
        }
        
        // create an ExportedData, which is the list of the exported resource data + secret pairs
        ExportedData ed = new();
        foreach (var ri in rins)
        {
            ed.Resources.Add(GetExportedResource(ri));
        }

        ExportFile ef = new();
        // Only the serialized ExportedData is encrypted with the password; Created and FolderPath
        // sit beside it in the outer ExportFile.
        ef.EncryptedData = CryptoUtils.PasswordEncrypt(ed.ToByteArray(), exportFilePassword).ToByteString();
        ef.Created = SharedUtils.GetTimestampNowTruncatedToMinutes();
        ef.FolderPath = folderPath;

        await File.WriteAllBytesAsync(exportFilePath, ef.ToByteArray());

        return SuccessResponse();
    }
    
    /// <summary>
    /// Merges an export file into the list of the Folder property and then rewrites that folder
    /// with a new key. The password-decrypted bytes are parsed straight into ExportedData.
    /// </summary>
    public async Task<ResponseModel> ImportFolder(string exportFilePath, string exportFilePassword, string appRootPath) 
    {
        exportFilePath = FileUtils.RemoveQuotes(exportFilePath);

        // decrypt the data
        var data = await File.ReadAllBytesAsync(exportFilePath);
        var ef = ExportFile.Create(data);
        var rawData = CryptoUtils.PasswordDecrypt(PasswordEncryptedBytes.Create(ef.EncryptedData), exportFilePassword, null);
        var ed = ExportedData.Create(rawData);
        
        // Found counts imported Ids that are already in the list, and IsEqual splits them into
        // Equal and Different. For example, three imported entries, one present and identical, one
        // present with another password and one new, give Found 2, Not Found 1, Equal 1, Different
        // 1.
        int countFound = 0;
        int countNotFound = 0;
        int countEqual = 0;
        int countDifferent = 0;
        
        // add the resources as ZenvafenEnvelope NOT encrypted yet
        foreach (var er in ed.Resources)
        {
            var ri = GetResourceInfo(er);

            // this is to detect conflicts - checked before the entry is added, which keeps an
            // existing entry of the same Id
            if (Folder.Searched.SourceItems.ContainsKey(ri.Id))
            {
                countFound++;
                var existing = Folder.Searched.SourceItems[ri.Id].ResourceInfo;
                if (IsEqual(ri, existing))
                {
                    countEqual++;
                }
                else
                {
                    countDifferent++;
                }
            }
            else
            {
                countNotFound++;
            }
            Folder.Searched.AddResourceInfo(ri, false);
        }
        
        // now wrap all of them in bulk
        var rins = Folder.Searched.SourceAsResourceInfos;
        // Every entry in the list is wrapped and rewritten, not only the imported ones, because
        // the folder key file is replaced below and each file must open with the new key.
        var wrappers = rins.Select(ri =>
        {
            ri.SecretWrapper.ZenvafenEnvelope = ZenvafenEnvelope.Create(ri.ResourceData.SecretEnvelopeBytes);
            return ri.SecretWrapper;
        }).ToList();
        // One wrap call covers the whole list.
        var res = await WrapNewPayload(wrappers);
        // On a wrap error no file is written: the folder key is replaced only after this.
        if (res.IsError())
        {
            return res;
        }

        // create the folder key which will replace the existing one; if the mobile app does not
        // wrap it, no file is written either
        Folder.ErrorMessage = null;
        await CreateNewFolderKey(Folder, Folder.GetFolderKeyFileName());
        // ErrorMessage was cleared just before the call, so IsError here reports only this key
        // creation.
        if (Folder.IsError)
        {
            return ErrorResponse(Folder.ErrorMessage);
        }
        
        // now save them individually
        foreach (var ri in rins)
        {
            // Each envelope is copied into the resource data before saving, since
            // ResourceSaveForMigration writes the resource data as it stands, now encrypted with
            // the new folder key.
            ri.ResourceData.SecretEnvelopeBytes = ri.SecretWrapper.ZenvafenEnvelope.ToByteString();
            await ResourceSaveForMigration(Folder, ri);
        }

        return SuccessResponse($"Import results - Found:{countFound}, Not Found:{countNotFound}, Equal:{countEqual}, Different:{countDifferent}");
    }

    /// <summary>
    /// Opens every entry from Folder.Searched.SourceAsResourceInfos in one batch.
    /// </summary>
    public async Task<ResponseModel> ResourceOpenAllSecrets(Folder folder)
    {
        return await ResourceOpenSecrets(folder, folder.Searched.SourceAsResourceInfos);
    }
    
    /// <summary>
    /// Reloads each envelope from the stored bytes and unwraps all of them in one call. An error
    /// from that call returns before any IsSecretOpen flag changes. After that, each wrapper's own
    /// Status decides its flag, so some entries can open while others stay closed.
    /// </summary>
    public async Task<ResponseModel> ResourceOpenSecrets(Folder folder, List<ResourceInfo> rins, bool validateAssociatedData = true)
    {
        // batch
        var wrappers = rins.Select(ri =>
        {
            ri.SecretWrapper.ZenvafenEnvelope = ZenvafenEnvelope.Create(ri.ResourceData.SecretEnvelopeBytes);
            return ri.SecretWrapper;
        }).ToList();
        var res = await UnwrapPayload(wrappers);
        if (res.IsError())
        {
            return res;
        }
        
        foreach (var ri in rins)
        {
            if (ri.SecretWrapper.Status.IsSuccess())
            {
                if (ri.Secret.IsValidPadding())
                {
                    ri.IsSecretOpen = true;
                }
                else
                {
                    // Throwing stops the loop, and entries earlier in the list keep IsSecretOpen
                    // set to true.
                    throw new ApplicationException("Detected unexpected invalid Padding = '" + ri.Secret.Padding + "'");
                }
            }
            else
            {
                ri.IsSecretOpen = false;
            }
        }

        return SuccessResponse();
    }
}
