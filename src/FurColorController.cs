/*
 * Exposes an inspector-set fur color, opaque white by default, as read-only.
 */
using UnityEngine;

public class FurColorController : MonoBehaviour
{
    [SerializeField] private Color furColor = new Color(1, 1, 1, 1);

    public Color FurColor
    {
        get { return this.furColor; }
    }
}
