using System.Net;

namespace TNet
{
    /// <summary>
    /// UDP datagram container.
    /// </summary>

    public struct Datagram
    {
        /// <summary>
        /// Pairs a Buffer with the IPEndPoint it belongs to.
        /// </summary>
        public Buffer buffer;
        public IPEndPoint ip;
    }
}
