using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

using UnityEngine.UI;
using UnityEngine.Events;

namespace RenmeVia.Helpers.UI {
 
	public class AndroidBackButtonHandler : PersistentSingleton<AndroidBackButtonHandler> {

		private bool				overrideNavigation = false;
		public UnityEvent			onBackButtonPressed;
		private bool				canBackButtonBePressed = true;

		#region public methods	
		public bool				OverrideNavigation{
			set{ overrideNavigation = value; }
			get{ return overrideNavigation; }
		}

		public bool				CanBackButtonBePressed{
			set{ canBackButtonBePressed = value; }
			get{ return canBackButtonBePressed; }
		}
		#endregion
		#region private and protected methods	
		public virtual void Start() {

			if(Singleton<RenmeVia.Helpers.Systems.BuildConfig>.InstanceExists && Singleton<RenmeVia.Helpers.Systems.BuildConfig>.Instance.Platform==RenmeVia.Helpers.Systems.TargetPlatform.iOS){
				enabled = false;
			}
		}

		public virtual void Update () {

			if( Input.GetKeyDown( KeyCode.Escape ) && canBackButtonBePressed){
				onBackButtonPressed.Invoke();
			}
		}
			
		public virtual void QuitApplication()
		{
			Debug.Log("Will Now Quit");
			Application.Quit();
		}
		#endregion
	}
}
