// Stand-in for the Unity engine: the host part. It does what the engine and the scene file would do:
// builds objects, registers prefabs and scenes, sets input and device readings, runs frames, resets.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>Parts outside the engine (the plugin replacements) clear their records here.</summary>
        public static event Action Resetting;

        /// <summary>Forgets every object, reading, preference, asset and log: a fresh start.</summary>
        public static void Reset()
        {
            foreach (GameObject go in Engine.objects.ToArray()) if (go.transform.parent == null) Engine.DestroyNow(go);
            Engine.Reset();
            Time.Reset();
            Input.Reset();
            Application.Reset();
            PlayerPrefs.DeleteAll();
            Resources.assets.Clear();
            SceneManager.scenes.Clear();
            SceneManager.Reset();
            Debug.messages.Clear();
            Debug.exceptions.Clear();
            Physics.gravity = new Vector3(0, -9.81f, 0);
            Physics2D.gravity = new Vector2(0, -9.81f);
            AudioListener.volume = 1;
            EventSystems.EventSystem.current = null;
            Screen.width = 1080;
            Screen.height = 1920;
            Resetting?.Invoke();
        }

        /// <summary>A new object under <paramref name="parent"/>, with its components added there, as a scene or prefab holds it.</summary>
        public static GameObject Create(string name, Transform parent = null, params Type[] components)
        {
            bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
            var go = new GameObject(name, rect ? new[] { typeof(RectTransform) } : new Type[0]);
            if (parent != null) go.transform.SetParent(parent, false);
            foreach (Type t in components) if (t != typeof(RectTransform)) go.AddComponent(t);
            return go;
        }
        public static T Create<T>(string name, Transform parent = null) where T : Component => Create(name, parent, typeof(T)).GetComponent<T>();

        /// <summary>A prefab registered for Resources.Load(path): not in the scene, its scripts do not run; Instantiate copies it.</summary>
        public static GameObject Prefab(string path)
        {
            var go = new GameObject(path.Substring(path.LastIndexOf('/') + 1)) { asset = true };
            Resources.assets[path] = go;
            return go;
        }
        /// <summary>What SceneManager runs to build the named scene.</summary>
        public static void Scene(string name, Action build) => SceneManager.scenes[name] = build;

        public static void Frames(int count = 1) { for (int i = 0; i < count && !Application.ended; i++) Engine.Frame(); }
        public static void Seconds(float seconds) => Frames(Mathf.CeilToInt(seconds * 60f - 0.001f));

        /// <summary>The key goes down in the next frame.</summary>
        public static void Key(KeyCode key) => Input.pressed.Add(key);
        /// <summary>The mouse at <paramref name="position"/>, its left button held or not from the next frame.</summary>
        public static void Mouse(Vector3 position, bool held)
        {
            Input.mousePosition = position;
            Input.buttons[0] = held;
        }
        public static void Touches(params Touch[] touches) => Input.touches = touches;
        public static Touch Touch(Vector2 position, TouchPhase phase, int fingerId = 0, Vector2 delta = default) =>
            new Touch { position = position, phase = phase, fingerId = fingerId, deltaPosition = delta };

        /// <summary>Exceptions logged by callbacks, as the engine's console would show them.</summary>
        public static IReadOnlyList<Exception> Exceptions => Debug.exceptions;
    }
}
