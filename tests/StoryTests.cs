using System.Linq;
using PalacePets.Data;
using PalacePets.Loading;
using PalacePets.Management;
using PalacePets.Pets;
using PalacePets.Relay;
using PalacePets.Story;
using RenmeVia.Helpers.Loading;
using RenmeVia.Helpers.Systems;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class StoryTests
    {
        /// <summary>Opens Story for a pet as PetSelectController does when the pet is chosen.</summary>
        private static Session OpenStory(string id, params string[] args)
        {
            var s = new Session(new[] { "--scene", "PetSelect" }.Concat(args).ToArray());
            s.Do("wait 1");
            PetModel pet = PetSuite.Instance.GetPetByIdentifier(id);
            GameManager.Instance.CurrentPet = pet;
            GameManager.Instance.SceneData = new MultiplePetSceneData { TargetPetName = pet.Name };
            TransitionManager.Instance.QueueTask(PetBundleManager.Instance.GetLoadBundleTask(id));
            SceneRelay.Instance.LoadStory();
            s.Do("wait 0.5");
            return s;
        }

        private static string PageText(Session s) { return s.Find<Text>("StoryPage/PageText").text; }

        [Fact]
        public void StoryShowsThePetsPagesWithNarrationAndLeavesByHomeAndStyle()
        {
            using (Session s = OpenStory("pu", "--lang", "ja"))
            {
                AnalyticsHelper.DebugMode = true;
                EngineHost.LogDebug = true;
                string start = s.Do("wait 2", "show StoryCanvas");
                s.Do("tap NextButton", "wait 0.5", "show StoryPage", "wait 1", "show StoryPage", "wait 4");
                System.Console.WriteLine("PET " + s.Find<RectTransform>("PetLayer").anchoredPosition + " castle " + s.Find<RectTransform>("Castle").anchoredPosition+ s.Find<RectTransform>("Castle").sizeDelta);
                s.Do("tap NextButton", "wait 0.5", "show StoryPage", "wait 1", "show StoryPage", "wait 5");
                System.Console.WriteLine("PET " + s.Find<RectTransform>("PetLayer").anchoredPosition + " castle " + s.Find<RectTransform>("Castle").anchoredPosition+ s.Find<RectTransform>("Castle").sizeDelta + s.Find<ParticleSystem>("PageParticles").isPlaying);
                s.Do("show StoryCanvas", "tap PreviousButton", "wait 1", "show StoryPage", "tap PreviousButton", "wait 1", "show StoryCanvas");
                s.Do("tap pu_page1_pet", "wait 0.2", "show pu_page1_pet", "wait 2", "show pu_page1_pet", "tap HomeButton", "wait 1");
                System.Console.WriteLine(s.Output);
            }
        }
    }
}
