/*
 * Exposes a nav bar's Inspector-assigned buttons; ParentPortalController highlights them and
 * selects the first one at start.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace RenmeVia.Helpers.ParentPortal
{
	public class ToggleButtonNavbar : MonoBehaviour
	{

		[SerializeField]
		private Button[] navBarButtons;

		public Button[] NavBarButtons
		{
			get {return navBarButtons;}
		}
	}



}
