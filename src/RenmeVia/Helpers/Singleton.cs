/*
 * Holds one live instance per T in a static field; the first object to run Awake claims it, and
 * any later one logs a warning and destroys its own GameObject.
 */
using UnityEngine;

namespace RenmeVia.Helpers
{
	public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T> 
	{
		private static T instance;
		
		protected Singleton(){}
		
		public static T Instance 
		{
			get 
			{
				return instance;
			}
			protected set
			{
				instance = value;
			}
		}
		
		public static bool InstanceExists 
		{
			get 
			{
				return instance != null;
			}
		}
		
		protected virtual void Awake()
		{
			if (instance != null) 
			{
				Debug.LogWarningFormat("<color=lightblue>Trying to create a second instance of {0}</color>", typeof(T));
				Destroy(gameObject);
			}
			else 
			{
				instance = this as T;
			}
		}
		
		protected virtual void OnDestroy() 
		{
			// The check keeps the destruction of a rejected duplicate from clearing the original's
			// registration.
			if (instance == this) 
			{
				instance = null;
			}
		}

	}
}
