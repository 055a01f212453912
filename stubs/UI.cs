// Stand-in for the game engine's UI and event types: Canvas, Image, Text, Button, ScrollRect, EventSystem,
// UnityAction and UnityEvent (listeners added in code, and persistent ones from data: target object + method).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class PersistentCall
    {
        public GameObject target;
        public string method;
    }

    [Serializable]
    public class UnityEvent
    {
        public List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] List<UnityAction> m_Calls;

        List<UnityAction> Calls { get { return m_Calls ?? (m_Calls = new List<UnityAction>()); } }
        public void AddListener(UnityAction call) { Calls.Add(call); }
        public void RemoveAllListeners() { Calls.Clear(); }

        public void Invoke()
        {
            foreach (PersistentCall pc in m_PersistentCalls ?? new List<PersistentCall>())
            {
                // A persistent call here names only a GameObject and a method, and the first
                // component with that method is called. In Unity, a persistent call targets one
                // specific object and can pass an argument.
                Component c = pc.target == null ? null : pc.target.m_Components.FirstOrDefault(x => Engine.Method(x.GetType(), pc.method) != null);
                if (c != null) Engine.Call(c, pc.method);
            }
            foreach (UnityAction call in Calls.ToList()) call();
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Button : MonoBehaviour
    {
        [Serializable] public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour { }
}
