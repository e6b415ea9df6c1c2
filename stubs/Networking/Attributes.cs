// Stand-in for Unity's UNET attributes. There is no weaver: they only mark the project's code, whose
// hand-written Call*/Invoke* members, Network* setters and OnSerialize/OnDeserialize do the work.
using System;

namespace UnityEngine.Networking
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SyncVarAttribute : Attribute { public string hook; }

    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class NetworkSettingsAttribute : Attribute
    {
        public int channel;
        public float sendInterval = 0.1f;
    }
}
