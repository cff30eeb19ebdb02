using System;
using System.Collections.Generic;

/// <summary>
/// A list of listeners. Broadcast calls each one over a copy of the list, so a listener may clear the event.
/// </summary>
public class CandyCaveEvent<T>
{
	List<Action<T>> listeners = new List<Action<T>>();

	public void AddListener(Action<T> listener)
	{
		listeners.Add(listener);
	}

	public void Broadcast(T value = default(T))
	{
		foreach (Action<T> listener in listeners.ToArray()) {
			listener(value);
		}
	}

	public void ClearListeners()
	{
		listeners.Clear();
	}
}
