using System;
using System.Collections;
using System.Reflection;

// Each test is a new run of the program: the stand-in's world is reset and registered, and what the
// game keeps process-wide from an earlier test (static events, statics that point at destroyed
// objects, Datastore, SteamManager's one-time start) is cleared as a new process would have it.
public static class Fresh
{
    public static void Start()
    {
        Program.Start();
        const BindingFlags statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        foreach (Type type in typeof(Datastore).Assembly.GetTypes())
        {
            if (type.ContainsGenericParameters) continue;
            foreach (FieldInfo field in type.GetFields(statics))
            {
                if (field.IsLiteral || field.IsInitOnly) continue;
                object value = field.GetValue(null);
                if (value is Delegate || (value is UnityEngine.Object && !(UnityEngine.Object)value))
                    field.SetValue(null, null);
            }
        }
        ((Hashtable)typeof(Datastore).GetField("m_Datastore", statics).GetValue(null)).Clear();
        typeof(Datastore).Assembly.GetType("SteamManager").GetField("s_EverInitialized", statics).SetValue(null, false);
    }
}
