using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {

    private static T instance = null;

    //	Used to get the Singleton instance.  It there isn't one,
    //	it creates one and names it based on its class name.
    public static T I
    {
        get
        {
            if (instance == null)
            {
                instance = (T)FindObjectOfType(typeof(T));
                if (instance == null)
                {

                    GameObject gameObject = new GameObject();
                    instance = gameObject.AddComponent<T>();
                    gameObject.name = instance.GetType().ToString();

                    Debug.Log("Creating:" + gameObject.name);
                }
            }
            return instance;
        }
    }

    protected virtual void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    protected virtual void Awake()
    {
        CheckInstance();
    }

    protected bool CheckInstance()
    {
        if (this == I)
        {
            return true;
        }
        // Only this duplicate component is destroyed; its GameObject and that object's other
        // components stay.
        Destroy(this);
        return false;
    }

    public static bool IsValid()
    {
        return instance != null;
    }
}
