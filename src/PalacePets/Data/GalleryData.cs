/*
 * Gallery scene data; it adds nothing to the target pet name inherited from MultiplePetSceneData.
 */
namespace PalacePets.Data
{
    public class GalleryData : MultiplePetSceneData{}
}
