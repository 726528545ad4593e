using Obvino.Proto.Messaging;
using Obvino.Shared.Core;

namespace Obvino.Messaging.Client
{
    public class MessageParser
    {
        public Proto.Messaging.Message Message;
        public Proto.Messaging.Body Body;
        public string Receiver;
        public SignedHeader SignedHeader;
        public EncryptedHeader EncryptedHeader;

        public string Error;

        Proto.Crypto.CryptoKey ReceiverPrivKey;

        public MessageParser(Proto.Messaging.Message message, string receiver, Proto.Crypto.CryptoKey receiverPrivKey)
        {
            Message = message;
            Receiver = receiver;
            ReceiverPrivKey = receiverPrivKey;
        }

        public bool Parse()
        {
            SignedHeader = GetSignedHeader(Receiver);
            if(SignedHeader == null)
            {
                Error = "Cannot find SignedHeader for Receiver='" + Receiver + "'";
                return false;
            }

            byte[] bytes = CryptoUtils.DecryptAsym(SignedHeader.HeaderEwReceiverPub, ReceiverPrivKey);
            EncryptedHeader = EncryptedHeader.Create(bytes);

            bytes = CryptoUtils.SymDecrypt(Proto.Crypto.SymEncryptedBytes.Create(Message.EncryptedBody), EncryptedHeader.BodySym);
            Body = Proto.Messaging.Body.Create(bytes);

            return true;
        }

        public SignedHeader GetSignedHeader(string receiver)
        {
            foreach(Proto.Crypto.SignedBytes sbytes in Message.SignedHeaders)
            {
                SignedHeader header = SignedHeader.Create(sbytes.Bytes);
                if (header.Receiver == receiver)
                {
                    return header;
                }
            }

            return null;
        }
    }
}
