/*
 * Opens a received message for one named receiver. Parse first asks GetSignedHeader for that
 * receiver's header, which only counts if the sender's signature verifies against the certificate
 * carried in the message itself. Parse then checks the encrypted body against the hash in that
 * header, decrypts the header with the receiver's private key to recover the body key, and
 * decrypts the body. Results and any failure text are left in public fields, so Parse must return
 * true before Body or EncryptedHeader are read.
 */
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

        /// <summary>
        /// Holds the reason Parse returned false. It may already be set by GetSignedHeader when
        /// Parse adds its own message.
        /// </summary>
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
                // ??= keeps the signature failure text from GetSignedHeader, which is more
                // specific than "cannot find".
                Error ??= "Cannot find SignedHeader for Receiver='" + Receiver + "'";
                return false;
            }

            // The signed header binds the encrypted body by its hash; headers sent before the hash
            // was filled in carry an empty one.
            var bodyHash = SignedHeader.HashOfEncryptedBody;
            if (bodyHash != null && !bodyHash.HashBytes.IsEmpty && !CryptoUtils.GetHash(Message.EncryptedBody, bodyHash.HashAlgo).Equals(bodyHash))
            {
                Error = "The encrypted body does not match its hash in SignedHeader for Receiver='" + Receiver + "'";
                return false;
            }

            // This step must come first, because the decrypted header carries BodySym, which is
            // the only key able to open the body on the next lines.
            byte[] bytes = CryptoUtils.DecryptAsym(SignedHeader.HeaderEwReceiverPub, ReceiverPrivKey);
            EncryptedHeader = EncryptedHeader.Create(bytes);

            bytes = CryptoUtils.SymDecrypt(Proto.Crypto.SymEncryptedBytes.Create(Message.EncryptedBody), EncryptedHeader.BodySym);
            Body = Proto.Messaging.Body.Create(bytes);

            return true;
        }

        public SignedHeader GetSignedHeader(string receiver)
        {
            // The first header whose Receiver matches decides the result. If its signature fails,
            // the search stops with null even if a later header names the same receiver.
            foreach(Proto.Crypto.SignedBytes sbytes in Message.SignedHeaders)
            {
                SignedHeader header = SignedHeader.Create(sbytes.Bytes);
                if (header.Receiver == receiver)
                {
                    // The header counts only when the sender's signature over it verifies.
                    if (!CryptoUtils.VerifyCryptoSig(sbytes.Bytes, sbytes.Sig, Message.SenderCertificate.PublicKey))
                    {
                        Error = "Invalid signature of SignedHeader for Receiver='" + receiver + "'";
                        return null;
                    }
                    return header;
                }
            }

            return null;
        }
    }
}
