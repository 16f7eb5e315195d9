/*
 * Scene data for decoration: the placed accessories as sprite-name and position pairs, plus a set
 * sprite's name and position.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PalacePets.Data
{
    public class DecorationData : SceneData
    {
        public List<AccessoryInfo> Accessories;
        public string SetSpriteString;
        public Vector2 SetSpritePosiiton;
    }

    /// <summary>
    /// A plain pair of a sprite name and its position, both set by the constructor.
    /// </summary>
    public class AccessoryInfo
    {
        public string SpriteName;
        public Vector2 Position;


        public AccessoryInfo(string spriteName, Vector2 position)
        {
            SpriteName = spriteName;
            Position = position;
        }
    }
}
