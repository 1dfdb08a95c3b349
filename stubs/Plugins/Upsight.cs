// Stand-in for the analytics plug-in (Upsight): events and placement requests are recorded.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Upsight
{
    public static void recordCustomEvent(string eventName, Dictionary<string, object> properties)
    {
        string props = properties == null ? "" : string.Join(", ", properties.Select(p => p.Key + "=" + p.Value));
        Engine.Record("analytics: event " + eventName + " {" + props + "}");
    }

    public static void sendContentRequest(string placement)
    {
        Engine.Record("analytics: placement " + placement);
    }
}
