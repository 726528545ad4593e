/*
 * Identifies a key by its application, key name and key id.
 */
using Obvino.Models.Extensions;

namespace Obvino.Models.KeyData
{
    public class KeyMetadata
    {
        public string AppName { get; set; }
        public string KeyName { get; set; }
        public string KeyId { get; set; }
    }

}
