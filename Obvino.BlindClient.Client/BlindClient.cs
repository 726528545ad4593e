/*
 * Wraps the blind-session HTTP endpoints. Each method fills a request model from its arguments and
 * posts it to an api/BlindSession route through the inherited post helpers. Poll calls hand those
 * helpers a separate HttpClient with a longer timeout, while other calls use the helpers' default
 * client. MessageSendThenPoll chains a send with a poll for the next message number.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Obvino.BlindApi.Models.BlindSession;
using Obvino.Client.Core;
using Obvino.Models.Http;

namespace Obvino.BlindClient.Client
{
	public partial class BlindClient : ApiClient
	{
		/// <summary>
		/// Used only by the poll methods. Both constructors create it, so it is set before any poll
		/// runs.
		/// </summary>
		private HttpClient pollingClient;

		public BlindClient(ICookieProvider cookieProvider) : base(null, cookieProvider)
		{
			InitPollingClient();
		}
		public BlindClient(string baseUrl, string appName, ICookieProvider cookieProvider) : base(baseUrl, cookieProvider)
		{
			AppName = appName;
			InitPollingClient();
		}

		private void InitPollingClient()
		{
			pollingClient = new HttpClient();
			// Lets a poll request run for up to 200 seconds before this client times it out.
			pollingClient.Timeout = TimeSpan.FromSeconds(200);
		}

		public override string DefaultPort()
		{
			return "5000";
		}

		public async Task<HttpResponseModel<SessionStartResponse>> SessionStartAsync(string pubKey, string message)
		{
			SessionStartRequest req = new SessionStartRequest();
			req.PubKey = pubKey;
			req.Message = message;

			return await HttpPostAsync<SessionStartResponse>("api/BlindSession/SessionStart", req);
		}

		public async Task<HttpResponseModel<MessageGetResponse>> MessageGetAsync(string pubKey)
		{
			MessageGetRequest req = new MessageGetRequest();
			req.PubKey = pubKey;

			return await HttpPostAsync<MessageGetResponse>("api/BlindSession/MessageGet", req);
		}

		public async Task<HttpResponseModel<MessagePollResponse>> MessagePollAsync(string pubKey, int expectedNumber)
		{
			MessagePollRequest req = new MessagePollRequest();
			req.PubKey = pubKey;
			req.ExpectedNumber = expectedNumber;

			return await HttpPostAsync<MessagePollResponse>("api/BlindSession/MessagePoll", req, pollingClient);
		}

		/// <summary>
		/// Blocking version of MessagePollAsync, with the same request and the same polling client.
		/// </summary>
		public HttpResponseModel<MessagePollResponse> MessagePoll(string pubKey, int expectedNumber)
		{
			MessagePollRequest req = new MessagePollRequest();
			req.PubKey = pubKey;
			req.ExpectedNumber = expectedNumber;

			return HttpPost<MessagePollResponse>("api/BlindSession/MessagePoll", req, pollingClient);
		}

		public async Task<HttpResponseModel<MessageSendResponse>> MessageSend(string message,  string receiverPubKey, int messageNumber)
		{
			MessageSendRequest req = new MessageSendRequest();
			req.ReceiverPubKey = receiverPubKey;
			req.MessageNumber = messageNumber;
			req.Message = message;
			
			return await HttpPostAsync<MessageSendResponse>("api/BlindSession/MessageSend", req);
		}
		
		/// <summary>
		/// Sends message number n, then polls the receiver key for n + 1. For example, sending
		/// message 3 waits for message 4.
		/// </summary>
		public async Task<HttpResponseModel<MessagePollResponse>> MessageSendThenPoll(string message, string receiverPubKey, int messageNumber, int timeoutMs)
		{
			MessageSendRequest messageSend = new MessageSendRequest();
			messageSend.ReceiverPubKey = receiverPubKey;
			messageSend.MessageNumber = messageNumber;
			messageSend.Message = message;

			HttpResponseModel<MessageSendResponse> messageSendResponse = await HttpPostAsync<MessageSendResponse>("api/BlindSession/MessageSend", messageSend);
			// A failed send becomes an error response of the poll type, so the caller gets one
			// result type and no poll is made.
			if (!messageSendResponse.IsSuccess())
			{
				return ErrorResponse<MessagePollResponse>(messageSendResponse);
			}

			//begin to poll
			return await MessagePollAsync(receiverPubKey, messageNumber + 1);

		}

	}
}
