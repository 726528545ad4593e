/*
 * Builds response envelopes in two parallel families: HttpResponseModel<T>, limited to BaseData
 * payloads, and the Np-prefixed ResponseModel<T> for any payload type. Error helpers set Status to
 * "ERROR" and carry a technical Message plus a FriendlyMessage. Success helpers set all three
 * strings empty, so callers tell the outcomes apart by Status. Every error overload funnels into
 * the (message, friendlyMessage) form, and the string helpers wrap the same text as the payload.
 */
using System;
using System.Diagnostics;
using System.Net;
using Obvino.Models.Http;
using Obvino.Proto;

namespace Obvino.Shared.Core.Api
{
    public class ApiClientBase
    {
        /// <summary>
        /// Message keeps the exception text and FriendlyMessage names its category: WebException
        /// gives "Network Error", ApplicationException or any subclass gives "Application Error",
        /// anything else gives "Unexpected Error". e must not be null, because e.Message is read on
        /// every path.
        /// </summary>
        public HttpResponseModel<T> ErrorResponse<T>(Exception e) where T : BaseData
        {
            if (e is WebException)
            {
                return ErrorResponse<T>(e.Message, "Network Error");
            }
            if (e is ApplicationException)
            {
                return ErrorResponse<T>(e.Message, "Application Error");
            }

            return ErrorResponse<T>(e.Message, "Unexpected Error");
        }

        /// <summary>
        /// Copies only Message and FriendlyMessage from an earlier response, so a failure can be
        /// handed on with a new payload type.
        /// </summary>
        public HttpResponseModel<T> ErrorResponse<T>(ResponseModelBase response) where T : BaseData
        {
            return ErrorResponse<T>(response.Message, response.FriendlyMessage);
        }

        /// <summary>
        /// Leaves FriendlyMessage null.
        /// </summary>
        public HttpResponseModel<T> ErrorResponse<T>(string message) where T : BaseData
        {
            return ErrorResponse<T>(message, null);
        }

        /// <summary>
        /// Data is left at its default.
        /// </summary>
        public HttpResponseModel<T> ErrorResponse<T>(string message, string friendlyMessage) where T : BaseData
        {
            var response = new HttpResponseModel<T>();
            response.Status = "ERROR";
            response.Message = message;
            response.FriendlyMessage = friendlyMessage;
            return response;
        }

        public HttpResponseModel<T> SuccessResponse<T>(T responseData) where T : BaseData
        {
            var response = new HttpResponseModel<T>();
            response.Status = String.Empty;
            response.Message = String.Empty;
            response.FriendlyMessage = String.Empty;
            response.Data = responseData;
            return response;
        }
        /// <summary>
        /// The new() constraint lets Data be an empty T instead of null.
        /// </summary>
        public HttpResponseModel<T> SuccessResponse<T>() where T : BaseData, new()
        {
            var response = new HttpResponseModel<T>();
            response.Status = String.Empty;
            response.Message = String.Empty;
            response.FriendlyMessage = String.Empty;
            response.Data = new T();
            return response;
        }

        public StringResponse GetStringResponse(string value)
        {
            StringResponse svr = new StringResponse();
            svr.StringValue = value;
            return svr;
        }

        public HttpResponseModel<StringResponse> ErrorStringResponse(string error)
        {
            // Both the envelope Message and the payload's StringValue carry the error text.
            HttpResponseModel<StringResponse> ret = ErrorResponse<StringResponse>(error);
            ret.Data = GetStringResponse(error);
            return ret;
        }

        public HttpResponseModel<StringResponse> SuccessStringResponse(string response)
        {
            return SuccessResponse<StringResponse>(GetStringResponse(response));
        }

        public HttpResponseModel<StringResponse> SuccessStringResponse()
        {
            // Data is a StringResponse whose StringValue is null, not a null Data.
            return SuccessStringResponse(null);
        }
       
        /// <summary>
        /// Because of Conditional("DEBUG"), calls and their argument expressions are dropped from
        /// builds without the DEBUG symbol.
        /// </summary>
        [Conditional("DEBUG")]
        public void LogDebug(string message)
        {
            Console.WriteLine(DateTime.Now.ToString() + " - " + message);
        }


        /// <summary>
        /// Same exception-to-category mapping as ErrorResponse&lt;T&gt;(Exception), for the
        /// unconstrained ResponseModel&lt;T&gt;.
        /// </summary>
        public ResponseModel<T> NpErrorResponse<T>(Exception e) 
        {
            if (e is WebException)
            {
                return NpErrorResponse<T>(e.Message, "Network Error");
            }

            if (e is ApplicationException)
            {
                return NpErrorResponse<T>(e.Message, "Application Error");
            }

            return NpErrorResponse<T>(e.Message, "Unexpected Error");
        }

        public ResponseModel<T> NpErrorResponse<T>(ResponseModelBase response)
        {
            return NpErrorResponse<T>(response.Message, response.FriendlyMessage);
        }


        public ResponseModel<T> NpErrorResponse<T>(string message)
        {
            return NpErrorResponse<T>(message, null);
        }

        public ResponseModel<T> NpErrorResponse<T>(string message, string friendlyMessage)
        {
            var response = new ResponseModel<T>();
            response.Status = "ERROR";
            response.Message = message;
            response.FriendlyMessage = friendlyMessage;
            return response;
        }

        public ResponseModel<T> NpSuccessResponse<T>(T responseData) 
        {
            var response = new ResponseModel<T>();
            response.Status = string.Empty;
            response.Message = string.Empty;
            response.FriendlyMessage = string.Empty;
            response.Data = responseData;
            return response;
        }
        /// <summary>
        /// Unlike SuccessResponse&lt;T&gt;(), this leaves Data at default(T), which is null for
        /// reference types, since T has no new() constraint.
        /// </summary>
        public ResponseModel<T> NpSuccessResponse<T>() 
        {
            var response = new ResponseModel<T>();
            response.Status = string.Empty;
            response.Message = string.Empty;
            response.FriendlyMessage = string.Empty;
            return response;
        }

        public ResponseModel<string> NpErrorStringResponse(string error)
        {
            // The error text goes both into Message and into Data.
            var ret = NpErrorResponse<string>(error);
            ret.Data = error;
            return ret;
        }

        public ResponseModel<string> NpSuccessStringResponse(string response)
        {
            return NpSuccessResponse<string>(response);
        }

        public ResponseModel<string> NpSuccessStringResponse()
        {
            // Data ends up null.
            return NpSuccessStringResponse(null);
        }
    }
}
