/*
 * Tunnel session for one public key. It holds two DirectionItem queues, one for each direction,
 * and the constructor creates both. Given a request direction, the two getters return opposite
 * queues: one to write to and one to read from.
 */
using System;

namespace Obvino.BlindApi.Models.Services
{
    public class TunnelSessionItem
    {
        public string PublicKey { get; set; }
        public DateTime CreateDate { get; set; }

        public DirectionItem DirectionMaToCa { get; set; }
        public DirectionItem DirectionCaToMa { get; set; }

        /// <summary>
        /// MA2CA maps to MaToCa; any other value, including null or an unknown string, falls to
        /// CaToMa.
        /// </summary>
        public DirectionItem GetSendingDirection(string requestDirection) {
            switch (requestDirection) {
                case Directions.MA2CA: // MA -> CA ->-|
                    return DirectionMaToCa;

                default: // CA
                    return DirectionCaToMa;
            }
        }

        /// <summary>
        /// Mirror of the sending getter: MA2CA reads CaToMa and any other value reads MaToCa, so
        /// each side reads what the other side sends.
        /// </summary>
        public DirectionItem GetReceivingDirection(string requestDirection) {
            switch (requestDirection) {
                case Directions.MA2CA: // MA -> CA ->-|
                    return DirectionCaToMa;

                default: // CA
                    return DirectionMaToCa;
            }
        }

        public TunnelSessionItem(string publicKey) {
            PublicKey = publicKey;
            CreateDate = DateTime.Now;
            DirectionCaToMa = new DirectionItem(Directions.CA2MA);
            DirectionMaToCa = new DirectionItem(Directions.MA2CA);
        }
    }
}
