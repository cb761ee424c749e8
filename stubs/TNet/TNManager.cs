// Stand-in for TNet (Tasharen Network): TNManager - one client in this process; connects only to a TNServerInstance started here, tells results by broadcast.
using System;
using System.Net;
using System.Reflection;
using TNet;
using UnityEngine;

public class TNManager : MonoBehaviour {
    private static TNManager instance;
    private static uint lastUid = 0xFFFFFF;
    private static int lastPlayerId = 1;

    private int serverPort;
    private bool connected;
    private bool inChannel;
    private object[] pendingConnect; // (bool success, string message), told on the next frame

    internal static TNManager Instance {
        get {
            if (instance == null) {
                GameObject go = new GameObject("Network Manager");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<TNManager>();
            }
            return instance;
        }
    }

    internal static int ServerPort {
        get { return instance != null ? instance.serverPort : 0; }
        set { Instance.serverPort = value; }
    }

    public static bool isConnected { get { return instance != null && instance.connected; } }
    public static bool isInChannel { get { return instance != null && instance.inChannel; } }
    internal static int remoteCalls; // > 0 while another machine's copy runs a call it received (see TNObject.Call)
    public static bool isHosting { get { return remoteCalls == 0 && (!isConnected || TNServerInstance.isActive); } }

    // The result arrives on the next frame as the message OnNetworkConnect(bool success, string message) to every MonoBehaviour.
    public static void Connect(string address, int port) {
        TNManager m = Instance;
        m.connected = m.inChannel = false;
        IPAddress ip;
        bool local = address == "localhost" || (IPAddress.TryParse(address, out ip) && IPAddress.IsLoopback(ip));
        if (local && m.serverPort == port && port != 0) m.pendingConnect = new object[] { true, null };
        else m.pendingConnect = new object[] { false, "Unable to connect to " + address + ":" + port
            + (local ? " (no server is listening on that port)" : " (only servers on this machine can be reached)") };
    }

    public static void Disconnect() {
        if (instance == null) return;
        instance.connected = instance.inChannel = false;
        instance.pendingConnect = null;
    }

    public static void JoinChannel(int channelID) {
        if (isConnected) instance.inChannel = true;
    }

    public static void Create(GameObject go, Vector3 pos, Quaternion rot, bool persistent = true) {
        GameObject copy = (GameObject)Instantiate(go, pos, rot);
        TNObject tno = copy.GetComponent<TNObject>();
        if (tno != null) tno.uid = ++lastUid;
    }

    // Host side (not TNet's): another player joins this channel; told as OnNetworkPlayerJoin(Player) to every MonoBehaviour.
    public static Player SimulatePlayerJoin(string name) {
        Player player = new Player { id = ++lastPlayerId, name = name };
        Broadcast("OnNetworkPlayerJoin", player);
        return player;
    }

    private void Update() {
        if (pendingConnect == null) return;
        object[] result = pendingConnect;
        pendingConnect = null;
        connected = (bool)result[0];
        Broadcast("OnNetworkConnect", result);
    }

    // Calls the method of that name taking these arguments (any access level) on every MonoBehaviour in the scene, as TNet's UnityTools.Broadcast.
    internal static void Broadcast(string methodName, params object[] args) {
        foreach (MonoBehaviour mb in FindObjectsOfType<MonoBehaviour>())
            Call(mb, method => method.Name == methodName && method.GetParameters().Length == args.Length, args);
    }

    // Calls the methods of mb (any access level, up to MonoBehaviour) that match, with these arguments.
    internal static void Call(MonoBehaviour mb, Func<MethodInfo, bool> match, object[] args) {
        for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (match(method)) method.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null);
    }
}
