// Stand-in for Unity's scene manager, events and UI, for TextMesh Pro and for Odin Inspector: only the members that
// the game's scripts and its host call. The host registers a builder for each build index in SceneManager.builders.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public enum LoadSceneMode
    {
        Single
    }

    public static class SceneManager
    {
        public static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        private static Scene activeScene;
        private static int? pending;

        public static Scene GetActiveScene() => activeScene;

        public static void LoadScene(int sceneBuildIndex) => pending = sceneBuildIndex;

        internal static void LoadPending()
        {
            if (pending is not int index)
            {
                return;
            }
            pending = null;
            Engine.objects.Where(g => !g.transform.parent).ToList().ForEach(Engine.Kill);
            Engine.loading = true;
            builders[index]();
            Engine.loading = false;
            Engine.objects.Where(g => !g.transform.parent).ToList().ForEach(Engine.Wake);
            activeScene = new Scene { buildIndex = index };
            sceneLoaded?.Invoke(activeScene, LoadSceneMode.Single);
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        private readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);

        public void Invoke() => calls.ToList().ForEach(call => call());
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public float fillAmount = 1f;
    }

    public class Slider : Component
    {
        /// <summary>
        /// Setting value here runs no listener and no clamp, unlike Unity's Slider, which clamps to
        /// its range and raises onValueChanged.
        /// </summary>
        public float value;
    }

    public class Toggle : Component
    {
        /// <summary>
        /// isOn is a plain field, whereas Unity's Toggle raises onValueChanged when it changes.
        /// </summary>
        public bool isOn;
    }

    public class Dropdown : Component
    {
        public List<OptionData> options = new List<OptionData>();
        public int value;

        public class OptionData
        {
            public string text;

            public OptionData(string text)
            {
                this.text = text;
            }
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text;
    }
}

namespace Sirenix.OdinInspector
{
    public class SerializedMonoBehaviour : UnityEngine.MonoBehaviour
    {
    }
}
