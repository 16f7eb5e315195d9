using System.Linq;
using PalacePets.Loading;
using PalacePets.Management;
using PalacePets.Pets;
using PalacePets.Relay;
using RenmeVia.Helpers;
using RenmeVia.Helpers.Loading;
using Xunit;
using Xunit.Abstractions;

namespace Tests
{
    public class DecorationTests
    {
        private readonly ITestOutputHelper log;
        public DecorationTests(ITestOutputHelper log) { this.log = log; }

        /// <summary>Opens Decoration as the game does once a pet is chosen and style pressed.</summary>
        private static Session Open(string pet = "pu", params string[] args)
        {
            var s = new Session(args);
            s.Do("wait 1");
            GameManager.Instance.CurrentPet = PetSuite.Instance.Pets.First(p => p.Identifier == pet);
            Singleton<TransitionManager>.Instance.QueueTask(PetBundleManager.Instance.GetLoadBundleTask(pet));
            SceneRelay.Instance.LoadDecoration();
            s.Do("wait 1");
            return s;
        }

        [Fact]
        public void Scratch()
        {
            using (var s = Open())
            {
                log.WriteLine(s.Do("wait 2", "tap Shampoo", "press 900 500", "move 1000 500", "move 1100 550", "release", "tap HardDryer", "press 1000 600", "wait 0.5", "show pu_decoration(Clone)", "move 1000 300", "wait 0.2", "show pu_decoration(Clone)", "release", "wait 1", "show pu_decoration(Clone)"));
                log.WriteLine(s.Do("tap SoftDryer", "press 1000 600", "wait 0.5", "show pu_decoration(Clone)", "release", "wait 1"));
            }
        }
    }
}
