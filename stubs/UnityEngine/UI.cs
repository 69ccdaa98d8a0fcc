// Stand-in for the Unity engine's UI, events, event system and scene manager (see Object.cs), and
// the namespaces that generated scripts name in their using lines.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> lstListeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            lstListeners.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in lstListeners.ToArray())
                call();
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
        public Sprite sprite;
    }

    public class Button : Component
    {
        public class ButtonClickedEvent : UnityEngine.Events.UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current { get; set; } = new EventSystem();

        /// <summary>
        /// The object the player last clicked; the host sets it.
        /// </summary>
        public GameObject currentSelectedGameObject { get; set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>
    /// Records the scene asked for; there are no scene files to load.
    /// </summary>
    public static class SceneManager
    {
        static Scene scnActive;

        public static void LoadScene(string sceneName)
        {
            scnActive = new Scene() { name = sceneName };
        }

        public static Scene GetActiveScene()
        {
            return scnActive;
        }
    }
}

namespace UnityEngine.UI.Extensions
{
    class NamespaceHolder
    {
    }
}

namespace UnityEngine.UI.Extensions.Tweens
{
    class NamespaceHolder
    {
    }
}

namespace UnityEngine.Advertisements
{
    class NamespaceHolder
    {
    }
}

namespace UnityEngine.Networking
{
    class NamespaceHolder
    {
    }
}
