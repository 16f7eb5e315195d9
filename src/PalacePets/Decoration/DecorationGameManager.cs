#region

using System.Collections.Generic;
using PalacePets.Management;
using PalacePets.Relay;
using RenmeVia.Helpers;
using RenmeVia.Helpers.Systems;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace PalacePets.Decoration
{
	[AddComponentMenu("DecorationGame/GameManager")]
	public class DecorationGameManager : Singleton<DecorationGameManager>
	{
		/// <summary>
		/// The pet instance created by DecorationBuilder.
		/// </summary>
		public GameObject Pet;
		public GameObject AccessoriesParent;
		public LayerMask PetLayerMask;
		/// <summary>
		/// Accessories currently placed; each one is saved with its position for the reveal scene.
		/// </summary>
		public List<Image> Accessories = new List<Image>();

		/// <summary>
		/// Indexed by panel number, so the order must match the scroll snap panels.
		/// </summary>
		public static string[] PanelNames = new[]{"wash", "groom", "feed", "dressup"};

		/// <summary>
		/// Destroy the accessory after a timeout if needed
		/// </summary>
		/// <param name="gameObject">Game object to destroy</param>
		/// <param name="time">Time Out to destroy it over</param>
		public void DestroyAccessory(GameObject gameObject, float time)
		{
			// Removed from the list before destruction so a delayed destroy never leaves a dead
			// entry behind.
			this.Accessories.Remove(gameObject.GetComponent<Image>());
			Destroy(gameObject, time);
		}
		
		private void LogNavigationAction(string to, string button)
		{
			var currentPetName = GameManager.Instance.CurrentPet.Name;
			var partialEventName = currentPetName + "_activity_";
			// Only these destinations are prefixed with the pet name.
			if (to == "_big_reveal" || to == "_story_page1")
			{
				to = currentPetName + to;
			}
			// Logs from the panel the player is on when pressing the button.
			AnalyticsHelper.LogNavigationAction(partialEventName + PanelNames[DecorationScrollSnap.Instance.CurrentPanel], button, to);
		}

		public void LoadPetSelect()
		{
			this.LogNavigationAction("pet_selection", "home_buttom");
			SceneRelay.Instance.LoadPetSelect();
		}
		
		public void LoadStory()
		{
			this.LogNavigationAction("_story_page1", "story_button");
			SceneRelay.Instance.LoadStory();
		}

		public void LoadRevealScene()
		{
			this.LogNavigationAction("_big_reveal", "big_reveal_button");
			
			//Save the accessories and set colors
			GameManager.Instance.SceneData = this.GenerateRevealSceneData();

			//Load the scene (after colors are set otherwise it effects the whole screen because we have to turn off alpha on it)
			SceneRelay.Instance.LoadReveal();
		}

		public void ReParentAccessories()
		{
			//Reaparent al the accessories
			this.AccessoriesParent.transform.SetParent(this.Pet.transform.Find("AccessorySets"));
			// Reset because reparenting keeps world scale and changes the local value.
			this.AccessoriesParent.transform.localScale = Vector3.one;
		}

		/// <summary>
		/// Positions are stored relative to the pedestal so the reveal scene can rebuild the outfit
		/// on its own pedestal.
		/// </summary>
		PalacePets.Data.DecorationData GenerateRevealSceneData()
		{
			Transform pedestalTransform = PetAnimationController.Instance.transform.FindChild("pedestal");

			Data.DecorationData saveData = new Data.DecorationData();

			//Store the shiny accessories
			saveData.SetSpriteString = PetAnimationController.Instance.GetShinySetSpriteName();
			// An empty name means no preset set is showing, so no position is stored.
			if (!string.IsNullOrEmpty(saveData.SetSpriteString))
			{
				Vector2 pos = (Vector2) pedestalTransform.InverseTransformPoint(PetAnimationController.Instance.GetActiveSet().position);
				saveData.SetSpritePosiiton = pos;
			}

			saveData.Accessories = new List<Data.AccessoryInfo>();
			foreach (var accessory in this.Accessories)
			{
				Vector2 pos = (Vector2) pedestalTransform.InverseTransformPoint(accessory.transform.position);
				// Saves the "shiny_" variant name of each accessory's sprite.
				saveData.Accessories.Add(new Data.AccessoryInfo("shiny_" + accessory.sprite.name, pos));
			}

			return saveData;
		}
	}
}
