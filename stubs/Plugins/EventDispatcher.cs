// Stand-in for the Android native plug-in's base classes: SA_Singleton<T> and the named-event
// dispatcher of UnionAssets.FLE (CEvent, EventDispatcher).
using System.Collections.Generic;
using UnityEngine;

namespace UnionAssets.FLE
{
    public delegate void EventHandlerFunction();
    public delegate void DataEventHandlerFunction(CEvent e);

    public class CEvent
    {
        public string name;
        public object data;

        public CEvent(string name, object data)
        {
            this.name = name;
            this.data = data;
        }
    }

    public class EventDispatcher : MonoBehaviour
    {
        private Dictionary<string, List<EventHandlerFunction>> _plain = new Dictionary<string, List<EventHandlerFunction>>();
        private Dictionary<string, List<DataEventHandlerFunction>> _withData = new Dictionary<string, List<DataEventHandlerFunction>>();

        public void addEventListener(string eventName, EventHandlerFunction handler) { ListOf(_plain, eventName).Add(handler); }
        public void addEventListener(string eventName, DataEventHandlerFunction handler) { ListOf(_withData, eventName).Add(handler); }
        public void removeEventListener(string eventName, EventHandlerFunction handler) { ListOf(_plain, eventName).Remove(handler); }
        public void removeEventListener(string eventName, DataEventHandlerFunction handler) { ListOf(_withData, eventName).Remove(handler); }

        /// <summary>Calls every listener of the event at once; listeners may add or remove listeners meanwhile.</summary>
        public void dispatch(string eventName, object data = null)
        {
            foreach (EventHandlerFunction handler in ListOf(_plain, eventName).ToArray())
                handler();
            CEvent e = new CEvent(eventName, data);
            foreach (DataEventHandlerFunction handler in ListOf(_withData, eventName).ToArray())
                handler(e);
        }

        private static List<D> ListOf<D>(Dictionary<string, List<D>> lists, string eventName)
        {
            List<D> list;
            if (!lists.TryGetValue(eventName, out list))
                lists[eventName] = list = new List<D>();
            return list;
        }
    }
}

/// <summary>Plug-in singleton: the first use of `instance` makes a kept GameObject holding T.</summary>
public abstract class SA_Singleton<T> : UnionAssets.FLE.EventDispatcher where T : MonoBehaviour
{
    private static T _instance;

    public static T instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<T>();
            }
            return _instance;
        }
    }

    public static bool IsDestroyed
    {
        get { return _instance == null; }
    }
}
