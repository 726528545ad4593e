/*
 * Verifies certificate chains from leaf to root and keeps verified links in a process-wide cache,
 * so a later chain that shares an upper part can stop early. CertContext.Validate follows
 * IssuerCertificate links and checks signature, subject type, dates and issuer role at each level.
 * It then replays the new links in reverse to build the subject list, storing each link in
 * CertCache with the subjects gathered so far. CertCache groups items by the hash of their
 * certificate bytes and compares the bytes themselves within a group. Explain repeats the walk
 * without the cache and without stopping, logging every failure into ExplainedContent.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Google.Protobuf;
using Obvino.Common.Proto.Crypto;
using Obvino.Models.KeyData;
using System.Linq;
using Obvino.Shared.Core;

namespace Obvino.Common.Crypto.Certificate
{
    /// <summary>
    /// Buckets are lists because different certificate byte strings can share one hash. Every read
    /// and write of a bucket locks the list object itself, since List is not safe for concurrent
    /// use.
    /// </summary>
    public class CertCache
    {
        /// <summary>
        /// Shared cache for the whole process; CreateAndVerify always uses it, while Validate
        /// accepts any cache passed in.
        /// </summary>
        public static CertCache Instance  = new CertCache();

        public ConcurrentDictionary<int, List<CertCacheItem>> Items { get; set; }

        public CertCache()
        {
            this.Items = new ConcurrentDictionary<int, List<CertCacheItem>>();
        }

        /// <summary>
        /// The hash only narrows the search; the item is chosen by comparing ByteString content. It
        /// returns null when the hash has no bucket, or when the bucket has no item with equal
        /// bytes, as on a hash collision.
        /// </summary>
        public CertCacheItem GetItem(int hash, ByteString certificateData)
        {
            if (this.Items.TryGetValue(hash, out var items))
            {
                lock (items)
                {
                    foreach (var ci in items)
                    {
                        if (ci.CertificateData == certificateData)
                            return ci;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// No check for an equal item is made, so a certificate validated twice at the same time
        /// can sit twice in a bucket; GetItem then returns the earlier one.
        /// </summary>
        public void AddItem(CertCacheItem newItem)
        {
            var userKeys = new List<CertCacheItem>{ newItem };
            // TryAdd fails when another item, possibly from another thread, already created the
            // bucket for this hash; the existing list is then fetched and appended to under its
            // lock.
            if (!this.Items.TryAdd(newItem.Key32, userKeys))
            {
                // if UserKeys[Key32] entry already exists we need to add this newUserKey to existing list
                if (this.Items.TryGetValue(newItem.Key32, out var list))
                {
                    lock (list)
                    {
                        list.Add(newItem);
                    }
                } else
                    throw new ApplicationException($"this should never happen - not able to Add nor able to Get from ConcurrentDictionary, Key32={newItem.Key32}");
            }
        }
    }


    public class Subject
    {
        public string Name { get; set; }
        public string Type { get; set; }
    }


    /// <summary>
    /// One verified certificate: its raw bytes for exact matching, the decoded key, and the
    /// Subjects gathered from the root side down to this certificate, which seed later chains that
    /// reach it.
    /// </summary>
    public class CertCacheItem
    {
        public ByteString CertificateData { get; set; } = null;
        public CertifiedPublicKey CertifiedPublicKey { get; set; } = null;
        public SubjectsList Subjects { get; set; }
        public bool IsValid { get; set; }
        public DateTime LastChecked { get; set; }
        /// <summary>
        /// Hash of CertificateData and the bucket key in CertCache; Explain sets it to -1 and never
        /// caches.
        /// </summary>
        public int Key32 { get; set; }

        public CertCacheItem()
        {
        }

        public bool Validate()
        {
            return true;
        }

        public string ToShortStr()
        {
            return "";
        }
    }

    /// <summary>
    /// Result of one chain check: IsValid ends true only when Validate or Explain finishes without
    /// an error, and ErrorMessage holds the reason otherwise.
    /// </summary>
    public class CertContext
    {
        public SubjectsList Subjects;
        public string LeafKeyRole;
        /// <summary>
        /// Validate fills this from GetKeyRolePath before any check, so it is set even when
        /// validation fails.
        /// </summary>
        public string KeyRolePath;
        public bool IsValid;
        public string ErrorMessage = string.Empty;
        public string ExplainedContent = string.Empty;
    
        public CertContext()
        {
        }
    
        /// <summary>
        /// The context is returned whether or not the chain passes; callers read IsValid and
        /// ErrorMessage from it.
        /// </summary>
        public static CertContext CreateAndVerify(Proto.Crypto.Certificate cert)
        {
            CertContext ctx = new CertContext();
            ctx.Validate(cert, CertCache.Instance);
            return ctx;
        }
        
        /// <summary>
        /// True only when an existing value is replaced by a different one; for example (null, "x")
        /// gives false, ("x", "x") gives false and ("x", "y") gives true.
        /// </summary>
        private bool Overwriting(string oldValue, string newValue)
        {
            if (oldValue != null && newValue != oldValue)
                return true;
            return false;
        }

        /// <summary>
        /// Walks from the leaf toward the root. It stops early at a certificate already in the
        /// cache, once the dates of it and its issuers still hold, whose stored Subjects then seed
        /// the subject list. Only newly verified
        /// certificates are cached, root-to-leaf, after every check has passed.
        /// </summary>
        public void Validate(Proto.Crypto.Certificate certificate, CertCache cache)
        {
            // Reset first so a reused context never keeps IsValid or an error from an earlier run.
            IsValid = false;
            ErrorMessage = string.Empty;

            // Starts empty so a failed run exposes no subjects from a previous call.
            this.Subjects = new SubjectsList(null);
            this.KeyRolePath = GetKeyRolePath(certificate);

            int levels = 0;
            // Stays null unless the walk meets a cached certificate; that item's Subjects then
            // become the starting point for the new links below it.
            CertCacheItem lastDivertedCommonBlockCertCacheItem = null;
            // Newly verified links, leaf first; only these are added to the cache.
            var certCacheItems = new List<CertCacheItem>(8); // Size = Max chain level

 
            Proto.Crypto.Certificate loopCert = certificate;
            while (loopCert != null)
            {
                CertifiedPublicKey cpk = loopCert.AsCertifiedPublicKey;
                if (levels == 0)
                    LeafKeyRole = cpk.KeyRole;

                // Computed from the certificate bytes, the same way as Key32 on stored items, so
                // equal bytes land in the same bucket.
                int hash = loopCert.CertificateData.GetHashCode();
                lastDivertedCommonBlockCertCacheItem = cache.GetItem(hash, loopCert.CertificateData);
                if (lastDivertedCommonBlockCertCacheItem != null)
                {
                    // A cached chain skips the signature checks, not the dates: it may have expired since.
                    for (var c = loopCert; c != null && !c.IsRootOfChain; c = c.IssuerCertificate)
                    {
                        // Each link from the cached certificate up to the chain root, root
                        // excluded, must still be inside its date window. For example, a cached
                        // intermediate whose NotAfterOrMin has passed fails here even though its
                        // signature was accepted when it was cached.
                        if (DateTime.UtcNow > c.AsCertifiedPublicKey.NotAfterOrMin || DateTime.UtcNow < c.AsCertifiedPublicKey.NotBeforeOrMax)
                        {
                            ErrorMessage = $"Certificate (KeyRole='{c.AsCertifiedPublicKey.KeyRole}') has expired or is before its active date";
                            return;
                        }
                    }
                    // A cache hit ends the walk: the links above were checked when this item was
                    // cached, so their signatures and roles are not checked again.
                    break;
                }

                // The root gets no signature check; it is accepted only when IsRootOfTrust accepts
                // its key, and it never becomes a cache item.
                if (loopCert.IsRootOfChain)
                {
                    if (loopCert.IsRootOfTrust(out _))
                        break;

                    ErrorMessage = $"The last certificate in the chain (KeyRole='{cpk.KeyRole}', level={levels}) contains Public Key that does not belong to Root-Of-Trust list of trusted Public Keys";
                    return;
                }

                #region Start Verifying
                // A/ verify crypto-signature ..................
                if (!CryptoUtils.VerifyCertificateHashSig(loopCert))
                {
                    // Each failure during the walk returns at once with IsValid still false; the
                    // walk only reads the cache, so nothing has been stored yet.
                    ErrorMessage = $"Invalid signature at level {levels}, KeyRole='{cpk.KeyRole}'";
                    return;
                }

                // A/ verify crypto-signature ..................

                // B/ verify 'subject type' .................
                if (!CertHierarchy.Instance.IsValidSubjectType(cpk.KeyRole, cpk.SubjectType))
                {
                    ErrorMessage = $"SubjectType='{cpk.SubjectType}' is not allowed for KeyRole='{cpk.KeyRole}' at level {levels}";
                    return;
                }
                // B/ verify 'subject type' .................

                // C/ Verify Active Date and Expiration Date
                // C.0/ Expiration Date
                if (DateTime.UtcNow > cpk.NotAfterOrMin)
                {
                    ErrorMessage = $"Certificate at (level {levels}, KeyRole='{cpk.KeyRole}') has expired - '{cpk.NotAfterOrMin}'";
                    return;
                }
                // C.1/ Active Date
                if (DateTime.UtcNow < cpk.NotBeforeOrMax)
                {
                    ErrorMessage = $"Certificate at (level {levels}, KeyRole='{cpk.KeyRole}') is before its active date - '{cpk.NotBeforeOrMax}'";
                    return;
                }
                // C/ Verify Active Date and Expiration Date


                // D/ finally add new cache item
                CertCacheItem cacheItem = new CertCacheItem();
                cacheItem.CertificateData = loopCert.CertificateData;
                cacheItem.CertifiedPublicKey = cpk;
                // Must equal the lookup hash above so that GetItem on a later chain finds this
                // item.
                cacheItem.Key32 = hash;

                // D/ finally add new cache item
                #endregion Start Verifying

                certCacheItems.Add(cacheItem);

                // Moves to the issuer and checks that it may sign for the child. The issuer role
                // is the fixed "ca.root." when the issuer is the chain root, so a leaf directly
                // under the root is tested as IsValidIssuerRole(leaf role, "ca.root.").
                loopCert = loopCert.IssuerCertificate;
                var issuerCpk = loopCert.AsCertifiedPublicKey;
                var issuerKeyRole = loopCert.IsRootOfChain ? "ca.root." : issuerCpk.KeyRole;
                if (!CertHierarchy.Instance.IsValidIssuerRole(cpk.KeyRole, issuerKeyRole))
                {
                    ErrorMessage = $"IssuerKeyRole='{issuerKeyRole}' is not allowed for KeyRole='{cpk.KeyRole}' at level {levels}";
                    return;
                }

                // A.0/ Level
                levels += 1;
            }

            // Seeding from the cached item's Subjects lets a chain that stops at a cached
            // intermediate still carry the subjects of the links above it.
            var traversedSubjects = new SubjectsList(lastDivertedCommonBlockCertCacheItem?.Subjects);

            certCacheItems.Reverse();
            foreach (var item in certCacheItems)
            {
                // A rejected subject stops the run, but items processed earlier in this loop are
                // already in the cache.
                if (!traversedSubjects.AddSubject(item.CertifiedPublicKey.SubjectType, item.CertifiedPublicKey.SubjectName))
                {
                    ErrorMessage = traversedSubjects.ErrorMessage;
                    return;
                }

                // Each cache item gets a SubjectsList built from the subjects up to and including
                // its own; later chains that reach this certificate start from it.
                item.Subjects = new SubjectsList(traversedSubjects);
                cache.AddItem(item);

                levels -= 1;
            }
            this.Subjects = traversedSubjects;

            var certUser = Subjects.User;
            var certDomain = Subjects.Domain;

            if (!string.IsNullOrEmpty(certDomain) && !string.IsNullOrEmpty(certUser))
            {
                if(!SharedUtils.ParseFullUserName(certUser, out _, out var userDomain))
                {
                    ErrorMessage = "Cannot parse User = '" + certUser + "'";
                    return;
                }

                if (certDomain != userDomain)
                {
                    ErrorMessage = "Certificate chain contains both User = '" + certUser + "' and Domain = '" + certDomain + "' that does NOT match domain part of User";
                    return;
                }
            }

            // Reached only when every check above has passed.
            IsValid = true;
        }

        /// <summary>
        /// Diagnostic twin of Validate: walks the whole chain without reading or writing the cache
        /// and records each failure instead of returning. It writes a per-level dump into
        /// ExplainedContent; ErrorMessage keeps only the last failure found.
        /// </summary>
        public void Explain(Proto.Crypto.Certificate certificate)
        {
            IsValid = false;
            ErrorMessage = string.Empty;
            this.Subjects = new SubjectsList(null);

            var sb = new System.Text.StringBuilder(1024);

            int levels = 0;
            CertCacheItem lastDivertedCommonBlockCertCacheItem = null;
            var certCacheItems = new List<CertCacheItem>(8); // Size = Max chain level 


            Proto.Crypto.Certificate loopCert = certificate;
            while (loopCert != null)
            {
                // 111111 Start Logging .......
                sb.AppendLine($"======== level {levels} =========");
                sb.AppendLine(loopCert.Explain());
                // 111111 End Logging .......

                // 2222 Start Algorythm .......
                Proto.Crypto.CertifiedPublicKey cpk = loopCert.AsCertifiedPublicKey;
                if (levels == 0)
                    LeafKeyRole = cpk.KeyRole;

                // The root ends the walk whether or not it is trusted; an untrusted root is only
                // logged.
                if (loopCert.IsRootOfChain)
                {
                    if (!loopCert.IsRootOfTrust(out _))
                    {
                        ErrorMessage = $"The last certificate in the chain (KeyRole='{cpk.KeyRole}', level={levels}) contains Public Key that does not belong to Root-Of-Trust list of trusted Public Keys";
                        sb.AppendLine($"####### ERROR: {ErrorMessage} #######");
                    }

                    sb.AppendLine("======== ROOT OF TRUST (directly above^^^^) =========");
                    break;
                }

                #region Start Verifying

                if (!CryptoUtils.VerifyCertificateHashSig(loopCert))
                {
                    ErrorMessage = $"Invalid signature at level {levels}, KeyRole='{cpk.KeyRole}'";
                    sb.AppendLine($"####### ERROR: {ErrorMessage} #######");
                }


                if (!CertHierarchy.Instance.IsValidSubjectType(cpk.KeyRole, cpk.SubjectType))
                {
                    ErrorMessage = $"SubjectType='{cpk.SubjectType}' is not allowed for KeyRole='{cpk.KeyRole}' at level {levels}";
                    sb.AppendLine($"####### ERROR: {ErrorMessage} #######");
                }

                //Now verify active date and expiration dates
                if (DateTime.UtcNow > cpk.NotAfterOrMin)
                {
                    ErrorMessage = $"Certificate at (level {levels}, KeyRole='{cpk.KeyRole}') has expired - '{cpk.NotAfterOrMin}'";
                    sb.AppendLine($"####### ERROR: {ErrorMessage} #######");
                }

                if (DateTime.UtcNow < cpk.NotBeforeOrMax)
                {
                    ErrorMessage = $"Certificate at (level {levels}, KeyRole='{cpk.KeyRole}') is before its active date - '{cpk.NotBeforeOrMax}'";
                    sb.AppendLine($"####### ERROR: {ErrorMessage} #######");
                }

                CertCacheItem cacheItem = new CertCacheItem();
                cacheItem.CertificateData = loopCert.CertificateData;
                cacheItem.CertifiedPublicKey = cpk;
                cacheItem.Key32 = -1; // we should not cache it during 'explain'

                #endregion Start Verifying

                certCacheItems.Add(cacheItem);

                loopCert = loopCert.IssuerCertificate;
                var issuerCpk = loopCert.AsCertifiedPublicKey;
                var issuerKeyRole = loopCert.IsRootOfChain ? "ca.root." : issuerCpk.KeyRole;
                if (!CertHierarchy.Instance.IsValidIssuerRole(cpk.KeyRole, issuerKeyRole))
                {
                    ErrorMessage = $"IssuerKeyRole='{issuerKeyRole}' is not allowed for KeyRole='{cpk.KeyRole}' at level {levels}";
                    sb.AppendLine($"####### ERROR: {ErrorMessage} #######");
                }

                // A.0/ Level
                levels += 1;
            } // while (loopCert != null)


            // lastDivertedCommonBlockCertCacheItem is only ever null in Explain, so the subject
            // list starts empty and every link is added.
            var traversedSubjects = new SubjectsList(lastDivertedCommonBlockCertCacheItem?.Subjects);
            certCacheItems.Reverse();
            foreach (var item in certCacheItems)
            {
                // Unlike Validate, a rejected subject is logged and the loop goes on with the next
                // link.
                if (!traversedSubjects.AddSubject(item.CertifiedPublicKey.SubjectType, item.CertifiedPublicKey.SubjectName))
                {
                    ErrorMessage = traversedSubjects.ErrorMessage;
                    sb.AppendLine($"####### ERROR: {ErrorMessage} #######");
                }

                item.Subjects = new SubjectsList(traversedSubjects);

                levels -= 1;
            }
            this.Subjects = traversedSubjects;

            var certUser = Subjects.User;
            var certDomain = Subjects.Domain;
            if (!string.IsNullOrEmpty(certDomain) && !string.IsNullOrEmpty(certUser))
            {
                if (!SharedUtils.ParseFullUserName(certUser, out _, out var userDomain))
                {
                    ErrorMessage = "Cannot parse User = '" + certUser + "'";
                    sb.AppendLine($"####### ERROR: {ErrorMessage} #######");
                }

                if (certDomain != userDomain)
                {
                    ErrorMessage = "Certificate chain contains both User = '" + certUser + "' and Domain = '" + certDomain + "' that does NOT match domain part of User";
                    sb.AppendLine($"####### ERROR: {ErrorMessage} #######");
                }
            }

            // Validity depends on whether any step wrote an error, since failures here do not
            // return early.
            IsValid = string.IsNullOrEmpty(ErrorMessage);

            sb.AppendLine("==============  DONE !!! ==============");
            this.ExplainedContent = sb.ToString();
        }

        /// <summary>
        /// The chain's key roles from the root down to the leaf, e.g. "/ca.root./ca.public./ca.domain.".
        /// </summary>
        public static string GetKeyRolePath(Proto.Crypto.Certificate certificate)
        {
            var roles = new List<string>();
            for (var c = certificate; c != null; c = c.IssuerCertificate)
            {
                // Inserting at the front turns the leaf-to-root walk into a root-first path. The
                // root is written as "ca.root." whatever its own KeyRole, matching the issuer role
                // used in Validate.
                roles.Insert(0, c.IsRootOfChain ? "ca.root." : c.AsCertifiedPublicKey.KeyRole);
            }
            return "/" + string.Join("/", roles);
        }

        public string ToShortStr()
        {
            return "";
        }
    }
}
