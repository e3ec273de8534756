/*
 * Lets animation events call UnityEvents by name. Start groups the serialized events list by
 * eventName into a dictionary. RouteEvent then invokes every UnityEvent under the given name, in
 * list order. Before Start runs, RouteEvent finds nothing.
 */
using System.Collections.Generic;
using UnityEngine.Events;
using System;
using UnityEngine;


public class AnimationEventRouter : MonoBehaviour
{
    [Serializable]
    public class EventTie
    {
        public string eventName;
        public UnityEvent unityEvent;
        public EventTie()
        {
            eventName = string.Empty;
            unityEvent = null;
        }

        public EventTie(string _eventName)
        {
            eventName = _eventName;
            unityEvent = null;
        }

        public EventTie(string _eventName, UnityEvent _unityEvent)
        {
            eventName = _eventName;
            unityEvent = _unityEvent;
        }
    }

    public List<EventTie> events = new List<EventTie>();
    private Dictionary<string, EventTie[]> eventDict = new Dictionary<string,EventTie[]>();

    /// <summary>
    /// Each pass takes the first entry's name, copies all entries with it, then removes them, so
    /// the list empties and the loop ends. Example: A, B, A yields A with two entries and B with
    /// one.
    /// </summary>
    void Start()
    {
        while (events.Count > 0)
        {
            var eventName = events[0].eventName;
            var eventList = events.FindAll(obj => obj.eventName == eventName);
            eventDict.Add(eventName, eventList.ToArray());
            events.RemoveAll(obj => obj.eventName == eventName);
        }
    }

    public void RouteEvent(string eventName)
    {
        EventTie[] eventList = null;
        // Unknown names are ignored, and null entries or null events are skipped.
        if (eventDict.TryGetValue(eventName, out eventList) && eventList != null)
        {
            for (int i = 0, count = eventList.Length; i < count; ++i)
            {
                var thisEvent = eventList[i];
                if (thisEvent != null && thisEvent.unityEvent != null)
                {
                    thisEvent.unityEvent.Invoke();
                }
            }
        }
    }
}
