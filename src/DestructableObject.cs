using System;
using UnityEngine;

public class DestructableObject : MonoBehaviour {

	private Action<DestructableObject> destroyedListeners;

	// A plain destructable object, such as a street prop, is alive.
	public virtual bool IsDead {
		get { return false; }
	}

	public void AddDestroyedListener (Action<DestructableObject> listener) {
		destroyedListeners += listener;
	}

	protected void InvokeDestroyedEvent () {
		if (destroyedListeners != null)
			destroyedListeners (this);
	}
}
