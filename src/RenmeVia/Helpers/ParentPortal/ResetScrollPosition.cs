/*
 * Scrolls the ScrollRect to the top each time the object is enabled; OnEnable fetches it itself
 * because it runs before Start.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RenmeVia.Helpers.ParentPortal
{
public class ResetScrollPosition : MonoBehaviour
{

	private ScrollRect rect;

	// Use this for initialization
	void Start ()
	{
		rect = GetComponent<ScrollRect>();
	}

	private void OnEnable ()
	{
		if(rect == null)
		{
			rect = GetComponent<ScrollRect>();
		}

		rect.verticalNormalizedPosition = 1f;

	}

}

}
