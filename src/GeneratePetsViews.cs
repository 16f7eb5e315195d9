/*
 * Builds one UI object per pet in PetSuite when GeneratePets is called: an Image named after the
 * pet, with a child Text showing the name, placed under this object.
 */
using PalacePets.Pets;
using RenmeVia.Helpers;
using UnityEngine;
using UnityEngine.UI;

public class GeneratePetsViews : MonoBehaviour
{
    private PetSuite petSuite;
    public bool runGeneratePets = false;

    public GeneratePetsViews()
    {

    }

    public void GeneratePets()
    {
        petSuite = Singleton<PetSuite>.Instance;
        Debug.Log(petSuite.Pets.Count);
        for (int i = 0; i < petSuite.Pets.Count; i++)
        {
            GameObject cl = new GameObject(petSuite.Pets[i].Name);
            cl.AddComponent<Image>();

            GameObject clText = new GameObject(petSuite.Pets[i].Name + " Text");

            var textCom = clText.AddComponent<Text>();

            textCom.text = petSuite.Pets[i].Name;

            // Adding an Image or Text also adds a RectTransform, which is why
            // GetComponent<RectTransform> finds one on both new objects.
            cl.GetComponent<RectTransform>().SetParent(transform);
            clText.GetComponent<RectTransform>().SetParent(cl.transform);
        }
    }
}
