/*
 * Sets up an encrypted messaging session from a scanned QR command and sends requests through a
 * polling client bound to a tunnel. InitMobileApplication picks fresh or stored keys depending on
 * whether the command is a session request, starts the tunnel lookup without waiting, and resets
 * the counters; InitClientApplication then saves the keys. AddMessage numbers each outgoing
 * request and waits for the tunnel lookup, and UpdateMemberSettings and PostPackage send through
 * it. PostPackage wraps a request with catalog, variables and the last package into an HTTP-typed
 * message.
 */
using Google.Protobuf;
using Newtonsoft.Json;
using Obvino;
using Obvino.Client.Core;
using Obvino.Models.Data;
using Obvino.Proto.Api;
using Obvino.Proto.Api.Blind;
using Obvino.Proto.Api.Core;
using Obvino.Proto.Crypto;
using Obvino.Services.Account;
using Obvino.Shared.Core;
using Zenvafen.BlindApi.Data;
using Zenvafen.BlindApi.Models;
using Zenvafen.BlindApi.Services;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Zenvafen.BlindApi.Client
{
	public partial class BlindClient : ApiClient
	{
		private PollingClient _pollingClient;
		/// <summary>
		/// Starts completed, so awaiting it before InitMobileApplication has run returns at once.
		/// </summary>
		private Task _pollingClientInit = Task.CompletedTask;
		private int _expectedResponseNumber;
		/// <summary>
		/// Pre-incremented in AddMessage, so after a reset the first message carries 1.
		/// </summary>
		private int _messageNumber;
		private CryptoKey _sessionKey;
		private AsymKeyItem _senderAsym;
		private AsymKeyItem _receiverAsym;
		private string _tunnelPubKey;

		public CryptoKey SessionKey { get => _sessionKey; set => _sessionKey = value; }
		public AsymKeyItem SenderAsym { get => _senderAsym; set => _senderAsym = value; }
		public AsymKeyItem ReceiverAsym { get => _receiverAsym; set => _receiverAsym = value; }
		public string TunnelPubKey { get => _tunnelPubKey; set => _tunnelPubKey = value; }
		public int MessageNumber { get => _messageNumber; set => _messageNumber = value; }
		public int ExpectedResponseNumber { get => _expectedResponseNumber; set => _expectedResponseNumber = value; }

		private async Task InitPollingClient()
		{
			var tunnel = await GetTunnelByPubKey(TunnelPubKey);
			_pollingClient = new PollingClient
			{
				Channel = tunnel.Channel,
				Receiptor = tunnel.Asym
			};
		}

		public void InitMobileApplication(QrCommand qc, AsymKeyItem senderKeyItem)
		{
			// A session request gets a new key pair, Ed25519 on the Blind channel and X25519
			// otherwise; any other command reuses the stored pair.
			if (qc.CommandType == CommandType.SessionRequest)
				Asym = AsymGenerator.GenerateItem(qc.Channel == QrChannelType.Blind ? AsymKeyType.Ed25519 : AsymKeyType.X25519);
			else
				Asym = _BlindRepo.GetAsym();

			// For session requests, InitRandomSenderKeys later replaces this key with a new
			// CryptoKey whose Variation stays at its default.
			InitFromQrCommand(qc);
			
			SenderAsym = senderKeyItem;
			// This receiver key is kept only for session requests; the else branch swaps in the
			// stored one.
			ReceiverAsym = AsymGenerator.GenerateItem(AsymKeyType.X25519);
			// The tunnel lookup goes on after this method returns; AddMessage and SetProfile await
			// it before they use _pollingClient, and a lookup error surfaces there.
			_pollingClientInit = InitPollingClient();
			// Reset before any send, so numbering restarts with each new session.
			ResetMessageNumbers();
			if (qc.CommandType == CommandType.SessionRequest)
				InitRandomSenderKeys();
			else
			{
				// The QR command carries the ids of the stored sender and receiver keys.
				SenderAsym = _BlindRepo.GetSenderAsymById(qc.SenderKeyId);
				ReceiverAsym = _BlindRepo.GetReceiverAsymById(qc.ReceiverKeyId);
			}
		}

		/// <summary>
		/// Saves the key pair, sender and receiver keys and session key; call only after
		/// InitMobileApplication has set them.
		/// </summary>
		public void InitClientApplication()
		{
			_BlindRepo.SaveAsym(Asym);
			_BlindRepo.SaveSenderAsym(SenderAsym);
			_BlindRepo.SaveReceiverAsym(ReceiverAsym);
			_BlindRepo.SaveCryptoKey(SessionKey);
		}

		private void ResetMessageNumbers()
		{
			MessageNumber = 0;
			ExpectedResponseNumber = 0;
		}

		private void InitRandomSenderKeys()
		{
			// The sender pair uses the same key type as Asym, and its public key is recomputed
			// from the private key.
			SenderAsym = AsymGenerator.GenerateItem(Asym.KeyType);
			SenderAsym.PublicKey = Crypt.GeneratePublicKeyDiffie(Asym.KeyType, SenderAsym.PrivateKey);

			// The session key is the Diffie-Hellman secret of Asym's private key and the sender's
			// public key.
			SessionKey = new CryptoKey
			{
				Key = Crypt.DiffieHellman(Convert.FromBase64String(Asym.PrivateKey), Convert.FromBase64String(SenderAsym.PublicKey), Asym.KeyType)
			};
		}

		private void InitFromQrCommand(QrCommand qc)
		{
			SessionKey = new CryptoKey
			{
				Key = Convert.FromBase64String(qc.SessionKey),
				Variation = (CryptoVariation)qc.CryptoVariation
			};
		}

		public async Task AddMessage(MessagingRequest request)
		{
			// The counter rises even if the send below throws.
			request.MsgCntr = ++MessageNumber;
			request.DataCatalogType = _dataPackageRepository.GetDataCatalogType();
			// An error from the tunnel lookup is thrown here.
			await _pollingClientInit;
			await _pollingClient.AsynchronousRequest(request);
		}

		public async Task<MemberData> SetProfile(MemberData profileData)
		{
			var request = new MessagingRequest()
			{
				Type = MessagingRequestType.Generic,
				Generic = new MessagingRequest.Types.Generic() { Content = ByteString.CopyFromUtf8(profileData.ProtoData()) }
			};
			await _pollingClientInit;
			var response = await _pollingClient.SynchronousRequest(request);
			// Single throws unless exactly one member of the stored building has this fingerprint.
			return _BlindRepo.GetBuilding().Members.Single(x => x.Fingerprint == profileData.Fingerprint);
		}

		public async Task RemoveMembership(string fingerprint)
		{
			await PostPackage("user", "removeMembership", new MemberData() { Fingerprint = fingerprint });
		}

		public BuildingRequest GetBuildingFromBlindRequest() => _BlindRepo.GetBuilding();

		public async Task UpdateMemberSettings()
		{
			var building = _BlindRepo.GetBuilding();
			await AddMessage(new MessagingRequest
			{
				Type = MessagingRequestType.Generic,
				Generic = new MessagingRequest.Types.Generic() { Content = ByteString.CopyFromUtf8(building.Member.ProtoData()) }
			});
		}

		public async Task PostPackage(string module, string method, GeneralRequest request)
		{

			// Each package embeds the previous one next to its data.
			var lastPackage = _dataPackageRepository.GetLastDataPackage();
			var package = new DataPackage
			{
				Catalog = JsonConvert.SerializeObject(_dataPackageRepository.GetDataCatalog()),
				Class = request.GetType().Name,
				DateCreated = DateTime.Now,
				CatalogType = DataPackage.Types.CatalogType.All,
				Origin = DataOperation.Origin.Local,
				VariablesMerged = _dataPackageRepository.GetVariablesMerged(),
				VariablesSerialized = JsonConvert.SerializeObject(_dataPackageRepository.GetVariables()),
				Package = JsonConvert.SerializeObject(new { Data = request, Previous = lastPackage })
			};
			// Once the "Voting:Vote" variable is merged, the catalog is marked Queued and
			// compressed.
			if (_dataPackageRepository.IsVariableMerged("Voting:Vote"))
			{
				package.CatalogType = DataPackage.Types.CatalogType.Queued;
				package.CompressCatalog();
			}

			// The path is module/method, so RemoveMembership posts to "user/removeMembership".
			await AddMessage(new MessagingRequest()
			{
				Type = MessagingRequestType.Http,
				Http = new HttpRequest($"{module}/{method}", package.ProtoData())
			});
		}
	}
}
