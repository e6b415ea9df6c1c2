/*
 * Keeps one process-wide table of keyed values that any code can set, read, test or remove.
 */
using System.Collections;

public static class Datastore {
    private static Hashtable m_Datastore = new Hashtable();

    /// <summary>
    /// Replaces any existing entry and returns true only if the key was already present.
    /// </summary>
    public static bool Set(object key, object value) {
        bool rtn = Has(key);
        if (rtn) {
            Remove(key);
        }
        m_Datastore.Add(key, value);
        return rtn;
    }

    public static T Get<T>(object key) {
        return (T)m_Datastore[key];
    }

    public static bool Has(object key) {
        return m_Datastore.ContainsKey(key);
    }

    public static void Remove(object key) {
        m_Datastore.Remove(key);
    }
}
