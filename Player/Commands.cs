/*
 * The typed commands: wait, tap, press/move/release, drag, key, send, gui, show and quit. Input
 * commands run one frame so their effect shows; send calls only the editor's inspector buttons.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    public static class Commands
    {
        private static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        public static void Run(TextReader input)
        {
            string line;
            while (!EngineHost.QuitRequested && (line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (line == "quit") break;
                EngineHost.Out.WriteLine("> " + line);
                try
                {
                    Do(line);
                }
                catch (Exception e)
                {
                    EngineHost.Print("player", e.Message);
                }
            }
        }

        public static void Quit()
        {
            PlayerPrefs.Save();
            foreach (GameObject go in EngineHost.LiveObjects)
            {
                go.SendMessage("OnApplicationQuit", SendMessageOptions.DontRequireReceiver);
            }
        }

        public static void Do(string line)
        {
            string[] p = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            switch (p[0])
            {
                case "wait": EngineHost.Run(Num(p[1])); break;
                case "tap": Tap(Find(p[1], false)); break;
                case "press":
                    Input.SetMousePosition(new Vector3(Num(p[1]), Num(p[2])));
                    Input.SetMouseButton(true);
                    EngineHost.Frame();
                    break;
                case "move":
                    Input.SetMousePosition(new Vector3(Num(p[1]), Num(p[2])));
                    EngineHost.Frame();
                    break;
                case "release":
                    Input.SetMouseButton(false);
                    EngineHost.Frame();
                    break;
                case "drag": Drag(Find(p[1], false), Num(p[2]), Num(p[3])); break;
                case "key":
                    Input.PressKey(p[1] == "escape" ? KeyCode.Escape : (KeyCode)Enum.Parse(typeof(KeyCode), p[1], true));
                    EngineHost.Frame();
                    break;
                case "send":
                    GameObject target = Find(p[1], true);
                    if (!IsInspectorButton(target, p[2]))
                    {
                        EngineHost.Print("player", "send reaches only the editor's inspector buttons; " + p[2] + " is none of " + EngineHost.PathOf(target));
                        break;
                    }
                    target.SendMessage(p[2], p.Length > 3 ? string.Join(" ", p.Skip(3)) : null);
                    EngineHost.Frame();
                    break;
                case "gui":
                    GUILayout.PendingPress = string.Join(" ", p.Skip(1));
                    EngineHost.Frame();
                    break;
                case "show": Show(p.Length > 1 ? Find(p[1], true) : null); break;
                default: EngineHost.Print("player", "unknown command " + p[0]); break;
            }
        }

        /// <summary>Whether an [InspectorButton] field of one of the object's components names the method.</summary>
        private static bool IsInspectorButton(GameObject go, string method)
        {
            return go.GetComponents<MonoBehaviour>().Any(c => c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Any(f => f.GetCustomAttribute<InspectorButtonAttribute>()?.MethodName == method));
        }

        /// <summary>The object whose hierarchy path ends with the given path (active ones first).</summary>
        public static GameObject Find(string path, bool includeInactive)
        {
            GameObject[] all = EngineHost.LiveObjects.ToArray();
            Func<GameObject, bool> matches = go =>
            {
                string full = EngineHost.PathOf(go);
                return full == path || full.EndsWith("/" + path);
            };
            // Of several active matches, a tap or drag takes one that lies on the screen.
            GameObject found = all.Where(go => go.activeInHierarchy && matches(go)).OrderBy(go => includeInactive || OnScreen(go) ? 0 : 1).FirstOrDefault();
            if (found == null && includeInactive) found = all.FirstOrDefault(matches);
            if (found == null) throw new ArgumentException("no " + (includeInactive ? "" : "active ") + "object " + path);
            return found;
        }

        private static bool OnScreen(GameObject go)
        {
            Vector2 at = ScreenPoint(go);
            return !(go.transform is RectTransform) || (at.x >= 0 && at.y >= 0 && at.x <= Screen.width && at.y <= Screen.height);
        }

        /// <summary>Where an object is on the screen, in pixels.</summary>
        public static Vector2 ScreenPoint(GameObject go)
        {
            Canvas canvas = go.GetComponentInParent<Canvas>();
            Camera cam = canvas != null ? (canvas.rootCanvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : canvas.rootCanvas.worldCamera) : Camera.main;
            Vector3 world = go.transform is RectTransform rt ? rt.TransformPoint(rt.rect.center) : go.transform.position;
            return RectTransformUtility.WorldToScreenPoint(cam, world);
        }

        private static PointerEventData Pointer(GameObject go)
        {
            Vector2 at = ScreenPoint(go);
            return new PointerEventData(EventSystem.current) { position = at, pressPosition = at, pointerPress = go };
        }

        /// <summary>Whether a pointer can reach the object: the scene's EventSystem, where it has
        /// one, is on, and a UI object lies on the screen.</summary>
        private static bool Reachable(GameObject go)
        {
            string why = null;
            if (EngineHost.LiveObjects.Any(g => g.GetComponent<EventSystem>() != null && !g.GetComponent<EventSystem>().isActiveAndEnabled)) why = "input is off";
            Vector2 at = ScreenPoint(go);
            if (why == null && go.transform is RectTransform && (at.x < 0 || at.y < 0 || at.x > Screen.width || at.y > Screen.height)) why = "off the screen";
            if (why == null) return true;
            EngineHost.Print("player", EngineHost.PathOf(go) + ": " + why);
            EngineHost.Frame();
            return false;
        }

        public static void Tap(GameObject go)
        {
            EngineHost.Print("tap", EngineHost.PathOf(go));
            if (!Reachable(go)) return;
            PointerEventData e = Pointer(go);
            Input.SetMousePosition(e.position);
            ExecuteEvents.ExecuteHierarchy(go, e, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.ExecuteHierarchy(go, e, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.ExecuteHierarchy(go, e, ExecuteEvents.pointerClickHandler);
            EngineHost.Frame();
        }

        /// <summary>Drags from the object by (dx, dy) screen pixels over a few frames.</summary>
        public static void Drag(GameObject go, float dx, float dy)
        {
            EngineHost.Print("drag", EngineHost.PathOf(go) + " by " + dx + "," + dy);
            if (!Reachable(go)) return;
            PointerEventData e = Pointer(go);
            Vector2 start = e.position;
            GameObject handler = ExecuteEvents.GetEventHandler<IDragHandler>(go) ?? go;
            Input.SetMousePosition(start);
            Input.SetMouseButton(true);
            ExecuteEvents.ExecuteHierarchy(go, e, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.Execute(handler, e, ExecuteEvents.initializePotentialDrag);
            ExecuteEvents.Execute(handler, e, ExecuteEvents.beginDragHandler);
            e.dragging = true;
            EngineHost.Frame();
            const int steps = 6;
            for (int i = 1; i <= steps; i++)
            {
                Vector2 next = start + new Vector2(dx, dy) * i / steps;
                e.delta = next - e.position;
                e.position = next;
                Input.SetMousePosition(next);
                ExecuteEvents.Execute(handler, e, ExecuteEvents.dragHandler);
                EngineHost.Frame();
            }
            e.dragging = false;
            ExecuteEvents.Execute(handler, e, ExecuteEvents.endDragHandler);
            ExecuteEvents.ExecuteHierarchy(go, e, ExecuteEvents.pointerUpHandler);
            Input.SetMouseButton(false);
            EngineHost.Frame();
        }

        public static void Show(GameObject root)
        {
            var sb = new StringBuilder();
            if (root != null)
            {
                Describe(root, 0, sb);
                // The object asked for also tells where it lies in its parent.
                if (root.transform is RectTransform rt) sb.Insert(sb.ToString().IndexOf('\n'), " at " + rt.anchoredPosition + " size " + rt.sizeDelta);
                else sb.Insert(sb.ToString().IndexOf('\n'), " at " + (Vector2)root.transform.position);
            }
            else
            {
                foreach (GameObject go in EngineHost.LiveObjects.Where(g => g.transform.parent == null && g.activeSelf)) Describe(go, 0, sb);
                if (GUILayout.Drawn.Count > 0) sb.Append("OnGUI ").Append(string.Join(" ", GUILayout.Drawn)).Append('\n');
            }
            EngineHost.Out.Write(sb.ToString());
        }

        private static void Describe(GameObject go, int depth, StringBuilder sb)
        {
            var parts = new StringBuilder();
            foreach (Component c in go.GetComponents<Component>())
            {
                string d = Detail(c);
                if (d != null) parts.Append(" ").Append(d);
            }
            sb.Append(new string(' ', depth * 2)).Append(go.name).Append(parts).Append('\n');
            foreach (Transform child in go.transform)
            {
                if (child.gameObject.activeSelf) Describe(child.gameObject, depth + 1, sb);
            }
        }

        private static string Detail(Component c)
        {
            switch (c)
            {
                case Text t when t.enabled: return "text=\"" + t.text.Replace("\n", "\\n") + "\"";
                case Image i: return i.overrideSprite != null ? "sprite=" + i.overrideSprite.name : null;
                case RawImage r: return r.texture != null ? "texture=" + (!string.IsNullOrEmpty(r.texture.name) ? r.texture.name : r.texture.width + "x" + r.texture.height) : null;
                case ParticleSystem p: return p.isPlaying ? "[particles]" : null;
                case SpriteRenderer s: return s.sprite != null ? "sprite=" + s.sprite.name : "sprite=none";
                case Animator a: return "animator=" + a.Describe();
                case Toggle tg: return "isOn=" + tg.isOn;
                case Slider sl: return "value=" + sl.value.ToString("0.##", CultureInfo.InvariantCulture);
                case CanvasGroup g: return "alpha=" + g.alpha.ToString("0.##", CultureInfo.InvariantCulture);
                case Button b: return b.interactable ? "[button]" : "[button disabled]";
                case AudioSource a: return a.isPlaying ? "playing=" + a.clip.name : null;
                case Transform _: return null;
                case Behaviour b when !b.enabled: return "(" + c.GetType().Name + " off)";
                default: return c is MonoBehaviour && c.GetType().Assembly != typeof(UnityEngine.Object).Assembly ? "<" + c.GetType().Name + ">" : null;
            }
        }
    }
}
