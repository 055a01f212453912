// Stand-in for the game engine's player host: the small driver that player/ and tests/ share. It loads a
// scene, runs frames at 1/60 s, taps, presses back, clicks a button by name, sends pause/resume and prints
// the screen.
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Host
    {
        /// Where the engine's printing goes (scene loads, sounds, URLs, ads, leaderboard, quit).
        public static Action<string> Output { get { return Engine.Output; } set { Engine.Output = value; } }

        /// Clears every object, the time and the input, then loads the scene (none for null).
        public static void Start(string scene)
        {
            Engine.Reset();
            Application.QuitRequested = false;
            Assembly.Load("Assembly-CSharp");
            if (scene != null) Engine.LoadScene(scene);
        }

        public static void Wait(float seconds)
        {
            int frames = (int)Math.Round(seconds * 60);
            for (int i = 0; i < frames && !Application.QuitRequested; i++) Engine.Frame();
        }

        public static void Tap()
        {
            Input.s_Down = Input.s_Held = true;
            Engine.Frame();
        }

        public static void Back()
        {
            Input.s_Escape = true;
            Engine.Frame();
        }

        /// Clicks the active Button whose object path ends with name; clicks pass only while the EventSystem is enabled.
        public static bool Click(string name)
        {
            EventSystem es = Object.FindObjectOfType<EventSystem>();
            Button button = Engine.All(true).Where(g => g.activeInHierarchy && Ends(g, name)).Select(g => g.GetComponent<Button>())
                .FirstOrDefault(b => b != null && b.enabled);
            if (button == null || (es != null && !es.enabled))
            {
                Engine.Log("click: " + name + (button == null ? " not found" : " blocked"));
                return false;
            }
            button.onClick.Invoke();
            Engine.Frame();
            return true;
        }

        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour b in Engine.ActiveBehaviours()) Engine.Call(b, "OnApplicationPause", paused);
            Engine.Frame();
        }

        /// The first active object whose path ends with name.
        public static GameObject Find(string name)
        {
            return Engine.All(true).FirstOrDefault(g => g.activeInHierarchy && Ends(g, name));
        }

        static bool Ends(GameObject go, string name)
        {
            string path = PathOf(go);
            return path == name || path.EndsWith("/" + name);
        }

        static string PathOf(GameObject go)
        {
            Transform p = go.transform.parent;
            return p == null ? go.name : PathOf(p.gameObject) + "/" + go.name;
        }

        /// The active hierarchy (or the subtree of the object whose path ends with name): name, world x/y,
        /// Text, Image sprite, Animator state, [button].
        public static string Show(string name = null)
        {
            var sb = new StringBuilder();
            foreach (GameObject go in Engine.All(true))
            {
                if (!go.activeInHierarchy) continue;
                string path = PathOf(go);
                if (name != null && !(path == name || path.EndsWith("/" + name) || path.Contains("/" + name + "/") || path.StartsWith(name + "/"))) continue;
                Vector3 pos = go.transform.position;
                sb.Append(new string(' ', 2 * path.Count(c => c == '/'))).Append(go.name).AppendFormat(" ({0:F2}, {1:F2})", pos.x, pos.y);
                Text text = go.GetComponent<Text>();
                if (text != null && text.enabled) sb.Append(" text=\"").Append(text.text).Append('"');
                Image image = go.GetComponent<Image>();
                if (image != null && image.enabled && image.sprite != null) sb.Append(" sprite=").Append(image.sprite.name);
                Animator anim = go.GetComponent<Animator>();
                if (anim != null && anim.state != "") sb.Append(" anim=").Append(anim.state);
                if (go.transform.localScale.x != 1.0f) sb.AppendFormat(" scale={0:F2}", go.transform.localScale.x);
                Canvas canvas = go.GetComponent<Canvas>();
                if (canvas != null && canvas.sortingOrder != 0) sb.Append(" order=").Append(canvas.sortingOrder);
                if (go.GetComponent<Button>() != null) sb.Append(" [button]");
                sb.AppendLine();
            }
            return sb.ToString();
        }
    }
}
