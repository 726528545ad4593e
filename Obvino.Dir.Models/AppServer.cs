/*
 * Data shapes for certificate lookups: requests name an app plus either a domain or a user and key
 * name, and responses derived from BaseData return the certificates as strings.
 */
using Obvino.Proto;
using Obvino.Proto.Crypto;
using System.Collections.Generic;

namespace Obvino.Dir.Models
{
    public class AppServerCertificates : BaseData
    {
        /// <summary>
        /// Certificates are looked up by string key, so a null key throws and a duplicate key is
        /// rejected when added.
        /// </summary>
        public Dictionary<string, Certificate> Certificates { get; set; }
    }

    public class GetAppServerCertificatesRequest
    {
        public string AppName { get; set; }
        public string Domain { get; set; }
    }

    public class GetAppServerCertificatesResponse : BaseData
    {
        public string ServerReadCertificate { get; set; }
        public string ServerSignCertificate { get; set; }
    }

    public class GetAppUserCertificateRequest
    {
        public string AppName { get; set; }
        public string UserName { get; set; }
        public string KeyName { get; set; }
    }

    public class GetAppUserCertificateResponse : BaseData
    {
        public string AppUserCertificate { get; set; }
    }
}
