/*
 * Builds the response envelopes returned to callers of the API client. An error envelope has
 * Status "ERROR", a Message and an optional FriendlyMessage. A success envelope has all three
 * strings empty and, in the generic forms, Data set. There are three families:
 * HttpResponseModel<T> restricted to BaseData, the Np-prefixed ResponseModel<T> for any T, and the
 * non-generic ResponseModel. The exception overloads classify by exception type into a fixed
 * friendly label.
 */
using System;
using Obvino.Models.Http;
using Obvino.Proto;

namespace Obvino.Common.Client.Api;

public class CommonContext
{
    /// <summary>
    /// WebException maps to "Network Error", ApplicationException to "Application Error" and
    /// anything else to "Unexpected Error". Message always carries e.Message.
    /// </summary>
    public HttpResponseModel<T> ErrorResponse<T>(Exception e) where T : BaseData
    {
        if (e is System.Net.WebException)
        {
            return ErrorResponse<T>(e.Message, "Network Error");
        }
        else if (e is ApplicationException)
        {
            return ErrorResponse<T>(e.Message, "Application Error");
        }
        else
        {
            return ErrorResponse<T>(e.Message, "Unexpected Error");
        }
    }

    /// <summary>
    /// Copies Message and FriendlyMessage from another response, so a failure with one payload type
    /// can be returned as another. Status becomes "ERROR" whatever the source held.
    /// </summary>
    public HttpResponseModel<T> ErrorResponse<T>(ResponseModelBase response) where T : BaseData
    {
        return ErrorResponse<T>(response.Message, response.FriendlyMessage);
    }

    public static HttpResponseModel<T> ErrorResponse<T>(string message) where T : BaseData
    {
        return ErrorResponse<T>(message, null);
    }

    public static HttpResponseModel<T> ErrorResponse<T>(string message, string friendlyMessage) where T : BaseData
    {
        return new HttpResponseModel<T>()
        {
            Status = "ERROR",
            Message = message,
            FriendlyMessage = friendlyMessage,
        };
    }

    public static HttpResponseModel<T> SuccessResponse<T>(T responseData) where T : BaseData
    {
        return new HttpResponseModel<T>()
        {
            Status = string.Empty,
            Message = string.Empty,
            FriendlyMessage = string.Empty,
            Data = responseData
        };
    }

    /// <summary>
    /// Unlike the static overload, Data is a new T rather than a supplied value, so callers always
    /// get a non-null payload.
    /// </summary>
    public HttpResponseModel<T> SuccessResponse<T>() where T : BaseData, new()
    {
        return new HttpResponseModel<T>()
        {
            Status = string.Empty,
            Message = string.Empty,
            FriendlyMessage = string.Empty,
            Data = new T()
        };
    }

    public static StringResponse GetStringResponse(string value)
    {
        return new StringResponse()
        {
            StringValue = value
        };
    }

    /// <summary>
    /// The error text goes into both Message and Data.StringValue, so code reading either field
    /// sees it.
    /// </summary>
    public static HttpResponseModel<StringResponse> ErrorStringResponse(string error)
    {
        HttpResponseModel<StringResponse> response = ErrorResponse<StringResponse>(error);

        response.Data = GetStringResponse(error);

        return response;
    }

    public static HttpResponseModel<StringResponse> SuccessStringResponse(string response)
    {
        return SuccessResponse<StringResponse>(GetStringResponse(response));
    }

    public HttpResponseModel<StringResponse> SuccessStringResponse()
    {
        return SuccessStringResponse(null);
    }

    /// <summary>
    /// Calls to this are removed at compile time unless DEBUG is defined where they are made, so
    /// release builds print nothing.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG")]
    public void LogDebug(string message)
    {
        Console.WriteLine(DateTime.Now.ToString() + " - " + message);
    }

    /// <summary>
    /// Uses the same type-to-label mapping as the HttpResponseModel overload, but this one is
    /// static and produces ResponseModel&lt;T&gt;.
    /// </summary>
    public static ResponseModel<T> NpErrorResponse<T>(Exception e)
    {
        if (e is System.Net.WebException)
        {
            return NpErrorResponse<T>(e.Message, "Network Error");
        }
        else if (e is ApplicationException)
        {
            return NpErrorResponse<T>(e.Message, "Application Error");
        }
        else
        {
            return NpErrorResponse<T>(e.Message, "Unexpected Error");
        }
    }

    public static ResponseModel<T> NpErrorResponse<T>(ResponseModelBase response)
    {
        return NpErrorResponse<T>(response.Message, response.FriendlyMessage);
    }

    public static ResponseModel<T> NpErrorResponse<T>(string message)
    {
        return NpErrorResponse<T>(message, null);
    }

    public static ResponseModel<T> NpErrorResponse<T>(string message, string friendlyMessage)
    {
        return new ResponseModel<T>()
        {
            Status = "ERROR",
            Message = message,
            FriendlyMessage = friendlyMessage,
        };
    }

    public static ResponseModel<T> NpSuccessResponse<T>(T responseData)
    {
        return new ResponseModel<T>()
        {
            Status = string.Empty,
            Message = string.Empty,
            FriendlyMessage = string.Empty,
            Data = responseData
        };
    }

    /// <summary>
    /// Data keeps the default for T, which is null for reference types, unlike the instance
    /// SuccessResponse&lt;T&gt;() that creates one.
    /// </summary>
    public static ResponseModel<T> NpSuccessResponse<T>()
    {
        return new ResponseModel<T>()
        {
            Status = string.Empty,
            Message = string.Empty,
            FriendlyMessage = string.Empty
        };
    }

    /// <summary>
    /// Like ErrorStringResponse, except the text is stored directly as Data.
    /// </summary>
    public static ResponseModel<string> NpErrorStringResponse(string error)
    {
        ResponseModel<string> response = NpErrorResponse<string>(error);

        response.Data = error;

        return response;
    }

    public static ResponseModel<string> NpSuccessStringResponse(string response)
    {
        return NpSuccessResponse<string>(response);
    }

    public static ResponseModel<string> NpSuccessStringResponse()
    {
        return NpSuccessStringResponse(null);
    }

    /// <summary>
    /// These non-generic builders set FriendlyMessage to an empty string on errors, whereas the
    /// generic ErrorResponse(message) leaves it null.
    /// </summary>
    public static ResponseModel SuccessResponse2()
    {
        return new ResponseModel()
        {
            Status = string.Empty,
            Message = string.Empty,
            FriendlyMessage = string.Empty
        };
    }

    public static ResponseModel ErrorResponse2(string message)
    {
        return new ResponseModel()
        {
            Status = "ERROR",
            Message = message,
            FriendlyMessage = string.Empty
        };
    }

    public ResponseModel SuccessResponse()
    {
        return new ResponseModel()
        {
            Status = string.Empty,
            Message = string.Empty,
            FriendlyMessage = string.Empty
        };
    }

    public ResponseModel SuccessResponse(string message)
    {
        return new ResponseModel()
        {
            Status = string.Empty,
            Message = message,
            FriendlyMessage = string.Empty
        };
    }

    public ResponseModel ErrorResponse(string message)
    {
        return new ResponseModel()
        {
            Status = "ERROR",
            Message = message,
            FriendlyMessage = string.Empty
        };
    }

    /// <summary>
    /// Keeps only e.Message, without the type-based label the generic overloads add.
    /// </summary>
    public ResponseModel ErrorResponse(Exception e)
    {
        return ErrorResponse(e.Message);
    }
}
