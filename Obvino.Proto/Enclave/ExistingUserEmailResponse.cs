/*
 * Holds an enclave reply made of a status, an asymmetrically encrypted mailer request,
 * symmetrically encrypted user data, a username and a hint, and converts it to and from protobuf
 * wire format. The Create factories parse from base64, raw bytes or a ByteString through the
 * shared Parser, which ends up in InternalMergeFrom. Writing goes through WriteTo into
 * InternalWriteTo, and CalculateSize must count exactly the bytes that InternalWriteTo emits. A
 * message field that is absent is null and a string field that is absent is empty. Writing,
 * hashing and merging all skip those absent states, and unrecognised fields are kept so they can
 * be written back out.
 */
using Google.Protobuf;
using Google.Protobuf.Reflection;
using Obvino.Common.Proto.Crypto;
using System;
using System.Diagnostics;
using System.Text.Json;

namespace Obvino.Proto.Enclave;

[DebuggerDisplay("{ToString(),nq}")]
public sealed class ExistingUserEmailResponse : EnclaveResponseBase, IMessage<ExistingUserEmailResponse>, IMessage, IEquatable<ExistingUserEmailResponse>, IDeepCloneable<ExistingUserEmailResponse>, IBufferMessage
{
	/// <summary>
	/// Field numbers become wire tags as (number &lt;&lt; 3) | 2, because every field here is
	/// length-delimited; for example 1 gives 10 and 4 gives 34, which are the literals used in the
	/// write and parse code.
	/// </summary>
	public const int EnclaveStatusFieldNumber = 1;
	public const int EncryptedMailerRequestFieldNumber = 2;
	public const int MailEncryptedUserDataFieldNumber = 3;
	public const int UsernameFieldNumber = 4;
	public const int HintFieldNumber = 5;

	private static readonly MessageParser<ExistingUserEmailResponse> _parser = new MessageParser<ExistingUserEmailResponse>(() => new ExistingUserEmailResponse());

	private UnknownFieldSet? _unknownFields;
	private EnclaveStatus enclaveStatus_;
	private AsymEncryptedBytes encryptedMailerRequest_;
	private SymEncryptedBytes mailEncryptedUserData_;
	private string username_ = "";
	private string hint_ = "";

	public static ExistingUserEmailResponse? Create(string base64string)
	{
		// Null, empty or whitespace input gives null instead of an exception, but text that is not
		// valid base64 still throws FormatException from Convert.FromBase64String.
		if(string.IsNullOrWhiteSpace(base64string))
		{
			return null;
		}

		var bytes = Convert.FromBase64String(base64string);
		return Parser.ParseFrom(bytes);
	}

	public static ExistingUserEmailResponse? Create(byte[] bytes)
	{
		return Parser.ParseFrom(bytes);
	}

	public static ExistingUserEmailResponse? Create(Google.Protobuf.ByteString byteString)
	{
		return Create(byteString.ToByteArray());
	}

	/// <summary>
	/// Exposes the status through the base class's abstract accessor pair, so callers that only
	/// know EnclaveResponseBase can read and set it.
	/// </summary>
	public override EnclaveStatus GetEnclaveStatus()
	{
		return EnclaveStatus;
	}

	public override void SetEnclaveStatus(EnclaveStatus response)
	{
		this.EnclaveStatus = response;
	}

	public static MessageParser<ExistingUserEmailResponse> Parser => _parser;

	public static MessageDescriptor Descriptor => ExistingUserEmailResponseReflection.Descriptor.MessageTypes[0];

	MessageDescriptor IMessage.Descriptor => Descriptor;

	public ExistingUserEmailResponse()
	{
	}

	/// <summary>
	/// Message fields are deep-copied with Clone so that the copy and the source never share
	/// mutable sub-objects; the strings are immutable and can be shared safely.
	/// </summary>
	public ExistingUserEmailResponse(ExistingUserEmailResponse other) : this()
	{
		enclaveStatus_ = other.enclaveStatus_ != null ? other.enclaveStatus_.Clone() : null;
		encryptedMailerRequest_ = other.encryptedMailerRequest_ != null ? other.encryptedMailerRequest_.Clone() : null;
		mailEncryptedUserData_ = other.mailEncryptedUserData_ != null ? other.mailEncryptedUserData_.Clone() : null;
		username_ = other.username_;
		hint_ = other.hint_;
		_unknownFields = UnknownFieldSet.Clone(other._unknownFields);
	}

