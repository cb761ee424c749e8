// Stand-in for TNet (Tasharen Network): TNServerInstance and TNAutoJoin - a game server "started" in this process (no sockets), and joining its channel on connect.
using UnityEngine;

public static class TNServerInstance {
    public static bool isActive { get { return TNManager.ServerPort != 0; } }

    public static bool Start(int tcpPort, int udpPort, string fileName, int lanBroadcastPort) {
        TNManager.ServerPort = tcpPort;
        return true;
    }
}

public class TNAutoJoin : MonoBehaviour {
    public int channelID = 1;

    private void OnNetworkConnect(bool success, string message) {
        if (success) TNManager.JoinChannel(channelID);
    }
}
