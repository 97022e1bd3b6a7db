// A stand-in for the Unity engine, not the engine: the frame loop, time, keys,
// scene loading and the rest of the engine's statics that the scripts call.
// Host is not Unity's: it is what the program that plays the game (the example,
// the tests) calls to step frames, press keys and deliver contacts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        internal class Coroutine
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public int readyFrame;
            public float resumeAt;

            public bool Advance()
            {
                if (!routine.MoveNext())
                {
                    return false;
                }

                readyFrame = s_frame + 1;
                resumeAt = routine.Current is WaitForSeconds wait ? s_clock + wait.seconds : 0;
                return true;
            }
        }

        internal static List<Coroutine> s_coroutines = new List<Coroutine>();
        internal static List<GameObject> s_toDestroy = new List<GameObject>();
        internal static HashSet<KeyCode> s_held = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> s_lastHeld = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> s_previous = new HashSet<KeyCode>();
        internal static string s_sceneToLoad;
        internal static AsyncOperation s_loading;
        internal static int s_frame;
        internal static float s_clock;
        internal static float s_unscaledClock;

        public static bool HasQuit { get; internal set; }

        // Ends every object, kept ones too, and starts the engine afresh
        public static void Reset()
        {
            foreach (GameObject root in GameObject.s_roots.ToList())
            {
                MarkDestroyed(root);
            }
            GameObject.s_roots.Clear();
            s_coroutines.Clear();
            s_toDestroy.Clear();
            s_held.Clear();
            s_lastHeld.Clear();
            s_previous.Clear();
            s_sceneToLoad = null;
            s_clock = s_unscaledClock = 0;
            Time.timeSinceLevelLoad = 0;
            Time.timeScale = 1;
            HasQuit = false;
            SceneManager.sceneLoaded = null;
        }

        public static void SetKey(KeyCode key, bool held)
        {
            if (held)
            {
                s_held.Add(key);
            }
            else
            {
                s_held.Remove(key);
            }
        }

        // Keeps an object out of the running scene, as a prefab is
        public static GameObject Prefab(GameObject go)
        {
            GameObject.s_roots.Remove(go);
            return go;
        }

        // Delivers a trigger contact to both objects, as the physics engine would
        public static void Touch(GameObject a, GameObject b)
        {
            a.SendMessage("OnTriggerEnter2D", b.GetComponent<Collider2D>());
            b.SendMessage("OnTriggerEnter2D", a.GetComponent<Collider2D>());
        }

        // Delivers a collision to both objects: the contact point midway, each side
        // seeing the other's velocity relative to its own
        public static void Collide(GameObject a, GameObject b)
        {
            Vector2 point = (a.transform.position + b.transform.position) * 0.5f;
            Vector2 relative = VelocityOf(b) - VelocityOf(a);
            a.SendMessage("OnCollisionEnter2D", new Collision2D(b, point, relative));
            b.SendMessage("OnCollisionEnter2D", new Collision2D(a, point, relative * -1));
        }

        static Vector2 VelocityOf(GameObject go)
        {
            Rigidbody2D body = go.GetComponent<Rigidbody2D>();
            return body != null ? body.velocity : new Vector2(0, 0);
        }

        public static void Step(float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            s_previous = s_lastHeld;
            s_lastHeld = new HashSet<KeyCode>(s_held);

            List<MonoBehaviour> behaviours = GameObject.ActiveObjects().SelectMany(go => go.m_components).OfType<MonoBehaviour>().ToList();
            behaviours.ForEach(b => b.RunAwake());
            behaviours.ForEach(b => b.RunStart());

            foreach (Rigidbody2D body in GameObject.ActiveObjects().Select(go => go.GetComponent<Rigidbody2D>()).Where(b => b != null).ToList())
            {
                body.Move(Time.deltaTime);
            }

            foreach (MonoBehaviour behaviour in behaviours.Where(b => b != null && b.m_started && b.gameObject.m_active))
            {
                behaviour.Call("Update");
            }

            foreach (Coroutine coroutine in s_coroutines.ToList())
            {
                if (coroutine.owner == null)
                {
                    s_coroutines.Remove(coroutine);
                }
                else if (s_frame >= coroutine.readyFrame && s_clock >= coroutine.resumeAt && !coroutine.Advance())
                {
                    s_coroutines.Remove(coroutine);
                }
            }

            s_toDestroy.ForEach(MarkDestroyed);
            s_toDestroy.Clear();

            s_frame++;
            s_clock += Time.deltaTime;
            s_unscaledClock += seconds;
            Time.timeSinceLevelLoad += Time.deltaTime;

            if (s_sceneToLoad != null)
            {
                LoadPendingScene();
            }
        }

        static void LoadPendingScene()
        {
            foreach (GameObject root in GameObject.s_roots.Where(go => !go.m_keptOnLoad).ToList())
            {
                MarkDestroyed(root);
                GameObject.s_roots.Remove(root);
            }

            SceneManager.s_activeScene = new Scene { name = s_sceneToLoad };
            s_sceneToLoad = null;
            Time.timeSinceLevelLoad = 0;
            s_loading.isDone = true;
            SceneManager.sceneLoaded?.Invoke(SceneManager.s_activeScene);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.m_destroyed = true;
            go.transform.m_children.ForEach(child => MarkDestroyed(child.gameObject));
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    /// <summary>
    /// Only five keys exist in this stub, while Unity's KeyCode has many.
    /// </summary>
    public enum KeyCode { C, N, UpArrow, LeftArrow, RightArrow }

    public static class Input
    {
        public static bool GetKey(KeyCode key)
        {
            return Host.s_lastHeld.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return Host.s_lastHeld.Contains(key) && !Host.s_previous.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return !Host.s_lastHeld.Contains(key) && Host.s_previous.Contains(key);
        }
    }

    public static class Application
    {
        public static string persistentDataPath { get; set; }

        /// <summary>
        /// Always false in this stub; Unity gives true when running inside the editor.
        /// </summary>
        public static bool isEditor
        {
            get { return false; }
        }

        public static void Quit()
        {
            Host.HasQuit = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored in this stub, while Unity adds the required component when the
        /// component carrying the attribute is added.
        /// </summary>
        public RequireComponent(Type type)
        {
        }
    }

    public static class JsonUtility
    {
        static JsonSerializerOptions s_options = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>
        /// System.Text.Json also writes public properties, while Unity's JsonUtility writes only
        /// serializable fields.
        /// </summary>
        public static string ToJson(object obj)
        {
            return JsonSerializer.Serialize(obj, obj.GetType(), s_options);
        }

        public static T FromJson<T>(string json)
        {
            try
            {
                return JsonSerializer.Deserialize<T>(json, s_options);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        internal static Scene s_activeScene;

        // The host builds each scene's objects here, as Unity loads them from the scene file
        public static Action<Scene> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return s_activeScene;
        }

        public static void LoadScene(string sceneName)
        {
            LoadSceneAsync(sceneName);
        }

        // Carried out at the end of the frame step
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            Host.s_sceneToLoad = sceneName;
            Host.s_loading = new AsyncOperation();
            return Host.s_loading;
        }
    }
}
