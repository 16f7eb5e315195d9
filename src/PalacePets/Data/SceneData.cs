/*
 * Empty base type for per-scene data, with a subtype that adds a target pet name.
 */
namespace PalacePets.Data
{
    public class SceneData
    {
    }

    public class MultiplePetSceneData : SceneData
    {
        public string TargetPetName;
    }
}
