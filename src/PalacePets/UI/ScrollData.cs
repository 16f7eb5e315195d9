/*
 * Serializable value carried by ScrollSnap events and its ScrollInfo property: an item's
 * transform, its normalized scroll position and its index. Midpoint events fill only Order,
 * leaving the transform null and the position zero.
 */
using UnityEngine;
using System;

namespace PalacePets.UI
{
    [System.Serializable]
    public struct ScrollData
    {
        public Transform NextItemTransform;
        public float NormalisedPositionTo;
        public int Order;

        public ScrollData(Transform newNextTransform, float newNormalised, int newOrder)
        {
            this.NextItemTransform = newNextTransform;
            this.NormalisedPositionTo = newNormalised;
            this.Order = newOrder;
        }

        public override string ToString()
        {
            return string.Format("Transform: {0}, NormalisedPosition: {1}, Order: {2}", NextItemTransform, NormalisedPositionTo, Order);
        }
    }
}
