/*
 * Runs a type-keyed publish/subscribe hub: listeners register a delegate for a message class, and
 * Broadcast calls the delegates registered under the exact static type T, not under base or
 * derived types. Awake must run before any AddListener.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class EventManager : MonoBehaviour {
	public class Message {}
	public delegate void MessageDelegate<T>(T msg) where T : Message;

	public abstract class ValueChangedMessage<T> : Message {
		private T oldValue;
		private T newValue;

		public ValueChangedMessage(T oldValue, T newValue) {
			this.oldValue = oldValue;
			this.newValue = newValue;
		}
	
		public T OldValue {
			get { return oldValue; }
		}
		
		public T NewValue {
			get { return newValue; }
		}
	}
	
	private Dictionary<System.Type, List<object>> listeners;

	private void Awake() {
		listeners = new Dictionary<System.Type, List<object>>();
	}
	
	public void AddListener<T>(MessageDelegate<T> callback) where T : Message {
		System.Type msgType = typeof(T);
		
		List<object> list;
		if (listeners.ContainsKey(msgType)) {
			list = listeners[msgType];
		} else {
			list = new List<object>();
			listeners[msgType] = list;
		}
		
		// Duplicates are not checked, so a callback added twice fires twice.
		list.Add(callback);
	}
	
	public void RemoveListener<T>(MessageDelegate<T> callback) where T : Message {
		System.Type msgType = typeof(T);

		if (listeners.ContainsKey(msgType)) {
			// List.Remove drops only the first matching delegate.
			listeners[msgType].Remove(callback);
		}
	}
	
	public void Broadcast<T>(T msg) where T : Message {
		System.Type msgType = typeof(T);
	
		if (listeners.ContainsKey(msgType)) {
			List<object> list = listeners[msgType];
		
			// Iterating a copy lets listeners add or remove listeners during a broadcast without
			// breaking the loop.
			foreach(object m in list.ToArray()) {
				MessageDelegate<T> action = m as MessageDelegate<T>;
				action(msg);
			}
		}
	}
}
