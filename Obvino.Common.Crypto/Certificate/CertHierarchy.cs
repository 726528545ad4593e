/*
 * Keeps two fixed tables keyed by a certificate's role string: one lists the roles its issuer may
 * hold, the other lists the subject types it may name. The constructor fills both tables and the
 * two query methods only read them. The issuer table forms a chain: ca.public. is issued by
 * ca.root., which leads down through ca.domain. to the domain_config and domain_accounts roles,
 * then ca.user. and the app and server key roles. Both lookups compare strings exactly and
 * case-sensitively, trailing dot included.
 */
using System;
using System.Collections.Generic;

namespace Obvino.Common.Crypto.Certificate
{
    public class CertHierarchy
    {
        /// <summary>
        /// One shared instance; building another one gives identical tables.
        /// </summary>
        static public CertHierarchy Instance = new CertHierarchy();

        /// <summary>
        /// Maps a certificate's role to the roles its issuer may hold.
        /// </summary>
        private Dictionary<string, List<string>> IssuerKeyRoles;
        /// <summary>
        /// Maps a certificate's role to the subject types it may name.
        /// </summary>
        private Dictionary<string, List<string>> SubjectTypes;

        public CertHierarchy()
        {
            InitIssuerKeyRoles();
            InitSubjectTypes();
        }

        /// <summary>
        /// Gives true only when myRole is a key and issuerRole exactly equals one of its entries;
        /// an unknown myRole gives false. Example: ("ca.user.", "ca.domain_accounts.") is true,
        /// ("ca.user.", "ca.domain.") is false. A null myRole makes TryGetValue throw
        /// ArgumentNullException.
        /// </summary>
        public bool IsValidIssuerRole(string myRole, string issuerRole)
        {
            List<string> allowedIssuerRoles;
            if (IssuerKeyRoles.TryGetValue(myRole, out allowedIssuerRoles))
            {
                foreach (string allowedRole in allowedIssuerRoles)
                {
                    if (allowedRole == issuerRole)
                    {
                        return true;
                    }
                }
            }
            
            return false;
        }

        /// <summary>
        /// Same lookup as IsValidIssuerRole, against the subject-type table; for example
        /// ("server.key_api.", "server") is true and ("server.key_api.", "user") is false.
        /// </summary>
        public bool IsValidSubjectType(string myRole, string mySubjectType)
        {
            List<string> allowedSubjectTypes;
            if (SubjectTypes.TryGetValue(myRole, out allowedSubjectTypes))
            {
                foreach (string allowedSubjectType in allowedSubjectTypes)
                {
                    if (allowedSubjectType == mySubjectType)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Dictionary.Add throws on a repeated key, so each role can appear only once here.
        /// </summary>
        void InitIssuerKeyRoles()
        {
            // The capacity of 16 equals the number of roles added below.
            IssuerKeyRoles = new Dictionary<string, List<string>>(16);
            // ca.root. appears only as an issuer and has no entry of its own, so both query
            // methods return false when it is passed as myRole.
            IssuerKeyRoles.Add("ca.public.", new List<string> { "ca.root." });
            IssuerKeyRoles.Add("ca.domain.", new List<string> { "ca.public." });
            IssuerKeyRoles.Add("ca.domain_config.", new List<string> { "ca.domain." });
            IssuerKeyRoles.Add("ca.domain_accounts.", new List<string> { "ca.domain." });
            IssuerKeyRoles.Add("ca.user.", new List<string> { "ca.domain_accounts." });
            IssuerKeyRoles.Add("ca.app_user.", new List<string> { "ca.user." });

            // Every client-side key role is issued by ca.user.
            IssuerKeyRoles.Add("mobile_app.api_access.", new List<string> { "ca.user." });
            IssuerKeyRoles.Add("client_app.api_access.", new List<string> { "ca.user." });
            IssuerKeyRoles.Add("client_app.message_read.", new List<string> { "ca.user." });
            IssuerKeyRoles.Add("client_app.message_sign.", new List<string> { "ca.user." });

            // Every server and s2s role is issued by ca.domain_config.
            IssuerKeyRoles.Add("server.mobile_api.", new List<string> { "ca.domain_config." });
            IssuerKeyRoles.Add("server.messaging_api.", new List<string> { "ca.domain_config." });
            IssuerKeyRoles.Add("server.key_api.", new List<string> { "ca.domain_config." });
            IssuerKeyRoles.Add("server.storage_api.", new List<string> { "ca.domain_config." });
            IssuerKeyRoles.Add("s2s.message_read.", new List<string> { "ca.domain_config." });
            IssuerKeyRoles.Add("s2s.message_sign.", new List<string> { "ca.domain_config." });    
        }

        /// <summary>
        /// Holds the same 16 role keys as InitIssuerKeyRoles; a new role must be added to both
        /// tables, or one of the two checks rejects it.
        /// </summary>
        void InitSubjectTypes()
        {
            SubjectTypes = new Dictionary<string, List<string>>(16);
            SubjectTypes.Add("ca.public.", new List<string> { "ca" });
            SubjectTypes.Add("ca.domain.", new List<string> { "domain" });
            SubjectTypes.Add("ca.domain_config.", new List<string> { "domain" });
            SubjectTypes.Add("ca.domain_accounts.", new List<string> { "domain" });
            SubjectTypes.Add("ca.user.", new List<string> { "user" });
            SubjectTypes.Add("ca.app_user.", new List<string> { "app" });
            SubjectTypes.Add("mobile_app.api_access.", new List<string> { "user" });
            SubjectTypes.Add("client_app.api_access.", new List<string> { "app" });
            SubjectTypes.Add("client_app.message_read.", new List<string> { "app" });
            SubjectTypes.Add("client_app.message_sign.", new List<string> { "app" });

            SubjectTypes.Add("server.mobile_api.", new List<string> { "server" });
            SubjectTypes.Add("server.messaging_api.", new List<string> { "server" });
            SubjectTypes.Add("server.key_api.", new List<string> { "server" });
            SubjectTypes.Add("server.storage_api.", new List<string> { "server" });
            SubjectTypes.Add("s2s.message_read.", new List<string> { "server" });
            SubjectTypes.Add("s2s.message_sign.", new List<string> { "server" });
        }

        public string ToShortStr()
        {
            return String.Empty;
        }

    }


}
