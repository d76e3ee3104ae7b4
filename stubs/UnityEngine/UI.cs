// Stand-in for the Unity engine's UI, event system and scene manager, and for TextMesh Pro (not their
// code): the members that the game's scripts call, written from those calls.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
    }

    public class Image : Graphic
    {
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text { get; set; } = "";
    }
}

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType
    {
        PointerDown,
        PointerClick,
        Drag,
        Drop
    }

    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        public GameObject pointerEnter { get; set; }
    }

    /// <summary>
    /// Calls its entries' listeners when the host delivers a pointer event of their type.
    /// </summary>
    public class EventTrigger : MonoBehaviour
    {
        public List<Entry> triggers { get; set; } = new List<Entry>();

        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public class TriggerEvent
        {
            readonly List<Action<BaseEventData>> listeners = new List<Action<BaseEventData>>();

            public void AddListener(Action<BaseEventData> call)
            {
                listeners.Add(call);
            }

            public void Invoke(BaseEventData data)
            {
                foreach (Action<BaseEventData> listener in listeners)
                {
                    listener(data);
                }
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Takes effect at the end of the frame: the old scene's objects all go and the new one is
        /// built.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            Host.scene_to_load = sceneName;
        }
    }
}
