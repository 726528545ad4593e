/*
 * One stored message with its type, text, creation time and number; the number is a public field.
 */
using System;

namespace Obvino.BlindApi.Models.Services
{
    public class MessageItem
    {
        public string MessageType { get; set; }
        public string Message { get; set; }
        public DateTime CreateDate { get; set; }
        public int MessageNumber;
    }
}
