/*
 * Status fields shared by the response wrappers. Helpers mark, combine, test and raise errors, and
 * copy the status into an OpStatus.
 */
using System;
using Obvino.Models.Data;

namespace Obvino.Models.Http
{
    public class ResponseModelBase
    {
        public string Status { get; set; }
        public string Message { get; set; }
        public string FriendlyMessage { get; set; }

        /// <summary>
        /// Only ERROR fails here, while IsError also treats TIMEOUT as an error, so a TIMEOUT
        /// status counts as both a success and an error.
        /// </summary>
        public bool IsSuccess()
        {
            return Status != "ERROR";
        }

        public bool IsError()
        {
            return Status == "ERROR" || Status == "TIMEOUT";
        }

        public void SetError()
        {
            Status = "ERROR";
        }

        public void SetError(string errorMessage)
        {
            Status = "ERROR";
            Message = errorMessage;
        }

        /// <summary>
        /// Appends rather than replaces: a Message of 'a' followed by AddError("b") gives 'a; b',
        /// and a blank Message is simply set.
        /// </summary>
        public void AddError(string errorMessage)
        {
            Status = "ERROR";
            if (string.IsNullOrWhiteSpace(Message))
            {
                Message = errorMessage;
            }
            else
            {
                Message = Message + "; " + errorMessage;
            }
        }

        public void ThrowIfError()
        {
            if (!IsSuccess())
            {
                throw new ApplicationException("Response Error: '" + Message + "'");
            }
        }

        public OpStatus GetOpStatus()
        {
            return new OpStatus()
            {
                Status = Status,
                Message = Message,
                FriendlyMessage = FriendlyMessage
            };
        }
    }
}
