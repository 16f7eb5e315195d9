/*
 * Drives the Story scene through the command player and checks page text, drop capital layout,
 * narration lines, page buttons and scene changes. OpenStory reaches Story without tapping a pet:
 * it starts on PetSelect, sets the current pet and scene data on GameManager, queues the pet's
 * bundle load on TransitionManager and only then asks SceneRelay to load Story. Glyph reads
 * character boxes from the text generator so layout can be checked in world space. The English
 * test expects a separate drop capital beside padded body text; the Japanese test expects an
 * inline enlarged first character and per-character spacing instead.
 */
using System.Linq;
using PalacePets.Data;
using PalacePets.Loading;
using PalacePets.Management;
using PalacePets.Pets;
using PalacePets.Relay;
using PalacePets.Story;
using RenmeVia.Helpers.Loading;
using SmartLocalization;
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
            // The caller's arguments come after "--scene PetSelect", so a flag such as "--lang ja"
            // still applies.
            var s = new Session(new[] { "--scene", "PetSelect" }.Concat(args).ToArray());
            s.Do("wait 1");
            PetModel pet = PetSuite.Instance.GetPetByIdentifier(id);
            GameManager.Instance.CurrentPet = pet;
            GameManager.Instance.SceneData = new MultiplePetSceneData { TargetPetName = pet.Name };
            // The bundle task is queued before LoadStory is called, so it is already pending when
            // the transition into Story starts.
            TransitionManager.Instance.QueueTask(PetBundleManager.Instance.GetLoadBundleTask(id));
            SceneRelay.Instance.LoadStory();
            // The session is returned undisposed, so each caller wraps it in a using block to quit
            // the Player and reset the engine.
            s.Do("wait 0.5");
            return s;
        }

        private static Text Page(Session s) { return s.Find<Text>("Page/PageText"); }

        private static string Lines(string output, string what) { return string.Join("\n", output.Split('\n').Where(l => l.Contains(what))); }

        /// <summary>A glyph's box in world space, as DropCapital measures it.</summary>
        private static Rect Glyph(Text text, int index)
        {
            // Each character has four vertices in the generator's list; index*4+1 is read as the
            // top-left corner and index*4+3 as the bottom-right, so for index 2 vertices 9 and 11
            // are used. Vertex positions are in scaled canvas pixels, so they are divided by the
            // canvas scale factor before TransformPoint moves them into world space.
            Vector2 topLeft = text.transform.TransformPoint(text.cachedTextGenerator.verts[index * 4 + 1].position / text.canvas.scaleFactor);
            Vector2 bottomRight = text.transform.TransformPoint(text.cachedTextGenerator.verts[index * 4 + 3].position / text.canvas.scaleFactor);
            // MinMaxRect takes xmin, ymin, xmax, ymax, so the bottom-right y is the minimum and
            // the top-left y the maximum.
            return Rect.MinMaxRect(topLeft.x, bottomRight.y, bottomRight.x, topLeft.y);
        }

        [Fact]
        public void ChosenPetsStoryTurnsItsPagesWithFadesScrollZoomAndNarrationThenGoesToStyle()
        {
            using (Session s = PetSelectTests.AtPetSelect())
            {
                string opened = s.Do("tap pu_select_u(Clone)", "wait 4");
                Assert.Contains("[scene] loading Story", opened);
                Text page = Page(s);
                Text drop = s.Find<Text>("PageText/DropCapital");
                string pg1 = LanguageManager.Instance.GetTextValue("pu_pg1");
                Assert.StartsWith("[b]P[/b]umpkin", pg1);
                Assert.Equal("P", drop.text);
                // The markup "[b]P[/b]" is eight characters long, so the body keeps everything
                // after it; the page-turn check below uses Substring(8) for the same cut.
                Assert.EndsWith(pg1.Substring("[b]P[/b]".Length), page.text);
                // The padding is measured at the first letter, past the size tag: it already
                // clears the drop capital, so no space is added before the tag.
                Assert.StartsWith("  <size=16> </size> umpkin", page.text);
                Assert.Contains("play pu_en_story_p1 on DX", opened);
                // The body starts past the drop capital, which sits at the start of its first line.
                Rect capital = Glyph(drop, 0), line = Glyph(page, 0);
                // The first 'u' is the body's first visible letter; its left edge must lie past
                // 60% of the capital's width from the capital's left edge, e.g. a capital at xMin
                // 0 with width 50 puts the bound at 30.
                Assert.True(Glyph(page, page.text.IndexOf('u')).xMin > capital.xMin + 0.6f * capital.width);
                // Both boxes for glyph 0 must agree to within 0.01 world units on left edge and
                // top, so the capital and the first body line start at the same corner.
                Assert.True(Mathf.Abs(capital.xMin - line.xMin) < 0.01f && Mathf.Abs(capital.yMax - line.yMax) < 0.01f);
                Assert.Equal(1f, page.color.a);

                string mouth = s.Do("tap pu_page1_pet", "show Mouth");
                Assert.Contains("play pu_en_voice on DX", mouth);
                Assert.Contains("animator=talk", mouth);
                Assert.Contains("animator=Idle", s.Do("wait 2", "show Mouth"));
                Animator eyes = s.Find<Animator>("Eyes");
                bool blinked = false;
                // Polls for up to 50 steps of 0.1 s, five simulated seconds in all, and stops at
                // the first step whose base-layer state is named blink.
                for (int i = 0; i < 50 && !blinked; i++)
                {
                    s.Do("wait 0.1");
                    blinked = eyes.GetCurrentAnimatorStateInfo(0).IsName("blink");
                }
                Assert.True(blinked);

                float castleWidth = s.Find<RectTransform>("Castle").sizeDelta.x;
                string turned = s.Do("tap NextButton", "wait 0.5");
                // Half a second into the turn the CanvasGroup alpha is part way and the text is
                // still page 1's body, so the fade-out runs before the text is replaced.
                Assert.InRange(page.GetComponent<CanvasGroup>().alpha, 0.1f, 0.9f);
                Assert.EndsWith(pg1.Substring(8), page.text);
                turned += s.Do("wait 1.5");
                Assert.Equal(LanguageManager.Instance.GetTextValue("pu_pg2"), page.text);
                Assert.Contains("play pu_en_story_p2 on DX", turned);
                Assert.True(s.Find<RectTransform>("PetLayer").anchoredPosition.x < 0);
                Assert.DoesNotContain("DropCapital text=", s.Do("show Page"));

                turned = s.Do("tap NextButton", "wait 6");
                Assert.Equal(LanguageManager.Instance.GetTextValue("pu_pg3"), page.text);
                Assert.Equal(-2048f, s.Find<RectTransform>("PetLayer").anchoredPosition.x);
                Assert.True(s.Find<RectTransform>("Castle").sizeDelta.x > castleWidth);
                // Page 3's narration has ended: the particles burst.
                Assert.True(s.Find<ParticleSystem>("PageParticles").isPlaying);

                Assert.Contains("[scene] loading Decoration", s.Do("tap StyleButton", "wait 1"));
            }
        }

        [Fact]
        public void EnglishPagesTakeThePetsTextRectsAndTheButtonsStopAtTheFirstAndLastPage()
        {
            using (Session s = OpenStory("pu"))
            {
                Rect[] rects = PetSuite.Instance.GetPetByIdentifier("pu").StoryPageTextPositions;
                RectTransform page = Page(s).rectTransform;
                Assert.False(s.Find<Button>("PreviousButton").gameObject.activeSelf);
                for (int p = 1; p <= 3; p++)
                {
                    Assert.Equal(p, StoryController.Instance.CurrentPage);
                    // StoryPageTextPositions holds one rect per page: its x and y become the
                    // text's anchoredPosition and its width and height the sizeDelta.
                    Assert.Equal(new Vector2(rects[p - 1].x, rects[p - 1].y), page.anchoredPosition);
                    Assert.Equal(new Vector2(rects[p - 1].width, rects[p - 1].height), page.sizeDelta);
                    if (p < 3) s.Do("tap NextButton", "wait 1.5");
                }
                Assert.False(s.Find<Button>("NextButton").gameObject.activeSelf);
                // The command player refuses to tap an inactive object and throws
                // ArgumentException, whose message names it.
                Assert.Contains("no active object NextButton", Assert.Throws<System.ArgumentException>(() => s.Do("tap NextButton")).Message);

                // No wait follows, so the page number, text and button states all change on the
                // tap itself.
                s.Do("tap PreviousButton");
                Assert.Equal(2, StoryController.Instance.CurrentPage);
                Assert.Equal(LanguageManager.Instance.GetTextValue("pu_pg2"), Page(s).text);
                Assert.True(s.Find<Button>("NextButton").gameObject.activeSelf);
                s.Do("tap PreviousButton");
                Assert.Equal(1, StoryController.Instance.CurrentPage);
                Assert.False(s.Find<Button>("PreviousButton").gameObject.activeSelf);
                // Page 1 again: the drop capital and the padded body it was laid out with.
                Assert.Equal(StoryController.Instance.PagesText[0], Page(s).text);
                Assert.Contains("DropCapital text=\"P\"", s.Do("show Page"));
                Assert.Equal(new Vector2(rects[0].x, rects[0].y), page.anchoredPosition);

                string home = s.Do("tap HomeButton", "wait 1");
                Assert.Contains("[bundle] unloaded pu", home);
                Assert.Contains("[scene] loading PetSelect", home);
            }
        }

        [Fact]
        public void JapanesePagesAreSpacedPerCharacterKeepTheirLayoutAndEnlargeTheFirstLetterInline()
        {
            using (Session s = OpenStory("pu", "--lang", "ja"))
            {
                Text page = Page(s);
                Rect layout = new Rect(page.rectTransform.anchoredPosition, page.rectTransform.sizeDelta);
                string pg1 = LanguageManager.Instance.GetTextValue("pu_pg1");
                Assert.StartsWith("[b]パ[/b]ン", pg1);
                // The expected text is the first character inside a size-70 tag followed by every
                // remaining character joined by single spaces, e.g. a body "abc" becomes "a b c".
                Assert.Equal("<size=70>パ</size>" + string.Join(" ", pg1.Substring("[b]パ[/b]".Length).ToCharArray()), page.text);
                Assert.Equal("", s.Find<Text>("PageText/DropCapital").text);
                Assert.Equal(1.5f, page.lineSpacing);
                Assert.Equal("DynamicBody", page.font.name);
                Assert.True(page.resizeTextForBestFit);
                // fontSizeUsedForBestFit must lie between the Text's minimum best-fit size and 40.
                Assert.InRange(page.cachedTextGenerator.fontSizeUsedForBestFit, page.resizeTextMinSize, 40);
                Assert.Equal(1f, page.color.a);
                Assert.Contains("play pu_ja_story_p1 on DX", s.Do("wait 1.5"));

                s.Do("tap NextButton", "wait 1.5");
                string pg2 = LanguageManager.Instance.GetTextValue("pu_pg2");
                Assert.Equal(string.Join(" ", pg2.ToCharArray()), page.text);
                // Spaced, the text wraps between any two characters and stays within its rect.
                Assert.True(page.cachedTextGenerator.lineCount > 1);
                Assert.Equal(layout, new Rect(page.rectTransform.anchoredPosition, page.rectTransform.sizeDelta));
            }
        }
    }
}
