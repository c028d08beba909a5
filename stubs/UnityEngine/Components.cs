// Stand-in for the Unity engine: renderers, sprites, materials, shaders, the camera and screen, audio and text assets.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            foreach (var kv in source.props) props[kv.Key] = kv.Value;
        }

        public void SetFloat(string n, float v) => props[n] = v;
        public float GetFloat(string n) => props.TryGetValue(n, out object v) ? (float)v : 0f;
    }

    // Nothing renders here, so shader globals are not kept.
    public static class Shader
    {
        static readonly Dictionary<string, float> globals = new Dictionary<string, float>();
        public static void SetGlobalFloat(string n, float v) => globals[n] = v;
        public static float GetGlobalFloat(string n) => globals.TryGetValue(n, out float v) ? v : 0f;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public Color backgroundColor = Color.black;

        public float aspect => (float)Screen.width / Screen.height;

        // The first enabled camera on an active object.
        public static Camera main
        {
            // No tag is checked, whereas Unity's Camera.main looks for a camera tagged MainCamera.
            get
            {
                foreach (GameObject g in Engine.objects)
                    if (g.activeInHierarchy) foreach (Component c in g.comps) if (c is Camera cam && cam.enabled) return cam;
                return null;
            }
        }

        // Orthographic mapping: the screen spans 2 * orthographicSize world units vertically around the camera.
        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            // The camera's rotation is ignored here, unlike in Unity.
            Vector3 p = transform.position;
            float h = orthographicSize;
            return new Vector3(p.x + (s.x / Screen.width - 0.5f) * 2f * h * aspect, p.y + (s.y / Screen.height - 0.5f) * 2f * h, p.z + s.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 p = transform.position;
            float h = orthographicSize;
            return new Vector3(((w.x - p.x) / (2f * h * aspect) + 0.5f) * Screen.width, ((w.y - p.y) / (2f * h) + 0.5f) * Screen.height, w.z - p.z);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// These are plain writable fields with a fixed default size, whereas Unity's are read-only
        /// and come from the actual window.
        /// </summary>
        public static int width = 720, height = 1280;
        public static bool fullScreen = true;
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public enum FFTWindow { Rectangular }

    public class AudioSource : Behaviour
    {
        // What GetSpectrumData reports (zeros when null); tests may set it.
        public static float[] testSpectrum;

        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        public bool loop, playOnAwake = true;

        // Playing from Play() until Stop(), whatever the clip's length.
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;

        public void GetSpectrumData(float[] samples, int channel, FFTWindow window)
        {
            // The channel and window arguments are ignored, whereas Unity computes the spectrum
            // from the audio that is playing.
            for (int i = 0; i < samples.Length; i++) samples[i] = testSpectrum != null && i < testSpectrum.Length ? testSpectrum[i] : 0f;
        }

        void OnEnable() { if (playOnAwake && clip != null) Play(); }
        void OnDisable() => Stop();
    }

    public class TextAsset : Object
    {
        readonly string m_Text;

        internal TextAsset(string path, string name) { m_Text = File.ReadAllText(path); this.name = name; }

        public string text => m_Text;
        public override string ToString() => m_Text;
    }
}
