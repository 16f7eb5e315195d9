/*
 * Age gate whose passed parent check asks the CrossPromoSnipesController singleton to open its
 * disclaimer popup. Close and Reset both close the current popup and hide this object.
 */
using PalacePets.PetSelect;
using RenmeVia.Helpers;
using RenmeVia.Helpers.UI;

namespace PalacePets.UI
{
    public class SnipesAgegate : AgeGate
    {
        public override void OnIsParent()
        {
            Singleton<CrossPromoSnipesController>.Instance.AgeGateOpenDisclaimerPopup();
        }

        public void Close()
        {
            Singleton<PopupController>.Instance.ClosePopUp();
            gameObject.SetActive(false);
        }

        public override void Reset()
        {
            base.Reset();
            Close();
        }
    }
}
