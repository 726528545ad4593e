/*
 * Record of one app session that ToLogString renders as a comma-separated line of key='value'
 * pairs; Created is formatted with the current culture's default DateTime format.
 */
using System;

namespace Obvino.Models.Session
{
    public class SessionLogItem
    {
        public string InstanceId { get; set; }
        public int SessionId { get; set; }
        public string App { get; set; }
        public string Ip { get; set; }
        public DateTime Created { get; set; }

        public string ToLogString()
        {
            return string.Format("App='{0}',Ip='{1}',InstanceId='{2}',SessionId='{3}',Created='{4}'", 
                App, Ip, InstanceId, SessionId, Created);
        }
    }
}
