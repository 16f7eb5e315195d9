/*
 * Forwards each pointer click the EventSystem delivers to this object to onTappedEvent's
 * listeners, without filtering by button or count.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class DismissableOnTap : MonoBehaviour, IPointerClickHandler
{
    public UnityEvent onTappedEvent;

    #region IPointerClickHandler implementation

    public void OnPointerClick(PointerEventData eventData)
    {
        onTappedEvent.Invoke();
    }

    #endregion
}
