/*
 * The Gallery scene: one framed panel per pet on a snapping scroll between two bounding walls,
 * the saved screenshots loaded into the frames around the current one (DynamicFileLoader), the
 * home and save buttons.
 */
using System;
using System.Linq;
using PalacePets.Audio;
using PalacePets.Gallery;
using RenmeVia.Helpers.Demo;
using RenmeVia.Helpers.Loading;
using RenmeVia.Helpers.Localization;
using RenmeVia.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Player.Scenes
{
    /// <summary>
    /// Builds the Gallery scene: a camera, an audio manager with a three-clip UI bank, and a canvas
    /// holding a horizontal, clamped scroll. The scroll's content carries a 2048 by 1536 pet panel,
    /// the same size as each wall prefab. One ScrollRectSnap and one DynamicFileLoader are shared
    /// by the pet controller and the gallery builder. The two frame textures go both to the
    /// controller and into the front and back walls. The bounds walls follow every scroll change,
    /// and the home and save buttons each pair a sound with a controller action.
    /// </summary>
    public static class Gallery
    {
        /// <summary>A wall with a picture frame, the pet's name tag and, on the front wall, two flower pots.</summary>
        private static GameObject Wall(string name, Texture frameTexture, bool flowerPots)
        {
            // Wraps the wall in a prefab whose root, background and frame match the panel size.
            // The frame sits 120 units above centre at 900 by 675.
            return B.Prefab(name, go =>
            {
                RectTransform rt = (RectTransform)go.transform;
                rt.sizeDelta = new Vector2(2048, 1536);
                PetFrame wall = go.AddComponent<PetFrame>();
                B.Set(wall, "background", B.Image("Background", rt, 2048, 1536));
                RawImage frame = B.Ui<RawImage>("Frame", rt, 900, 675, 0, 120);
                frame.texture = frameTexture;
                B.Set(wall, "frame", frame);
                // The name tag starts empty and carries a LocalizedText component.
                B.Text("NameTag", rt, "", 600, 100, 0, -330).gameObject.AddComponent<LocalizedText>();
                // On the back wall the flower pot fields stay unset.
                if (flowerPots)
                {
                    B.Set(wall, "leftFlowerPot", B.Image("LeftFlowerPot", rt, 220, 300, -700, -500));
                    B.Set(wall, "rightFlowerPot", B.Image("RightFlowerPot", rt, 220, 300, 700, -500));
                }
            }, true);
        }

        [Scene("Gallery")]
        private static void Build()
        {
            B.Camera();
            GalleryAudioManager audio = B.Go<GalleryAudioManager>("GalleryAudioManager");
            // The bank holds the home select, camera and tap clips, at 0.5, 0.5 and 0.3 seconds.
            B.Set(audio, "uiBank", Reveal.Bank("UIBank", audio.transform, B.Clip("SelectHome", 0.5f), B.Clip("CameraSFX", 0.5f), B.Clip("TapSFX", 0.3f)));

            Canvas canvas = B.Canvas("GalleryCanvas");
            RectTransform root = (RectTransform)canvas.transform;
            DynamicFileLoader loader = B.Go<DynamicFileLoader>("FileLoader");

            // The scroll fills the canvas root and moves only horizontally. Clamped stops the
            // content from being dragged past its ends.
            RectTransform view = B.Fill(B.Ui("Scroll", root));
            ScrollRect scroll = view.gameObject.AddComponent<ScrollRect>();
            scroll.vertical = false;
            scroll.movementType = ScrollRect.MovementType.Clamped;
            RectTransform content = B.Ui("Content", view, 2048, 1536);
            HorizontalLayoutGroup layout = content.gameObject.AddComponent<HorizontalLayoutGroup>();
            // Children keep their own widths instead of being stretched to fill the content.
            layout.childForceExpandWidth = false;
            scroll.content = content;
            scroll.viewport = view;
            ScrollRectSnap snap = view.gameObject.AddComponent<ScrollRectSnap>();
            // The panel is created inside the content and also handed to the builder as its
            // petPanel.
            RectTransform panel = B.Ui("PetPanel", content, 2048, 1536);

            Texture frontFrame = B.Tex("frame_front", 400, 300);
            Texture backFrame = B.Tex("frame_back", 400, 300);
            GalleryPetController controller = B.Go<GalleryPetController>("GalleryPetController");
            B.Set(controller, "scrollSnap", snap);
            // The same snap component fills both of the controller's snap fields.
            B.Set(controller, "scrollRectSnap", snap);
            B.Set(controller, "frontFrame", frontFrame);
            B.Set(controller, "backFrame", backFrame);
            B.Set(controller, "fileLoader", loader);

            GalleryBuilder builder = B.Go<GalleryBuilder>("GalleryBuilder");
            B.Set(builder, "controller", controller);
            B.Set(builder, "scrollSnap", snap);
            B.Set(builder, "scrollContent", content);
            B.Set(builder, "petPanel", panel.gameObject);
            B.Set(builder, "demoMode", DemoMode.HorizontalSlice);
            B.Set(builder, "frontWall", Wall("FrontWall", frontFrame, true));
            B.Set(builder, "backWall", Wall("BackWall", backFrame, false));
            // Three flower pot sprites, each 220 by 300 like the pot images on the front wall.
            B.Set(builder, "flowerPots", Enumerable.Range(0, 3).Select(i => B.Sprite("flower_pot_" + i, 220, 300)).ToList());
            B.Set(builder, "fileLoader", loader);

            BoundsWallsController walls = B.Go<BoundsWallsController>("BoundsWalls");
            B.Set(walls, "builder", builder);
            // Both end walls use the same sprite and start at (0, 0) under the viewport, not under
            // the content.
            B.Set(walls, "leftWall", B.Image("LeftWall", view, 300, 1536, 0, 0, B.Sprite("gallery_wall_end", 300, 1536)).transform);
            B.Set(walls, "rightWall", B.Image("RightWall", view, 300, 1536, 0, 0, B.Sprite("gallery_wall_end", 300, 1536)).transform);
            B.Set(walls, "scrollRectContent", content);
            // Every change of the scroll value calls walls.UpdatePosition.
            scroll.onValueChanged.AddPersistentListener(new Action(walls.UpdatePosition));

            // Home plays the home select sound and loads pet select. Save plays the camera sound
            // and saves a screenshot. The buttons sit mirrored at x = -850 and x = 850.
            Button home = B.Button("HomeButton", root, new Action(audio.PlayHomeSelectUI), new Action(controller.LoadPetSelect));
            home.GetComponent<RectTransform>().anchoredPosition = new Vector2(-850, 600);
            Button save = B.Button("SaveButton", root, new Action(audio.PlayCameraSFX), new Action(controller.SaveScreenShotToDevice));
            save.GetComponent<RectTransform>().anchoredPosition = new Vector2(850, 600);
        }
    }
}
