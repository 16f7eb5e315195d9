/*
 * A Singleton that, after the base Awake runs, marks its game object to survive scene loads.
 */
using UnityEngine;

namespace RenmeVia.Helpers
{
    /// <summary>
    /// Persistent singleton.
    /// </summary>
	public class PersistentSingleton <T> : Singleton<T> where T : Singleton<T>
	{
		protected override void Awake ()
		{
			base.Awake ();
			DontDestroyOnLoad (this.gameObject);
		}

    }

}
