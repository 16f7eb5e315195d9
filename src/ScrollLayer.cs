/*
 * Stores the RectTransform's anchored position at Start as a Vector3 with z 0, and holds a
 * ScrollSensitivity that other code sets.
 */
using UnityEngine;
using RenmeVia.Helpers;

[RequireComponent(typeof(RectTransform))]

public class ScrollLayer : MonoBehaviour {

    public float ScrollSensitivity = 1;

    private Vector3 startingPos;

    private void Start()
    {
        startingPos = GetComponent<RectTransform>().anchoredPosition;
    }

    public Vector3 GetStartPos()
    {
        return startingPos;
    }

}
