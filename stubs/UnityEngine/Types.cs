// Stand-in for the Unity engine, which cannot run here: its value types, attributes, assets and the
// plain components that src/ calls. They hold their values; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public record struct Vector2(float x, float y);

    public record struct Vector3(float x, float y, float z);

    public record struct Color(float r, float g, float b, float a);

    public struct Matrix4x4
    {
        public float m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33;
        public static Matrix4x4 zero { get { return new Matrix4x4(); } }
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();
        /// <summary>maxExclusive is never returned.</summary>
        public static int Range(int minInclusive, int maxExclusive) { return random.Next(minInclusive, maxExclusive); }
        /// <summary>
        /// NextDouble stays below 1, so the result reaches maxInclusive only through float
        /// rounding. Unity's float Range counts the maximum as a possible result.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) { return minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive); }
    }

    public static class LayerMask
    {
        /// <summary>The project's layers by index; the host adds its own.</summary>
        public static readonly List<string> layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        public static int NameToLayer(string layerName) { return layers.IndexOf(layerName); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum HorizontalWrapMode { Wrap, Overflow }
    public enum VerticalWrapMode { Truncate, Overflow }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public class Font : Object { }
    public class Texture : Object { }
    /// <summary>
    /// The size arguments are dropped; unlike Unity's, this texture keeps no width or height.
    /// </summary>
    public class Texture2D : Texture { public Texture2D(int width, int height) { } }
    public class RenderTexture : Texture { public RenderTexture(int width, int height, int depth) { } }

    public class Material : Object
    {
        public int renderQueue = -1;
    }

    public class Camera : Behaviour
    {
        public int cullingMask = -1;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }

    /// <summary>Holds the particles that the host sets; they do not move.</summary>
    public class ParticleSystem : Component
    {
        public Particle[] particles = new Particle[0];
        private int maxParticles = 1000;

        public MainModule main { get { return new MainModule(this); } }

        public int GetParticles(Particle[] buffer)
        {
            var count = Math.Min(buffer.Length, particles.Length);
            Array.Copy(particles, buffer, count);
            return count;
        }

        public void SetParticles(Particle[] buffer, int size) { particles = buffer.Take(size).ToArray(); }

        public struct MainModule
        {
            private readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public int maxParticles { get { return system.maxParticles; } set { system.maxParticles = value; } }
        }

        public struct Particle
        {
            public Color color { get; set; }
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}

namespace UnityEngine.Rendering
{
    public enum RenderQueue { Background = 1000, Geometry = 2000, AlphaTest = 2450, Transparent = 3000, Overlay = 4000 }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; }
        internal Scene(string name) { this.name = name; }
    }

    public class AsyncOperation { }

    public static class SceneManager
    {
        private static Scene activeScene = new Scene("Main");

        public static Scene CreateScene(string sceneName) { return new Scene(sceneName); }
        public static Scene GetActiveScene() { return activeScene; }
        /// <summary>New GameObjects belong to the active scene.</summary>
        public static bool SetActiveScene(Scene scene) { activeScene = scene; return true; }

        /// <summary>Destroys the scene's root objects at the end of the frame.</summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            foreach (var obj in Engine.objects.Where(o => o.transform.parent == null && o.scene.name == sceneName)) {
                Object.Destroy(obj);
            }
            // The returned operation is empty and reports no progress or completion. Unity's
            // operation tracks the unload through isDone and progress.
            return new AsyncOperation();
        }
    }
}
