// Stand-in for the Unity engine, which cannot be had here: only the members the scripts call,
// plus what the start needs to build scenes and run frames. No physics engine, renderer or sound.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum KeyCode { C, F, G, H, K, L, W, UpArrow, Semicolon, Comma, Escape }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    // Rotations are not drawn or read here.
    public struct Quaternion
    {
        /// <summary>
        /// Ignores its angles and gives a default value, unlike Unity, which builds the rotation.
        /// </summary>
        public static Quaternion Euler(float x, float y, float z) => new Quaternion();
    }

    public static class Time
    {
        /// <summary>
        /// A fixed 0.02 seconds, unlike Unity, where it is the last frame's real duration.
        /// </summary>
        public static float deltaTime => 0.02f;
    }

    public static class Mathf
    {
        public static float Clamp01(float value) => Math.Clamp(value, 0f, 1f);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static bool quit;
        /// <summary>
        /// Only sets a flag the start reads; Unity's Quit closes the player.
        /// </summary>
        public static void Quit() => quit = true;
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Kept in memory only, unlike Unity, which saves the values between runs.
        /// </summary>
        static readonly Dictionary<string, int> ints = new();
        public static void SetInt(string key, int value) => ints[key] = value;
        public static int GetInt(string key) => ints.GetValueOrDefault(key);
    }

    // The start sets the keys pressed in a frame (released at its end) and the axes held.
    public static class Input
    {
        public static readonly HashSet<KeyCode> pressed = new();
        public static readonly Dictionary<string, float> axes = new();
        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
        public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
    }

    public class Object
    {
        public string name;

        internal Object Copy() => (Object)MemberwiseClone();

        public override string ToString() => (this is Component c ? c.gameObject.name : name) + " (" + GetType().Name + ")";

        // A copy of the GameObject and its components; fields that point at the original or its
        // components point at the copy's, and a copied Animator gets its own behaviours.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = new GameObject(original.name + "(Clone)");
            copy.SetActive(original.activeSelf);
            copy.transform = new Transform { position = position, localScale = original.transform.localScale };
            var map = new Dictionary<object, object> { [original] = copy };
            foreach (var component in original.components)
                copy.components.Add((Component)(map[component] = component.Copy()));
            foreach (var component in copy.components)
            {
                for (var type = component.GetType(); type != typeof(Object); type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (field.GetValue(component) is Object value && map.TryGetValue(value, out var to))
                            field.SetValue(component, to);
                if (component is MonoBehaviour behaviour)
                    behaviour.started = false;
                if (component is Animator animator)
                    animator.Copied();
            }
            return copy;
        }
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class Transform
    {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
    }

    public class GameObject : Object
    {
        public Transform transform = new();
        internal readonly List<Component> components = new();
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            SceneManager.GetActiveScene().objects.Add(this);
        }

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        // No hierarchy here: the object's own component.
        public T GetComponentInParent<T>() => GetComponent<T>();

        public static GameObject Find(string name) =>
            SceneManager.GetActiveScene().objects.FirstOrDefault(o => o.activeSelf && o.name == name);

        // Calls the method on each MonoBehaviour that has it; tells whether any had it.
        public bool SendMessage(string methodName, object value = null) =>
            components.OfType<MonoBehaviour>().ToList().Count(b => b.Call(methodName, value == null ? new object[0] : new[] { value })) > 0;
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void StartCoroutine(System.Collections.IEnumerator routine)
        {
            // Later steps run once per frame after Update whatever the routine yields, unlike
            // Unity, which waits on yielded instructions such as WaitForSeconds.
            if (routine.MoveNext())
                SceneManager.routines.Add(routine);
        }

        internal bool Call(string methodName, object[] args)
        {
            var method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null || method.GetParameters().Length != args.Length)
                return false;
            method.Invoke(this, args);
            return true;
        }
    }

    // Moves its object by its velocity, gravity pulling it down to the ground at y = 0.
    public class Rigidbody : Component
    {
        public Vector3 velocity;

        internal void Step()
        {
            velocity.y -= 9.81f * Time.deltaTime;
            var position = transform.position;
            position.x += velocity.x * Time.deltaTime;
            position.y += velocity.y * Time.deltaTime;
            if (position.y < 0)
            {
                position.y = 0;
                velocity.y = 0;
            }
            transform.position = position;
        }
    }

    public class Collider : Component
    {
        internal const float radius = 0.5f;
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool loop;
        public float time;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Never stops on its own, unlike Unity, where a clip that does not loop ends once it has
        /// played.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public struct AnimatorStateInfo { }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    // The controller is a table from state name to its behaviours; a state entered goes back to Idle after a few frames.
    public class Animator : Component
    {
        public Dictionary<string, StateMachineBehaviour[]> controller = new();
        public string stateName = "Idle";
        Dictionary<string, bool> bools = new();
        internal bool entered;
        int framesLeft;

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.GetValueOrDefault(name);

        /// <summary>
        /// Enters the named state at once, unlike Unity, which sets a trigger parameter that the
        /// controller's transitions consume.
        /// </summary>
        public void SetTrigger(string name)
        {
            if (controller.ContainsKey(name))
                Enter(name);
        }

        void Enter(string name)
        {
            stateName = name;
            framesLeft = 3;
            entered = true;
            foreach (var behaviour in controller.GetValueOrDefault(name, new StateMachineBehaviour[0]))
                behaviour.OnStateEnter(this, new AnimatorStateInfo(), 0);
        }

        internal void Tick()
        {
            if (stateName != "Idle" && --framesLeft == 0)
                Enter("Idle");
        }

        internal void Copied()
        {
            controller = controller.ToDictionary(s => s.Key, s => s.Value.Select(b => (StateMachineBehaviour)b.Copy()).ToArray());
            bools = new Dictionary<string, bool>(bools);
        }
    }
}
