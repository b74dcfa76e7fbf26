// Stand-in for the Unity engine's rendering, GUI, audio and animation components. Nothing is drawn or
// heard: each keeps the state the scripts set and read (colours, textures, rectangles, volumes, which
// clip plays), and the art and sounds are blank placeholders.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width = 64, height = 64;
    }

    /// <summary>A blank placeholder image.</summary>
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    /// <summary>A silent placeholder sound.</summary>
    public class AudioClip : Object { }

    public class Shader : Object { }

    /// <summary>Colours, floats and texture offsets by property name; color is "_Color".</summary>
    public class Material : Object
    {
        internal Dictionary<string, Color> colors = new Dictionary<string, Color>();
        internal Dictionary<string, float> floats = new Dictionary<string, float>();
        internal Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public Color GetColor(string name) { Color c; return colors.TryGetValue(name, out c) ? c : Color.white; }
        public void SetColor(string name, Color value) { colors[name] = value; }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }

        internal Material Copy()
        {
            return new Material { name = name, colors = new Dictionary<string, Color>(colors), floats = new Dictionary<string, float>(floats), offsets = new Dictionary<string, Vector2>(offsets) };
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        /// <summary>Each renderer owns its material, and a copied object gets its own.</summary>
        public Material material = new Material();

        internal override Component Clone()
        {
            var clone = (Renderer)base.Clone();
            clone.material = material.Copy();
            return clone;
        }
    }

    public class SkinnedMeshRenderer : Renderer { }

    public class TrailRenderer : Renderer
    {
        private Vector3[] positions = new Vector3[0];

        public int positionCount { get { return positions.Length; } }

        public int GetPositions(Vector3[] into)
        {
            int count = System.Math.Min(into.Length, positions.Length);
            System.Array.Copy(positions, into, count);
            return count;
        }

        public void SetPositions(Vector3[] from) { positions = (Vector3[])from.Clone(); }
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1;
    }

    /// <summary>A perspective camera over the whole screen.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        /// <summary>The world point at screen pixel (x, y) and depth z in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfHeight = position.z * Mathf.Sin(fieldOfView * Mathf.PI / 360) / Mathf.Cos(fieldOfView * Mathf.PI / 360);
            float halfWidth = halfHeight * pixelWidth / pixelHeight;
            Vector3 view = new Vector3((position.x / pixelWidth * 2 - 1) * halfWidth, (position.y / pixelHeight * 2 - 1) * halfHeight, position.z);
            return transform.position + transform.rotation * view;
        }
    }

    /// <summary>A flat image placed by its position and scale in screen fractions, plus a pixel inset.</summary>
    public class GUITexture : Behaviour
    {
        public Texture texture;
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Rect pixelInset;

        /// <summary>The on-screen rectangle in pixels, from the bottom left.</summary>
        public Rect GetScreenRect()
        {
            Vector3 position = transform.position, scale = transform.localScale;
            return new Rect((position.x - scale.x * 0.5f) * Screen.width + pixelInset.x, (position.y - scale.y * 0.5f) * Screen.height + pixelInset.y,
                scale.x * Screen.width + pixelInset.width, scale.y * Screen.height + pixelInset.height);
        }

        /// <summary>Whether a screen point falls in the rectangle; enabled is not looked at.</summary>
        public bool HitTest(Vector3 screenPosition) { return GetScreenRect().Contains(screenPosition); }
    }

    public class GUIText : Behaviour
    {
        public string text = "";
    }

    /// <summary>Immediate-mode drawing: nothing is drawn.</summary>
    public static class GUI
    {
        public static void BeginGroup(Rect position) { }
        public static void DrawTexture(Rect position, Texture image) { }
        public static void EndGroup() { }
    }

    /// <summary>Plays nothing; keeps the clip, volume and pitch, and whether it is playing. A disabled
    /// source is not playing.</summary>
    public class AudioSource : Behaviour
    {
        private bool playing;

        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;

        public bool isPlaying { get { return playing && enabled && clip != null; } }
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
    }

    public class AnimationState
    {
        public float speed = 1;
    }

    public class Animation : Behaviour
    {
        private Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public AnimationState this[string clipName]
        {
            get
            {
                AnimationState state;
                if (!states.TryGetValue(clipName, out state)) states[clipName] = state = new AnimationState();
                return state;
            }
        }

        public void CrossFade(string clipName, float fadeLength) { }

        internal override Component Clone()
        {
            var clone = (Animation)base.Clone();
            clone.states = new Dictionary<string, AnimationState>();
            return clone;
        }
    }

    public class Animator : Behaviour
    {
        public float speed = 1;
        public void SetTrigger(string name) { }
    }

    public class ParticleSystem : Component
    {
        public void Play() { }
    }
}
