// Stand-in for Unity's scene management (UnityEngine.SceneManagement): the start gives the scene
// builders in build order, and RunFrame plays one frame over the loaded scene's active objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AsyncOperation
    {
        public float progress;
        public bool isDone;
        internal int sceneBuildIndex;
    }
}

namespace UnityEngine.SceneManagement
{
    public class Scene
    {
        public int buildIndex;
        internal readonly List<GameObject> objects = new();
        public GameObject[] GetRootGameObjects() => objects.ToArray();
    }

    public static class SceneManager
    {
        public static Action[] sceneBuilders = new Action[0];
        internal static readonly List<IEnumerator> routines = new();
        static Scene active = new();
        static AsyncOperation loading;

        public static Scene GetActiveScene() => active;

        public static void LoadScene(int sceneBuildIndex)
        {
            // Loads within the call, unlike Unity, which finishes loading in the next frame.
            active = new Scene { buildIndex = sceneBuildIndex };
            routines.Clear();
            loading = null;
            sceneBuilders[sceneBuildIndex]();
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) =>
            loading = new AsyncOperation { sceneBuildIndex = sceneBuildIndex };

        public static void RunFrame()
        {
            var objects = active.objects;
            for (int i = 0; i < objects.Count; i++) // objects made by a Start get theirs in this frame too
                foreach (var behaviour in objects[i].components.OfType<MonoBehaviour>().ToList())
                    if (objects[i].activeSelf && !behaviour.started)
                    {
                        behaviour.started = true;
                        behaviour.Call("Start", new object[0]);
                    }
            Send("FixedUpdate");
            foreach (var body in Live<Rigidbody>())
                body.Step();
            // OnTriggerEnter comes only after a state is entered, for colliders within 2 × radius
            // in x, unlike Unity, whose physics sends it when colliders start to overlap.
            foreach (var animator in Live<Animator>().Where(a => a.entered && a.GetComponent<Collider>() != null))
            {
                animator.entered = false;
                foreach (var other in Live<Collider>())
                    if (other.gameObject != animator.gameObject
                        && Math.Abs(other.transform.position.x - animator.transform.position.x) <= 2 * Collider.radius)
                        animator.gameObject.SendMessage("OnTriggerEnter", other);
            }
            Send("Update");
            foreach (var routine in routines.ToList())
                if (!routine.MoveNext())
                    routines.Remove(routine);
            foreach (var animator in Live<Animator>())
                animator.Tick();
            // Progress rises a fixed 0.45 per frame, unlike Unity, where it follows real loading
            // work.
            if (loading != null && loading.progress < 0.9f)
                loading.progress += 0.45f;
            else if (loading != null)
            {
                var operation = loading;
                LoadScene(operation.sceneBuildIndex);
                operation.isDone = true;
            }
            Input.pressed.Clear();
        }

        static List<T> Live<T>() =>
            active.objects.Where(o => o.activeSelf).Select(o => o.GetComponent<T>()).Where(c => c != null).ToList();

        static void Send(string methodName)
        {
            foreach (var o in active.objects.Where(o => o.activeSelf).ToList())
                o.SendMessage(methodName);
        }
    }
}
