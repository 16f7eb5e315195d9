/*
 * The Decoration assets of each pet's bundle, made by one function for all eight pets: the pet
 * prefab "<id>_decoration" (parts on the Pet layer with colliders, comb controllers and fur
 * colour under an animator with a layer per part and a Treat layer, eyes, mouth, pedestal,
 * accessory sets, textures) and the voice bank "<id>_<lang>_Decoration".
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using PalacePets.Decoration;
using PalacePets.Pets;
using UnityEngine;
using UnityEngine.UI;

namespace Player.Scenes
{
    /// <summary>
    /// Builds and registers each pet's Decoration assets by name: a pet prefab and a voice bank for
    /// each language. Register hands RegisterPet every id, and RegisterPet registers factory
    /// delegates. Pet assembles the hierarchy, adds comb children through Combs, an animator from
    /// Controller and a PetTextures filled by Textures. Parts drives both the part objects and
    /// their animator layers, so a part's position in Parts fixes its layer index. Looks supplies
    /// each pet's fur colour, treat type and eating delay.
    /// </summary>
    public static class DecorationPet
    {
        /// <summary>
        /// Every id here needs a Looks entry, or Looks[id] in Pet, Controller and Textures throws
        /// KeyNotFoundException.
        /// </summary>
        public static readonly string[] Ids = { "bs", "bm", "pu", "bu", "te", "tr", "be", "bl" };

        /// <summary>Each pet's fur colour, treat, and seconds from a treat's throw to its mouth being ready.</summary>
        private static readonly Dictionary<string, (string fur, TreatTypes treat, float eat)> Looks = new Dictionary<string, (string, TreatTypes, float)>
        {
            { "bs", ("#D9A066", TreatTypes.Bone, 2f) },
            { "bm", ("#8F5E3B", TreatTypes.Berry, 1f) },
            { "pu", ("#E8873A", TreatTypes.Fish, 1f) },
            { "bu", ("#F2EEE6", TreatTypes.Carrot, 1f) },
            { "te", ("#C9B8A8", TreatTypes.Acorn, 1.2f) },
            { "tr", ("#4A3B33", TreatTypes.Meat, 1.5f) },
            { "be", ("#B0B7C6", TreatTypes.Grass, 1f) },
            { "bl", ("#F4C7D4", TreatTypes.Bamboo, 1f) }
        };

        /// <summary>The groomable parts: path under the pet, animator layer, rect, seconds before idle.</summary>
        private static readonly (string path, string layer, float x, float y, float w, float h, float idle)[] Parts =
        {
            ("Body", "Body", 0, -180, 620, 420, 8f),
            ("Tail", "Tail", 400, -240, 260, 140, 0f),
            ("HeadParent/Head", "Head", 0, 0, 460, 380, 0f)
        };

        /// <summary>
        /// The number of accessory button sprites and accessory sprites Textures builds for each
        /// pet, numbered 0 to 3.
        /// </summary>
        public const int AccessoryCount = 4;
        /// <summary>
        /// The number of hidden set images Pet creates, from Set0 to Set2.
        /// </summary>
        public const int SetCount = 3;

        /// <summary>The sprite of a pet's accessory set; Reveal's shiny one is "shiny_" + this.</summary>
        public static string SetSprite(string id, int i) { return id + "_set_" + i; }

        /// <summary>The sprite of a pet's accessory; Reveal's shiny one is "shiny_" + this.</summary>
        public static string AccessorySprite(string id, int i) { return id + "_accessory_" + i; }

        [Assets]
        private static void Register()
        {
            // Each id gets its own registrations, so nothing here is built until a registered
            // delegate runs.
            foreach (string id in Ids) RegisterPet(id);
        }

        /// <summary>
        /// Registers one prefab name and one bank name per language, for example "bs_decoration",
        /// "bs_en_Decoration" and "bs_ja_Decoration".
        /// </summary>
        private static void RegisterPet(string id)
        {
            AssetBundle.Register(id + "_decoration", () => Pet(id));
            foreach (string lang in new[] { "en", "ja" })
            {
                string code = lang;
                // The lambda captures code, a local declared inside the loop, so each bank
                // delegate keeps its own language.
                AssetBundle.Register(id + "_" + code + "_Decoration", () => Voices(id, code));
            }
        }

        /// <summary>
        /// Builds the pet on a 1400 by 1300 root. The parts must be built before the head features,
        /// because the eyes and mouth go under the HeadParent object that the "HeadParent/Head"
        /// part creates.
        /// </summary>
        private static GameObject Pet(string id)
        {
            RectTransform root = B.Ui(id + "_decoration", null, 1400, 1300);
            GameObject pet = root.gameObject;
            int petLayer = LayerMask.NameToLayer("Pet");
            B.Image("pedestal", root, 900, 160, 0, -400, B.Sprite(id + "_pedestal", 900, 160));

            Color fur = B.Hex(Looks[id].fur);
            foreach (var part in Parts)
            {
                string[] path = part.path.Split('/');
                // For a slashed path, a holder named by the first segment is made at (0, 230) with
                // the part's size, and the image goes under it. Only the first and last segments
                // are used.
                Transform parent = path.Length > 1 ? B.Ui(path[0], root, part.w, part.h, 0, 230) : root;
                // The sprite name uses the lowercased layer, for example "bs_body", "bs_tail" and
                // "bs_head".
                Image image = B.Image(path[path.Length - 1], parent, part.w, part.h, part.x, part.y, B.Sprite(id + "_" + part.layer.ToLower(), (int)part.w, (int)part.h));
                image.gameObject.layer = petLayer;
                // The collider matches the part's rect, so a hit test covers the whole image.
                image.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(part.w, part.h);
                AnimationController controller = image.gameObject.AddComponent<AnimationController>();
                // This trigger name, such as "BodyEndDry", is the one Controller wires from
                // DryStart, Dry, SoftDryStart and SoftDry to their End states.
                B.Set(controller, "endDryTrigger", part.layer + "EndDry");
                // Layer 0 is the Brain layer Controller adds first, so Body gets 1, Tail 2 and
                // Head 3. IndexOf compares tuples by value, so two equal entries would share the
                // first one's index.
                B.Set(controller, "animationLayer", Parts.ToList().IndexOf(part) + 1);
                // From Parts: 8 seconds for Body and 0 for Tail and Head.
                B.Set(controller, "timeBeforIdle", part.idle);
                B.Set(controller, "bringToFrontDuringDry", part.layer == "Tail");
                B.Set(image.gameObject.AddComponent<FurColorController>(), "furColor", fur);
                Combs(image.transform);
            }

            Transform head = root.Find("HeadParent");
            foreach (float x in new[] { -100f, 100f })
            {
                // x = -100 gives EyeLeft and x = 100 gives EyeRight, both 40 units up.
                Image eye = B.Image(x < 0 ? "EyeLeft" : "EyeRight", head, 90, 70, x, 40, B.Sprite(id + "_eye", 90, 70));
                // Eyes use their own layer, not Pet, so they can be told apart from the groomable
                // parts.
                eye.gameObject.layer = LayerMask.NameToLayer("Eyes");
                eye.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(90, 70);
            }
            Image mouth = B.Image("Mouth", head, 120, 60, 0, -90, B.Sprite(id + "_mouth_closed", 120, 60));
            SwapMouthController mouthController = mouth.gameObject.AddComponent<SwapMouthController>();
            B.Set(mouthController, "open", B.Sprite(id + "_mouth_open", 120, 60));
            // The closed sprite is the one the mouth image starts with.
            B.Set(mouthController, "closed", mouth.sprite);
            // A 10 by 10 marker under the root at (0, 140), handed on as the treat's mouth target.
            RectTransform treatTarget = B.Ui("MouthTreat", root, 10, 10, 0, 140);

            RectTransform sets = B.Ui("AccessorySets", root, 1400, 1300);
            var setImages = new List<Transform>();
            for (int i = 0; i < SetCount; i++)
            {
                Image set = B.Image("Set" + i, sets, 600, 500, 0, 200, B.Sprite(SetSprite(id, i), 600, 500));
                // Every set starts hidden. PetAnimationController gets them in index order.
                set.gameObject.SetActive(false);
                setImages.Add(set.transform);
            }

            // Each pet gets its own controller, because the Treat state's length depends on the
            // pet's eating delay.
            pet.AddComponent<Animator>().runtimeAnimatorController = Controller(id);
            PetAnimationController animation = pet.AddComponent<PetAnimationController>();
            B.Set(animation, "accessorySets", setImages);
            B.Set(animation, "mouthTreatPosition", treatTarget);
            B.Set(animation, "mouthController", mouthController);
            B.Set(animation, "secondsBeforeMouthTreatReady", Looks[id].eat);
            Textures(pet.AddComponent<PetTextures>(), id);
            return pet;
        }

        /// <summary>One comb controller per stroke direction: right, up, left, down.</summary>
        private static void Combs(Transform part)
        {
            // Right uses the default Angle with offset 10. Left is the same controller type at 180
            // degrees with offset -190.
            GameObject right = B.Go("CombRight", part);
            B.Set(right.AddComponent<RotationCombController>(), "offset", 10f);
            GameObject up = B.Go("CombUp", part);
            up.AddComponent<BringToFrontCombController>().Angle = 90;
            GameObject left = B.Go("CombLeft", part);
            RotationCombController l = left.AddComponent<RotationCombController>();
            l.Angle = 180;
            B.Set(l, "offset", -190f);
            GameObject down = B.Go("CombDown", part);
            // CombDown holds the compound at 270 degrees plus the flip and a second bring-to-front
            // controller, which the compound receives as its children. That second bring-to-front
            // has no Angle set.
            CompoundCombController both = down.AddComponent<CompoundCombController>();
            both.Angle = 270;
            B.Set(both, "instantResetOnComplete", true);
            FlipCombController flip = down.AddComponent<FlipCombController>();
            B.Set(flip, "axis", new Vector2(-1, 1));
            B.Set(both, "combControllers", new CombController[] { flip, down.AddComponent<BringToFrontCombController>() });
        }

        /// <summary>
        /// next names the state that follows a non-looping one. Only DryStart and SoftDryStart use
        /// it.
        /// </summary>
        private static AnimatorStateDef State(string name, float length, bool loop = false, string next = null)
        {
            return new AnimatorStateDef { name = name, length = length, loop = loop, next = next };
        }

        private static AnimatorStateDef Event(AnimatorStateDef state, string function, string arg)
        {
            // The event fires at the state's end, because time equals length, and passes the part
            // path as its string. Returning the same state lets calls nest inside initialisers.
            state.events.Add(new AnimationEvent { time = state.length, functionName = function, stringParameter = arg });
            return state;
        }

        /// <summary>The brain layer, a layer per part (wet, dry, soft dry, comb) and the Treat layer.</summary>
        private static RuntimeAnimatorController Controller(string id)
        {
            // Layers are added as Brain, each Parts entry in order, then Treat, so Treat has index
            // 4. Reordering them would break the animationLayer values set in Pet.
            var controller = new RuntimeAnimatorController { name = id + "_decoration" };
            controller.layers.Add(new AnimatorLayerDef { name = "Brain", defaultState = "Default", states = { State("Default", 1f, true), State("Idle", 2f) } });
            foreach (var part in Parts)
            {
                string end = part.layer + "EndDry";
                var layer = new AnimatorLayerDef
                {
                    name = part.layer,
                    defaultState = "Default",
                    states =
                    {
                        State("Default", 1f, true), State("Wet", 1f),
                        State("DryStart", 0.3f, false, "Dry"), State("Dry", 1f, true),
                        Event(State("DryEnd", 0.3f), "ResetChildAfterDry", part.path),
                        State("SoftDryStart", 0.3f, false, "SoftDry"), State("SoftDry", 1f, true),
                        Event(State("SoftDryEnd", 0.3f), "ResetChildAfterDry", part.path),
                        Event(State("Comb", 0.5f), "ResetChildAfterAnimation", part.path)
                    }
                };
                // The end trigger is accepted both in the 0.3-second start state and in the
                // looping state, so drying can end before the loop begins. For Body, "BodyEndDry"
                // leads from DryStart or Dry to DryEnd.
                foreach (string dry in new[] { "Dry", "SoftDry" })
                {
                    layer.states.First(s => s.name == dry + "Start").triggers[end] = dry + "End";
                    layer.states.First(s => s.name == dry).triggers[end] = dry + "End";
                }
                controller.layers.Add(layer);
            }
            // Treat lasts the eating delay plus 0.6 seconds: 2.6 for bs and 1.8 for te.
            AnimatorStateDef treat = State("Treat", Looks[id].eat + 0.6f);
            treat.behaviours.Add(ScriptableObject.CreateInstance<OnTreatComplete>());
            controller.layers.Add(new AnimatorLayerDef { name = "Treat", defaultState = "Default", states = { State("Default", 1f, true), treat } });
            return controller;
        }

        private static void Textures(PetTextures textures, string id)
        {
            B.Set(textures, "accessoryButtons", Enumerable.Range(0, AccessoryCount).Select(i => B.Sprite(id + "_accessory_button_" + i, 160, 160)).ToArray());
            B.Set(textures, "accessories", Enumerable.Range(0, AccessoryCount).Select(i => B.Sprite(AccessorySprite(id, i), 200, 160)).ToArray());
            TreatTypes type = Looks[id].treat;
            // The lowercased enum name prefixes every treat sprite, so Bone gives "bone_1" to
            // "bone_4", "bone_tab", "bone_tab_pressed" and "bone_tab_disabled".
            string treat = type.ToString().ToLower();
            B.Set(textures, "treatType", type);
            B.Set(textures, "treatStrings", Enumerable.Range(1, 4).Select(i => treat + "_" + i).ToArray());
            textures.treatTypeSprites = new[] { "", "_pressed", "_disabled" }.Select(s => B.Sprite(treat + "_tab" + s, 200, 120)).ToArray();
            textures.treats = Enumerable.Range(1, 4).Select(i => B.Sprite(treat + "_" + i, 80, 80)).ToArray();
            textures.treatsButton = Enumerable.Range(1, 4).Select(i => B.Sprite(treat + "_button_" + i, 160, 160)).ToArray();
        }

        /// <summary>The pet's voice lines for Decoration, two clips in each pool.</summary>
        private static GameObject Voices(string id, string lang)
        {
            // The GameObject's name matches the registered bank name.
            GameObject bank = new GameObject(id + "_" + lang + "_Decoration");
            DecorationBankDX dx = bank.AddComponent<DecorationBankDX>();
            // Each public field of the bank becomes a clip pool.
            foreach (FieldInfo pool in typeof(DecorationBankDX).GetFields())
            {
                var snake = new StringBuilder();
                // PascalCase becomes snake_case, with an underscore before each capital except the
                // first. For example, "HappyPet" gives "happy_pet", and clips become
                // "bs_en_happy_pet_1" and "bs_en_happy_pet_2".
                foreach (char c in pool.Name) snake.Append(char.IsUpper(c) && snake.Length > 0 ? "_" : "").Append(char.ToLower(c));
                // Each pool gets a List of two 2-second clips.
                pool.SetValue(dx, Enumerable.Range(1, 2).Select(i => B.Clip(id + "_" + lang + "_" + snake + "_" + i, 2f)).ToList());
            }
            return bank;
        }
    }
}
