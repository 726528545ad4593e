/*
 * Declares storage for asymmetric key items: fetch all or one by key id (null if absent), save
 * one, and get or set the most recent key id.
 */
using System.Collections.Generic;
using Obvino.Common.Crypto;
using Obvino.Common.Proto.Crypto;

namespace Zenvafen.Tunnel.Client
{
    public interface IAsymKeyItemProvider
    {
        List<AsymKeyItem> GetAllAsymKeyItems();
        AsymKeyItem? Get(string keyId);
        void SaveAsymKeyItem(AsymKeyItem item);
        string GetMostRecentKeyId();
        void SetMostRecentKeyId(string keyId);
    }
}
