/*
 * A base for scene singletons. Instance returns the last object to run Awake, or searches the
 * scene when none is stored.
 */
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : Component
{
	private static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
				instance = (T)FindObjectOfType(typeof(T));
			return instance;
		}
	}

	protected virtual void Awake()
	{
		SetInstance();
	}

	protected virtual void OnDestroy()
	{
		// The object cast compares references without Unity's overloaded equality, and only the
		// stored instance clears the field.
		if ((object)instance == this)
			instance = null;
	}

	protected void SetInstance()
	{
		// This yields null when T is not the subclass's own type.
		instance = this as T;
	}
}
