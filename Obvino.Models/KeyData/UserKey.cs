/*
 * Record of one stored user key, holding its id, owning app, level, name, color, wrapping key id
 * and wrapped key, with a compact text form.
 */
using Obvino.Models.Extensions;

namespace Obvino.Models.KeyData
{
    public class UserKey
    {
        public bool IsInsert { get; set; }
        
        public string Id { get; set; }

        public string AppName { get; set; }

        public int Lev { get; set; }
        
        public string KeyName { get; set; }

        public string KeyColor { get; set; }

        public string WrappingKeyId { get; set; }

        public string WrappedKey { get; set; }

        public string ToShortStr()
        {
            // Ids and the wrapped key are cut to 8 characters by the ToShortStr extension, which
            // returns null for null input. KeyName is shown in full.
            return string.Format("Id='{0}', WrappingKeyId='{1}', Lev={2}, KeyName='{3}', KeyColor='{4}', IsInsert={5}, WrappedKey={6}", 
                Id.ToShortStr(), WrappingKeyId.ToShortStr(), Lev, KeyName, KeyColor, 
                IsInsert, WrappedKey?.ToShortStr());
        }
    }
}
