/*
 * Two shared static lists of Firebase transport packets, one for service and one for game,
 * starting empty for other code to fill.
 */
using System.Collections.Generic;
using com.cubeia.firebase.io.protocol;

namespace AppConfig
{
    public class ListHandleResponse
    {
        public static List<ServiceTransportPacket> listServiceTransport = new List<ServiceTransportPacket>();
        public static List<GameTransportPacket> listGameTransport = new List<GameTransportPacket>();
    }
}