	public ExistingUserEmailResponse Clone()
	{
		return new ExistingUserEmailResponse(this);
	}

	public EnclaveStatus EnclaveStatus
	{
		get { return enclaveStatus_; }
		set { enclaveStatus_ = value; }
	}

	public AsymEncryptedBytes EncryptedMailerRequest
	{
		get { return encryptedMailerRequest_; }
		set { encryptedMailerRequest_ = value; }
	}

	public SymEncryptedBytes MailEncryptedUserData
	{
		get { return mailEncryptedUserData_; }
		set { mailEncryptedUserData_ = value; }
	}

	public string Username
	{
		get { return username_; }
		// Rejecting null here means Username and Hint are never null, which lets the rest of the
		// class call .Length on them without a null check.
		set { username_ = ProtoPreconditions.CheckNotNull(value, "value"); }
	}

	public string Hint
	{
		get { return hint_; }
		set { hint_ = ProtoPreconditions.CheckNotNull(value, "value"); }
	}

	public override bool Equals(object? other)
	{
		return Equals(other as ExistingUserEmailResponse);
	}

	public bool Equals(ExistingUserEmailResponse? other)
	{
		if(other is null)
		{
			return false;
		}
		if(ReferenceEquals(other, this))
		{
			return true;
		}
		// object.Equals treats two nulls as equal, so two replies that both lack a status still
		// compare equal.
		if(!object.Equals(EnclaveStatus, other.EnclaveStatus))
		{
			return false;
		}
		if(!object.Equals(EncryptedMailerRequest, other.EncryptedMailerRequest))
		{
			return false;
		}
		if(!object.Equals(MailEncryptedUserData, other.MailEncryptedUserData))
		{
			return false;
		}
		if(Username != other.Username)
		{
			return false;
		}
		if(Hint != other.Hint)
		{
			return false;
		}
		return object.Equals(_unknownFields, other._unknownFields);
	}

	public override int GetHashCode()
	{
		// Each present field XORs its hash into the seed 1, and null or empty fields add nothing.
		// Two equal messages therefore produce the same hash.
		int hash = 1;
		if(enclaveStatus_ != null)
		{
			hash ^= EnclaveStatus.GetHashCode();
		}
		if(encryptedMailerRequest_ != null)
		{
			hash ^= EncryptedMailerRequest.GetHashCode();
		}
		if(mailEncryptedUserData_ != null)
		{
			hash ^= MailEncryptedUserData.GetHashCode();
		}
		if(Username.Length != 0)
		{
			hash ^= Username.GetHashCode();
		}
		if(Hint.Length != 0)
		{
			hash ^= Hint.GetHashCode();
		}
		if(_unknownFields != null)
		{
			hash ^= _unknownFields.GetHashCode();
		}
		return hash;
	}

	public override string ToString()
	{
		return JsonFormatter.ToDiagnosticString(this);
	}

	public void WriteTo(CodedOutputStream output)
	{
		output.WriteRawMessage(this);
	}

	void IBufferMessage.InternalWriteTo(ref WriteContext output)
	{
		if(enclaveStatus_ != null)
		{
			// Tag 10 is field 1 with wire type 2, which is followed by a length prefix and the
			// sub-message bytes.
			output.WriteRawTag(10);
			output.WriteMessage(EnclaveStatus);
		}
		if(encryptedMailerRequest_ != null)
		{
			output.WriteRawTag(18);
			output.WriteMessage(EncryptedMailerRequest);
		}
		if(mailEncryptedUserData_ != null)
		{
			output.WriteRawTag(26);
			output.WriteMessage(MailEncryptedUserData);
		}
		if(Username.Length != 0)
		{
			output.WriteRawTag(34);
			output.WriteString(Username);
		}
		if(Hint.Length != 0)
		{
			output.WriteRawTag(42);
			output.WriteString(Hint);
		}
		if(_unknownFields != null)
		{
			_unknownFields.WriteTo(ref output);
		}
	}

