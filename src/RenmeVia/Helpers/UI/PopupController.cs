using UnityEngine;
using RenmeVia;

namespace RenmeVia.Helpers.UI
{
	/// <summary>
	/// Keeps at most one regular popup and one persistent popup open at a time; the two slots are
	/// tracked and closed independently.
	/// </summary>
	public class PopupController : PersistentSingleton<PopupController>
	{
		//The popup mask appears over the background of any active popup
		private GameObject popUpMask;
		//The currently active popup
		private GameObject currentPopUp;
		//Any popup added to this variable won't be closed unless this variable is nullified
		private GameObject persistentPopup;

		//The popup mask appears over the background of any active popup
		public GameObject PopUpMask {
				get {
						// Reading this property throws when no mask is set, so the methods below
						// test the field before touching it.
						Debug.Log ("Current Mask: " + popUpMask.name);
						return popUpMask;
				}
				set {
						popUpMask = value;
						Debug.Log ("Current Mask: " + (popUpMask == null ? "null" : popUpMask.name));
				}
		}
		//The currently active popup
		public GameObject CurrentPopUp {
				get {
						return currentPopUp;
				}
				set {
						currentPopUp = value;
				}
		}
		//Any popup added to this variable won't be closed unless this variable is nullified
		public GameObject PersistentPopup {
				get {
						return persistentPopup;
				}
				set {
						persistentPopup = value;
				}
		}

		//Opens a popup with overlay
		public virtual void OpenPopup (GameObject popupObject)
		{
				if (popUpMask != null) {
						PopUpMask.SetActive (true);
				}
				// Hides the previous popup before showing the new one, so opening a second popup
				// replaces the first rather than stacking.
				if (CurrentPopUp != null) {
						CurrentPopUp.SetActive (false);
						CurrentPopUp = popupObject;
						CurrentPopUp.SetActive (true);
				} else {
						CurrentPopUp = popupObject;
						CurrentPopUp.SetActive (true);
				}
		}
		//Closes the currently active popup
		public virtual void ClosePopUp ()
		{
				// The mask is hidden even when no popup is open, so calling this twice is
				// harmless.
				if (popUpMask != null) {
						PopUpMask.SetActive (false);
				}
				if (CurrentPopUp != null) {
						CurrentPopUp.SetActive (false);
						CurrentPopUp = null;
				}
		}
		//Opens a popup without any overlay
		public virtual void OpenPopupWithoutOverlay (GameObject popupObject)
		{
				if (CurrentPopUp != null) {
						CurrentPopUp.SetActive (false);
						CurrentPopUp = popupObject;
						CurrentPopUp.SetActive (true);
				} else {
						CurrentPopUp = popupObject;
						CurrentPopUp.SetActive (true);
				}
		}
		
		//Opens a persistent popup
		public virtual void OpenPersistentPopup (GameObject popupObject)
		{
				// Only the persistent slot is touched, so a regular popup opened earlier stays
				// visible alongside it.
				if (PersistentPopup != null) {
						PersistentPopup.SetActive (false);
						PersistentPopup = popupObject;
						PersistentPopup.SetActive (true);
				} else {
						PersistentPopup = popupObject;
						PersistentPopup.SetActive (true);
				}
		}
		//Closes a persistent popup
		public virtual void ClosePersistentPopup ()
		{
				if (PersistentPopup != null) {
						PersistentPopup.SetActive (false);
						PersistentPopup = null;
				}
		}
		//Closes all consequent popups.
		public virtual void CloseAllPopups ()
		{
				// Closes the regular popup and mask first, then the persistent popup; both calls
				// do nothing when their slot is empty.
				ClosePopUp ();
				ClosePersistentPopup ();
		}

		
}
}
