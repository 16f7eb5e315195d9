/*
 * Reveal scene data: the inherited target pet name plus the revealed texture.
 */
using UnityEngine;

namespace PalacePets.Data
{
    public class RevealData : MultiplePetSceneData
    {
        public Texture RevealedTexture;
    }
}
