// Stand-in for the Unity engine's UI, TextMesh Pro, EventSystems, SceneManagement, Ads and Post Processing:
// written for this project, not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
        public float fillAmount = 1;
        public Sprite sprite;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }

    public class Slider : Behaviour
    {
        float m_Value;
        /// <summary>Host: what the slider's On Value Changed list calls when the value changes.</summary>
        public System.Action<float> onValueChanged;
        public float value
        {
            get => m_Value;
            set { if (m_Value == value) return; m_Value = value; onValueChanged?.Invoke(value); }
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = "";
        public UnityEngine.Material fontSharedMaterial;
    }

    public class TMP_Dropdown : UnityEngine.Behaviour
    {
        int m_Value;
        /// <summary>Host: what the dropdown's On Value Changed list calls when the value changes.</summary>
        public System.Action<int> onValueChanged;
        public int value
        {
            get => m_Value;
            set { if (m_Value == value) return; m_Value = value; onValueChanged?.Invoke(value); }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        public static EventSystem current { get; set; } = new EventSystem();
        /// <summary>The host's pointer is never over a UI element: it presses buttons by name.</summary>
        public bool IsPointerOverGameObject(int pointerId = -1) => false;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static (int index, AsyncOperation op)? pending;
        static int active = -1;

        /// <summary>Host: registers the builder of a scene under its build index.</summary>
        public static void Register(int buildIndex, Action build) => scenes[buildIndex] = build;
        public static Scene GetActiveScene() => new Scene { buildIndex = active };

        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.Clear();
            active = sceneBuildIndex;
            Engine.BeginBuild();
            scenes[sceneBuildIndex]();
            Engine.EndBuild();
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            var op = new AsyncOperation();
            pending = (sceneBuildIndex, op);
            return op;
        }

        internal static void EndOfFrame()
        {
            if (pending == null) return;
            var (index, op) = pending.Value;
            pending = null;
            LoadScene(index);
            op.isDone = true;
        }
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    /// <summary>Ad service stand-in: no ad is fetched; each Show counts as one ad seen to the outcome the host set.</summary>
    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }
        /// <summary>Host: the outcome of the next ad, Finished unless set.</summary>
        public static ShowResult nextResult = ShowResult.Finished;
        /// <summary>Host: how many ads were shown.</summary>
        public static int shownCount;

        public static void Initialize(string gameId, bool testMode = false) => isInitialized = true;
        public static bool IsReady(string placementId = null) => isInitialized;
        public static void Show() => Show(null, null);
        public static void Show(string placementId, ShowOptions showOptions)
        {
            var result = nextResult;
            nextResult = ShowResult.Finished;
            shownCount++;
            Debug.Log("Ad shown: " + (placementId ?? "video") + " (" + result + ")");
            showOptions?.resultCallback?.Invoke(result);
        }
    }
}

namespace UnityEngine.PostProcessing
{
    public class VignetteModel
    {
        public struct Settings
        {
            public Vector2 center;
            public float intensity, smoothness, roundness;
            public bool rounded;
        }
        public Settings settings { get; set; }
    }

    public class PostProcessingProfile : Object
    {
        public VignetteModel vignette = new VignetteModel();
    }

    public class PostProcessingBehaviour : MonoBehaviour
    {
        public PostProcessingProfile profile;
    }

    public static class GraphicsUtils
    {
        public static void Destroy(Object obj) => Object.Destroy(obj);
    }
}
