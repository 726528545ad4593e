/*
 * Holds a messaging Message and its Body in public fields that callers assign directly.
 */
namespace Obvino.Messaging.Client
{
    public class MessageBuilder
    {
        public Proto.Messaging.Message Message;
        public Proto.Messaging.Body Body;

        public MessageBuilder(Proto.Messaging.Message message)
        {
        }
    }
}
