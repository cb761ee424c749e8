// Stand-in for TNet (Tasharen Network): TNObject/TNBehaviour/RFC - remote calls go to the [RFC] methods of every TNObject with the same uid in this process.
using System;
using System.Reflection;
using TNet;
using UnityEngine;

namespace TNet {
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RFC : Attribute {
        public readonly byte id;
        public RFC(byte rid) { id = rid; }
    }
}

public class TNObject : MonoBehaviour {
    public uint uid;

    // The player this object belongs to: a copy owned by another machine's player is not ours (0 is this machine's player).
    public int ownerID;

    public bool isMine { get { return ownerID == 0; } }

    // Others/OthersSaved: every copy but this one; any other target: every copy. A uid of 0 is not networked: only this object.
    public void Send(byte rfcID, Target target, params object[] objs) {
        bool others = target == Target.Others || target == Target.OthersSaved;
        foreach (TNObject o in FindObjectsOfType<TNObject>())
            if (o == this ? !others : uid != 0 && o.uid == uid) o.Call(rfcID, objs);
    }

    // A copy owned by another machine's player runs the call as that machine would, which is not the host.
    private void Call(byte rfcID, object[] args) {
        if (!isMine) TNManager.remoteCalls++;
        try { CallHere(rfcID, args); } finally { if (!isMine) TNManager.remoteCalls--; }
    }

    private void CallHere(byte rfcID, object[] args) {
        foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
            TNManager.Call(mb, method => { RFC rfc = method.GetCustomAttribute<RFC>(); return rfc != null && rfc.id == rfcID; }, args);
    }
}

public abstract class TNBehaviour : MonoBehaviour {
    private TNObject mTNO;

    public TNObject tno { get { return mTNO != null ? mTNO : (mTNO = GetComponent<TNObject>()); } }
}
