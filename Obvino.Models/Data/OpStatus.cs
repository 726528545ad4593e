/*
 * Status record with the same three fields as a response wrapper. It is built from an
 * HttpResponseModel or filled directly, then checked with IsSuccess or ThrowIfError.
 */
using Obvino.Models.Http;
using Obvino.Proto;

namespace Obvino.Models.Data
{
    public class OpStatus
    {
        public string Status { get; set; }
        public string Message { get; set; }
        public string FriendlyMessage { get; set; }

        public OpStatus()
        {

        }

        public OpStatus(HttpResponseModel<BaseData> response)
        {
            Status = response.Status;
            Message = response.Message;
            FriendlyMessage = response.FriendlyMessage;
        }

        /// <summary>
        /// Only the exact text ERROR means failure, so a null, empty or TIMEOUT status all count as
        /// success.
        /// </summary>
        public bool IsSuccess()
        {
            return (Status != "ERROR");
        }

        public void ThrowIfError()
        {
            if (!IsSuccess())
            {
                throw new System.ApplicationException("Status Error: '" + Message + "'");
            }
        }

        /// <summary>
        /// An empty status is not ERROR, so a cleared instance reports success.
        /// </summary>
        public void Clear()
        {
            Status = string.Empty;
            Message = string.Empty;
            FriendlyMessage = string.Empty;
        }
    }
}
