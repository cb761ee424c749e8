// Stand-in for TNet (Tasharen Network): TNet.Tools/Buffer/Player - this machine's address, the datagram buffer type, and a joining player.
using System.Net;

namespace TNet {
    public static class Tools {
        public static IPAddress localAddress { get { return IPAddress.Loopback; } }
    }

    public class Buffer { }

    public class Player {
        public int id;
        public string name;
    }
}