	public int CalculateSize()
	{
		int size = 0;
		if(enclaveStatus_ != null)
		{
			// The 1 counts the tag, since every field number here is below 16 and its tag fits in
			// a single varint byte; ComputeMessageSize already includes the length prefix.
			size += 1 + CodedOutputStream.ComputeMessageSize(EnclaveStatus);
		}
		if(encryptedMailerRequest_ != null)
		{
			size += 1 + CodedOutputStream.ComputeMessageSize(EncryptedMailerRequest);
		}
		if(mailEncryptedUserData_ != null)
		{
			size += 1 + CodedOutputStream.ComputeMessageSize(MailEncryptedUserData);
		}
		if(Username.Length != 0)
		{
			size += 1 + CodedOutputStream.ComputeStringSize(Username);
		}
		if(Hint.Length != 0)
		{
			size += 1 + CodedOutputStream.ComputeStringSize(Hint);
		}
		if(_unknownFields != null)
		{
			size += _unknownFields.CalculateSize();
		}
		return size;
	}

	/// <summary>
	/// Sub-messages are merged field by field, creating an empty instance first if this side lacks
	/// one. Strings are overwritten only when the other side's value is non-empty, so merging can
	/// never clear a string.
	/// </summary>
	public void MergeFrom(ExistingUserEmailResponse other)
	{
		if(other == null)
		{
			return;
		}
		if(other.enclaveStatus_ != null)
		{
			if(enclaveStatus_ == null)
			{
				EnclaveStatus = new EnclaveStatus();
			}
			EnclaveStatus.MergeFrom(other.EnclaveStatus);
		}
		if(other.encryptedMailerRequest_ != null)
		{
			if(encryptedMailerRequest_ == null)
			{
				EncryptedMailerRequest = new AsymEncryptedBytes();
			}
			EncryptedMailerRequest.MergeFrom(other.EncryptedMailerRequest);
		}
		if(other.mailEncryptedUserData_ != null)
		{
			if(mailEncryptedUserData_ == null)
			{
				MailEncryptedUserData = new SymEncryptedBytes();
			}
			MailEncryptedUserData.MergeFrom(other.MailEncryptedUserData);
		}
		if(other.Username.Length != 0)
		{
			Username = other.Username;
		}
		if(other.Hint.Length != 0)
		{
			Hint = other.Hint;
		}
		_unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
	}

	public void MergeFrom(CodedInputStream input)
	{
		input.ReadRawMessage(this);
	}

	void IBufferMessage.InternalMergeFrom(ref ParseContext input)
	{
		uint tag;
		// ReadTag returns 0 at the end of the input, which ends the loop.
		while((tag = input.ReadTag()) != 0)
		{
			// Wire type 4 marks the end of a group; returning here leaves that tag for the
			// enclosing parser to handle.
			if((tag & 7) == 4)
			{
				return;
			}
			switch(tag)
			{
				case 10:
					// When a sub-message field appears more than once, its occurrences are merged
					// into the same instance instead of replacing it.
					if(enclaveStatus_ == null)
					{
						EnclaveStatus = new EnclaveStatus();
					}
					input.ReadMessage(EnclaveStatus);
					break;
				case 18:
					if(encryptedMailerRequest_ == null)
					{
						EncryptedMailerRequest = new AsymEncryptedBytes();
					}
					input.ReadMessage(EncryptedMailerRequest);
					break;
				case 26:
					if(mailEncryptedUserData_ == null)
					{
						MailEncryptedUserData = new SymEncryptedBytes();
					}
					input.ReadMessage(MailEncryptedUserData);
					break;
				case 34:
					// When a string field repeats, the last value read wins.
					Username = input.ReadString();
					break;
				case 42:
					Hint = input.ReadString();
					break;
				default:
					// Any tag not listed above is kept in _unknownFields, so it is written back
					// out unchanged by InternalWriteTo.
					_unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
					break;
			}
		}
	}
}
