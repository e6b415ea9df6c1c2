// Stand-in for Unity's UI (UnityEngine.UI Text, Image, InputField) and UnityEngine.Events: nothing is drawn; a text that changes prints one line.
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Shown
    {
        // Keeps the new text and prints it when it differs from the old one.
        public static string Text(GameObject go, string old, string value)
        {
            if (value != old)
                Host.Print("text " + go.name + ": " + (value ?? "").Replace("\n", " | "));
            return value;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        string m_Text = "";

        public string text
        {
            get { return m_Text; }
            set { m_Text = Shown.Text(gameObject, m_Text, value); }
        }
    }

    public class Image : MonoBehaviour
    {
        public Color color = Color.white;
        public float fillAmount = 1f;
    }

    public class InputField : MonoBehaviour
    {
        // Above zero, longer texts are cut to this many characters.
        public int characterLimit;
        string m_Text = "";

        public string text
        {
            get { return m_Text; }
            set
            {
                value = value ?? "";
                if (characterLimit > 0 && value.Length > characterLimit)
                    value = value.Substring(0, characterLimit);
                m_Text = Shown.Text(gameObject, m_Text, value);
            }
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            m_Calls.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in m_Calls.ToArray())
                call(arg0);
        }
    }
}
