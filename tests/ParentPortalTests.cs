/*
 * Drives the parent-facing screens through scripted sessions: the number-word gate on pet select,
 * the portal's cross-faded pages and outbound links, offline behaviour, and the store with its
 * purchase, restore and saved-purchase paths. Each test opens a Session, feeds it text commands
 * through Do, and checks both scene objects and the log text that Do returns or Output
 * accumulates. Paying replaces a private static delegate on the billing class so every purchase
 * succeeds, then restores it and empties the static list of remembered purchases so neither
 * carries into later tests. Portal, Item, Unlocked and Open are small lookups shared by the tests;
 * Item and Open search whatever scene is currently loaded.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using PalacePets.Data;
using PalacePets.IAP;
using PalacePets.Management;
using PalacePets.ParentPortal;
using PalacePets.Pets;
using RenmeVia.Helpers.Systems;
using RenmeVia.Helpers.UI;
using RenmeVia.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The parent gate (J6), the parent portal (J7), the pet store and its purchases (J8).</summary>
    public class ParentPortalTests
    {
        /// <summary>
        /// Looked up once by reflection; the field is static, so Paying reads and writes it with a
        /// null target.
        /// </summary>
        private static readonly FieldInfo Pays = typeof(Prime31.IAP).GetField("s_Pays", BindingFlags.NonPublic | BindingFlags.Static);

        /// <summary>Runs the body with the billing stand-in paid for every purchase; afterwards it
        /// answers unpaid again and forgets what it sold.</summary>
        internal static void Paying(Action body)
        {
            // Kept as object so whatever delegate was there, null included, goes back unchanged in
            // finally.
            object unpaid = Pays.GetValue(null);
            // Every product id now answers true, so each purchase made inside body completes as
            // paid.
            Pays.SetValue(null, (Func<string, bool>)(id => true));
            try
            {
                body();
            }
            finally
            {
                // Restoring in finally means an assertion that fails inside body still leaves
                // later tests with unpaid purchases.
                Pays.SetValue(null, unpaid);
                // The purchased-items list is static as well, so anything body added to it is
                // emptied here.
                Prime31.IAP.androidPurchasedItems.Clear();
            }
        }

        /// <summary>
        /// Starts straight in the ParentPortal scene with any extra arguments such as --offline or
        /// --lang appended, then waits three seconds before the test reads the scene.
        /// </summary>
        private static Session Portal(params string[] args)
        {
            var s = new Session(new[] { "--scene", "ParentPortal" }.Concat(args).ToArray());
            s.Do("wait 3");
            return s;
        }

        /// <summary>
        /// Maps a BuildConfig product name such as "bu" to its product id, then to the store row
        /// under Content carrying that id; First throws if either is missing, so a product left out
        /// for the current language fails loudly.
        /// </summary>
        private static IAPStoreItem Item(string name)
        {
            string id = BuildConfig.Instance.ProductIDs.First(p => p.name == name).id;
            return Player.Commands.Find("Content", true).GetComponentsInChildren<IAPStoreItem>().First(i => i.ItemID == id);
        }

        private static bool Unlocked(string id) { return PetSuite.Instance.GetPetByIdentifier(id).IsUnlocked; }

        /// <summary>
        /// activeSelf, not activeInHierarchy, so an object counts as open by its own flag even
        /// while a parent is hidden.
        /// </summary>
        private static bool Open(string path) { return Player.Commands.Find(path, true).activeSelf; }

        [Fact]
        public void TheParentGateShowsThreeDigitWordsAndOpensThePortalOnlyForThem()
        {
            using (Session s = PetSelectTests.AtPetSelect())
            {
                // The index in this array is the digit, so reading a word back through IndexOf
                // gives its number, and -1 for any text not in the list.
                string[] words = { "zero", "one", "two", "three", "four", "five", "six", "seven", "eight", "nine" };
                // Reads the words in Digit1 to Digit3 of the gate; it is called again after each
                // opening because the question is read fresh each time.
                Func<int[]> digits = () => new[] { 1, 2, 3 }.Select(i => Array.IndexOf(words, s.Find<Text>("AgeGateWindow/Digit" + i).text)).ToArray();
                s.Do("tap ParentButton");
                int[] asked = digits();
                // A proper question has three recognised, distinct digits; a -1 or a repeat would
                // bring this count below three.
                Assert.Equal(3, asked.Where(d => d >= 0).Distinct().Count());
                // The first key is deliberately wrong: (d + 1) % 10 always differs from d, e.g. 9
                // becomes 0, so the gate must close without loading the portal.
                s.Do("tap Key" + (asked[0] + 1) % 10, "tap Key" + asked[1], "tap Key" + asked[2]);
                Assert.False(Open("AgeGateWindow"));
                Assert.DoesNotContain("loading ParentPortal", s.Output);

                // Reopening the gate; the digits are read again rather than reused from the first
                // attempt.
                s.Do("tap ParentButton");
                asked = digits();
                // The right three keys log the gate button sound; the portal load comes after a
                // delay, hence the wait before checking the log.
                Assert.Contains("play age_gate_button", s.Do(asked.Select(d => "tap Key" + d).ToArray()));
                s.Do("wait 1.5");
                Assert.Contains("[scene] loading ParentPortal", s.Output);
                Assert.True(Open("StorePage"));
            }
        }

        [Fact]
        public void PortalCrossFadesItsPagesShowsTheVersionOpensWebViewsAndGoesHome()
        {
            using (Session s = Portal())
            {
                // Only the store page and the main nav bar start active.
                Assert.True(Open("StorePage") && Open("NavBar"));
                Assert.False(Open("KindleNavBar") || Open("FreeTimeNavBar") || Open("ParentMenuPage"));
                Button store = s.Find<Button>("NavBar/StoreButton"), parents = s.Find<Button>("NavBar/ParentMenuButton");
                var selected = (Color)Player.B.Get(s.Find<PalacePetsParentPortalController>("ParentPortalController"), "selectedColor");
                // While the store page is shown its nav label carries the controller's
                // selectedColor.
                Assert.Equal(selected, store.GetComponentInChildren<Text>().color);

                // Half a second into the switch both pages are part-faded, between 0.2 and 0.8
                // alpha, and the nav bar refuses taps until the fade ends.
                Assert.Contains("play tap", s.Do("tap ParentMenuButton", "wait 0.5"));
                Assert.InRange(s.Find<CanvasGroup>("ParentMenuPage").alpha, 0.2f, 0.8f);
                Assert.InRange(s.Find<CanvasGroup>("StorePage").alpha, 0.2f, 0.8f);
                Assert.False(s.Find<CanvasGroup>("NavBar").interactable);
                // After another 0.6 s, 1.1 s in all, the fade is over: the old page is
                // deactivated, the new one fully opaque, the nav bar usable again, and the
                // highlight has moved from the store label to the parent-menu label while the
                // store button's image turns fully transparent.
                s.Do("wait 0.6");
                Assert.False(Open("StorePage"));
                Assert.Equal(1f, s.Find<CanvasGroup>("ParentMenuPage").alpha);
                Assert.True(s.Find<CanvasGroup>("NavBar").interactable);
                Assert.Equal(selected, parents.GetComponentInChildren<Text>().color);
                Assert.Equal(Color.white, store.GetComponentInChildren<Text>().color);
                Assert.Equal(0f, store.image.color.a);

                // Each outbound link first opens a confirmation popup, and the url open is logged
                // after its Continue button is tapped.
                Assert.Contains("[url] open http://localhost:8080/palacepets/contact.html", s.Do("tap EmailButton", "tap EmailPopup/ContinueButton"));
                Assert.Contains("[url] open market://details?id=com.renmevia.palacepets", s.Do("tap GiftButton", "tap GiftPopup/ContinueButton"));
                // Credits is another page switch, so the same 1.1 s wait lets its fade finish
                // before the version text is read.
                s.Do("tap CreditsButton", "wait 1.1");
                Assert.Equal("Version 1.0.0", s.Find<Text>("VersionText").text);
                // Of the two terms variants, the linkable one is in use and the non-linkable one
                // stays hidden.
                Assert.False(Open("NonLinkableTerms"));
                Assert.Contains("[url] open http://localhost:8080/palacepets/terms.html", s.Do("tap LinkableTerms", "tap DisclaimerPopup/ContinueButton"));

                // Home plays its own sound and loads PetSelect within a second.
                string home = s.Do("tap HomeButton", "wait 1");
                Assert.Contains("play select_home", home);
                Assert.Contains("[scene] loading PetSelect", home);
            }
        }

        [Fact]
        public void OfflineTheStoreIsClosedAndInternetPopupsBecomeASystemAlert()
        {
            // --offline makes the session report no connection from the start.
            using (Session s = Portal("--offline"))
            {
                // OK closes the first store-closed popup so Restore can raise it again; neither
                // Buy All nor Restore reaches billing, as the log holds no [billing] line.
                string tried = s.Do("tap BuyAllButton", "tap OkButton", "tap RestoreButton");
                Assert.True(Open("StoreClosedPopup"));
                Assert.DoesNotContain("[billing]", tried);
                // Offline, the email button skips its own popup and hands the message to a device
                // alert instead.
                string email = s.Do("tap OkButton", "tap ParentMenuButton", "wait 1.1", "tap EmailButton");
                Assert.Contains("[device] alert : An internet connection is required. [OK]", email);
                Assert.False(Open("EmailPopup"));
            }
        }

        [Fact]
        public void StoreListsTheRegionsItemsAndAnUnpaidPurchaseShowsTheErrorUnlockingNothing()
        {
            using (Session s = Portal())
            {
                // show Content dumps the store list as text, so checks match attribute strings
                // such as text="Teacup".
                string shown = s.Do("show Content");
                foreach (string pet in new[] { "Button", "Teacup", "Truffle", "Bella", "Blossom" }) Assert.Contains("text=\"" + pet + "\"", shown);
                Assert.Contains("texture=store_pet_bl-ipadhd", shown);
                // Splitting on the price gives one more piece than there are matches, so Length -
                // 1 is the number of single items at $2.99.
                Assert.Equal(5, shown.Split("text=\"$2.99\"").Length - 1);
                Assert.Equal("$9.99", s.Find<Text>("BuyAllButton/Price").text);

                // The scroll starts on the last of the five rows, index 4; a rightward drag of
                // 2960 brings it back to index 0.
                Assert.Equal(4, s.Find<ScrollRectSnap>("Scroll").selectedIndex);
                s.Do("drag Scroll 2960 0", "wait 0.5");
                Assert.Equal(0, s.Find<ScrollRectSnap>("Scroll").selectedIndex);
                // The buy button is tapped through its object, since the row is found by product
                // id rather than by a scene path.
                Player.Commands.Tap(Item("bu").transform.Find("BuyButton").gameObject);
                Assert.Contains("[billing] purchase com.renmevia.palacepets.bu", s.Output);
                // Without Paying the purchase comes back unpaid: the error popup shows, the
                // spinner is gone and the pet stays locked.
                s.Do("wait 0.1");
                Assert.True(Open("ErrorPopup"));
                Assert.False(Open("SpinnerPopup"));
                Assert.False(Unlocked("bu"));

                s.Do("tap OkButton");
                // Restore called on the page opens the spinner at once, and by the next 0.1 s wait
                // it has closed and billing has logged the restore.
                s.Find<IAPStorePage>("StorePage").RestorePurchases();
                Assert.True(Open("SpinnerPopup"));
                s.Do("wait 0.1");
                Assert.False(Open("SpinnerPopup"));
                Assert.Contains("[billing] restore", s.Output);
            }
        }

        [Fact]
        public void RegionItemsAndTheBundleLeaveOutPetsTheLanguageExcludes()
        {
            using (Session s = Portal())
            {
                // In the default language the region list holds all five single items and both
                // bundles, and the plain all_pets bundle is the one offered.
                Assert.Equal(new[] { "bu", "te", "tr", "be", "bl", "all_pets", "all_pets_ja" }, IAPManager.Instance.GetItemsForRegion().Select(i => i.name));
                Assert.Equal("all_pets", IAPManager.Instance.GetBundleForRegion().name);
                // Japanese chosen while the store is still fading out: back on it, the list is
                // built again for the new language.
                s.Do("tap ParentMenuButton", "wait 0.2", "tap JapaneseButton", "wait 1.1", "tap StoreButton", "wait 1.1");
                // Four rows instead of five: the list built for Japanese leaves one pet out.
                Assert.Equal(4, Player.Commands.Find("Content", true).GetComponentsInChildren<IAPStoreItem>().Length);
            }
            using (Session s = Portal("--lang", "ja"))
            {
                // Started in Japanese, bl and the plain bundle drop out and all_pets_ja is
                // offered, at its own price.
                Assert.Equal(new[] { "bu", "te", "tr", "be", "all_pets_ja" }, IAPManager.Instance.GetItemsForRegion().Select(i => i.name));
                Assert.Equal("all_pets_ja", IAPManager.Instance.GetBundleForRegion().name);
                Assert.Equal(4, Player.Commands.Find("Content", true).GetComponentsInChildren<IAPStoreItem>().Length);
                Assert.Equal("$8.99", s.Find<Text>("BuyAllButton/Price").text);
            }
        }

        [Fact]
        public void AnItemIsPurchasedOnlyWhenAllItsPetsAreUnlockedAndThenOffersPlay()
        {
            using (Session s = Portal())
            {
                IAPItem bundle = IAPManager.Instance.GetItem("all_pets");
                // Unlocking pets directly, with no billing, is enough for Purchased, so an item's
                // state follows its pets.
                foreach (string id in new[] { "bu", "te", "tr", "be" }) PetSuite.Instance.GetPetByIdentifier(id).UnlockPet();
                Assert.True(IAPManager.Instance.GetItem("bu").Purchased);
                // Four of the bundle's five pets do not make it purchased, so Buy All still shows
                // its price.
                Assert.False(bundle.Purchased);
                Assert.Equal("$9.99", s.Find<Text>("BuyAllButton/Price").text);

                PetSuite.Instance.GetPetByIdentifier("bl").UnlockPet();
                Assert.True(bundle.Purchased);
                // The labels are checked after reloading the portal, which builds the buttons
                // again from the new unlock state.
                SceneManager.LoadParentPortal();
                s.Do("wait 3");
                Assert.Equal("Play", s.Find<Text>("BuyAllButton/Price").text);
                Assert.Equal("Play", Item("bu").transform.Find("BuyButton/Label").GetComponent<Text>().text);
            }
        }

        [Fact]
        public void APaidPurchaseUnlocksItsPetsPlaysThemAndIsSavedEncryptedForTheNextStart()
        {
            // Holds the session's data folder past its disposal so later sessions can start on the
            // same saved files.
            string data = null;
            Paying(() =>
            {
                using (Session s = Portal())
                {
                    data = s.Data;
                    Player.Commands.Tap(Item("be").transform.Find("BuyButton").gameObject);
                    s.Do("wait 0.1");
                    Assert.True(Unlocked("be"));
                    Assert.False(Unlocked("bl"));
                    // No popup is left over after a paid purchase.
                    Assert.Null(PopupController.Instance.CurrentPopUp);
                    Assert.Equal("Play", Item("be").transform.Find("BuyButton/Label").GetComponent<Text>().text);
                    // Read as ASCII only to search it: the product name must not appear as plain
                    // text in the saved file.
                    string file = System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(Path.Combine(data, "purchases.dat")));
                    Assert.DoesNotContain("\"be\"", file);
                    Assert.Equal(1, PlayerPrefs.GetInt("PETSLEGACYUPGRADED"));

                    // Tapping the row's picture chooses that pet as the target and heads back to
                    // PetSelect.
                    Player.Commands.Tap(Item("be").transform.Find("Image").gameObject);
                    Assert.Equal("Bella", ((MultiplePetSceneData)GameManager.Instance.SceneData).TargetPetName);
                    Assert.Contains("[scene] loading PetSelect", s.Do("wait 1"));
                }
            });
            // A new session on the same folder reads purchases.dat back, and the pet is still
            // unlocked.
            using (Session s = Session.At(data, "--scene", "ParentPortal"))
            {
                s.Do("wait 1");
                Assert.True(Unlocked("be"));
            }
            // The file is overwritten with a leading byte followed by bytes 1 to 40, which does
            // not decrypt; the start logs the failure and leaves the pet locked instead of
            // stopping.
            File.WriteAllBytes(Path.Combine(data, "purchases.dat"), new byte[] { 16 }.Concat(Enumerable.Range(1, 40).Select(i => (byte)i)).ToArray());
            using (Session s = Session.At(data))
            {
                s.Do("wait 1");
                Assert.False(Unlocked("be"));
                Assert.Contains("Failed to decrypt purchase file.", s.Output);
            }
        }

        [Fact]
        public void RestoreUnlocksWhatTheStoreRemembersAndAFailedRestoreShowsTheError()
        {
            string data = null;
            Paying(() =>
            {
                using (Session s = Portal())
                {
                    data = s.Data;
                    // The billing class is told it remembers one purchased product, so the restore
                    // has something to hand back.
                    Prime31.IAP.androidPurchasedItems.Add(new Prime31.GooglePurchase
                    {
                        productId = "com.renmevia.palacepets.tr", purchaseState = Prime31.GooglePurchase.GooglePurchaseState.Purchased
                    });
                    // Restore unlocks the remembered pet, closes the spinner and switches its row
                    // to Play.
                    s.Do("tap RestoreButton");
                    Assert.True(Unlocked("tr"));
                    Assert.False(Open("SpinnerPopup"));
                    Assert.Equal("Play", Item("tr").transform.Find("BuyButton/Label").GetComponent<Text>().text);
                    Prime31.IAP.androidPurchasedItems.Clear();

                    // With no reachability the next restore fails; even called with a null
                    // callback it shows the error popup and logs the reason.
                    EngineHost.Reachability = NetworkReachability.NotReachable;
                    IAPManager.Instance.RestorePurchases(null);
                    s.Do("wait 0.1");
                    Assert.True(Open("ErrorPopup"));
                    Assert.Contains("Failed to restore purchases: The store could not be reached", s.Output);
                }
            });
            // A later session on the same folder shows the restored unlock was saved.
            using (Session s = Session.At(data))
            {
                s.Do("wait 1");
                Assert.True(Unlocked("tr"));
            }
        }
    }
}
