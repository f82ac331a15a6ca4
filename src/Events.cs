/*
 * Type-keyed event bus shared through a lazily created singleton. AddListener wraps a typed
 * callback in an untyped delegate and chains that wrapper onto the multicast delegate stored under
 * the event type. delegateLookup maps each callback to its wrapper, so RemoveListener can unchain
 * that exact wrapper. Raise looks up the event's runtime type and invokes the chained wrappers in
 * the order they were added.
 */
using UnityEngine;
using System.Collections.Generic;

public class Events
{
    /// <summary>
    /// Keyed by exact event type, so a listener registered for GameEvent never receives an
    /// EVTScore.
    /// </summary>
    private Dictionary<System.Type, EventDelegate> delegates = new Dictionary<System.Type, EventDelegate>();
    /// <summary>
    /// Holds one entry per callback, and delegates compare by target and method, so adding the same
    /// method of the same object twice is ignored.
    /// </summary>
    private Dictionary<System.Delegate, EventDelegate> delegateLookup = new Dictionary<System.Delegate, EventDelegate>();

	private static Events instanceInternal = null;
	public static Events instance{
		get
		{
			if(instanceInternal == null)
			{
				instanceInternal = new Events();
			}
			return instanceInternal;
		}
	}

    public delegate void EventDelegate<T>(T e) where T : GameEvent;
    private delegate void EventDelegate(GameEvent e);

    public void AddListener<T>(EventDelegate<T> del) where T : GameEvent
    {
        // Early-out if we've already registered this delegate
        if (delegateLookup.ContainsKey(del))
            return;

        // Create a new non-generic delegate which calls our generic one.
        // This is the delegate we actually invoke.
        EventDelegate internalDelegate = (e) => del((T)e);
        delegateLookup[del] = internalDelegate;

        EventDelegate tempDel;
        if (delegates.TryGetValue(typeof(T), out tempDel))
        {
            delegates[typeof(T)] = tempDel += internalDelegate;
        }
        else
        {
            delegates[typeof(T)] = internalDelegate;
        }
    }

    public void RemoveListener<T>(EventDelegate<T> del) where T : GameEvent
    {
        EventDelegate internalDelegate;
        if (delegateLookup.TryGetValue(del, out internalDelegate))
        {

            EventDelegate tempDel;
            if (delegates.TryGetValue(typeof(T), out tempDel))
            {
                tempDel -= internalDelegate;
                // When the last wrapper is removed, the key is dropped, so Raise then finds
                // nothing for that type.
                if (tempDel == null)
                {
                    delegates.Remove(typeof(T));
                }
                else
                {
                    delegates[typeof(T)] = tempDel;
                }
            }

            delegateLookup.Remove(del);
        }
    }
    public void Raise(GameEvent e)
    {
        EventDelegate del;
        if (delegates.TryGetValue(e.GetType(), out del))
        {
            del.Invoke(e);
        }
    }
}
