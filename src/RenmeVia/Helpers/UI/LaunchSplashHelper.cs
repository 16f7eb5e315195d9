using UnityEngine;
using UnityEngine.UI;

namespace RenmeVia.Helpers.UI
{
	public class LaunchSplashHelper : MonoBehaviour
	{
		public CanvasScaler Scaler;
		public GameObject AndroidSplash;
		public CanvasScaler.ScaleMode AndroidScale = CanvasScaler.ScaleMode.ConstantPixelSize;
		public GameObject IOSSplash;
		public CanvasScaler.ScaleMode IOSScale = CanvasScaler.ScaleMode.ScaleWithScreenSize;
		
		
		#region public methods	
		#endregion
		
		#region private and protected methods	
		private void Awake()
		{
			#if UNITY_ANDROID && !UNITY_EDITOR
			if(Scaler != null) {
				Scaler.uiScaleMode = AndroidScale;
			}
			if(AndroidSplash != null) {
				AndroidSplash.SetActive(true);
			}
			if(IOSSplash != null) {
				IOSSplash.SetActive(false);
			}
			#else
			if(Scaler != null) {
				Scaler.uiScaleMode = IOSScale;
			}
			if(AndroidSplash != null) {
				AndroidSplash.SetActive(false);
			}
			if(IOSSplash != null) {
				IOSSplash.SetActive(true);
			}
			#endif
		}
		#endregion
	}
}
