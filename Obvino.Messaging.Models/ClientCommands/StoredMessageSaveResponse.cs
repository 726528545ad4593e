/*
 * Response data for a save: a Success flag, the stored message id, and nullable create and update
 * dates.
 */
using System;
using Obvino.Proto;

namespace Obvino.Messaging.Models.ClientCommands
{
    public class StoredMessageSaveResponse : BaseData
    {
        public bool Success { get; set; }
        public string StoredMessageId { get; set; }
        public DateTime? CreateDate { get; set; }
        public DateTime? UpdateDate { get; set; }
    }
}
