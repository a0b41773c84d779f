// Stand-in for the engine's sound, rendering and camera types (UnityEngine), kept plain: sound and
// pictures are named placeholders, nothing is drawn, and the camera only maps viewport points to
// the world.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Loaded clips are named placeholders in this stub; no sound data is loaded.
    /// </summary>
    public class AudioClip : Object
    {
        internal AudioClip(string name) { this.name = name; }
    }

    public class Sprite : Object
    {
        internal Sprite(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        bool playing, paused;

        /// <summary>Every one-shot played (source, clip and volume scale), for the host's screen.</summary>
        internal static readonly List<(AudioSource source, AudioClip clip, float volumeScale)> oneShots = new List<(AudioSource, AudioClip, float)>();

        public bool isPlaying => playing && !paused;

        public void Play() { playing = true; paused = false; }

        /// <summary>
        /// In this stub a one-shot only adds to the list and makes no sound, unlike Unity, which
        /// plays the clip.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) { oneShots.Add((this, clip, volumeScale)); }

        public void Stop() { playing = false; paused = false; }

        public void Pause() { paused = true; }

        public void UnPause() { paused = false; }
    }

    public struct Color
    {
        public float r, g, b, a;
    }

    public class Material
    {
        public Color color = new Color { r = 1, g = 1, b = 1, a = 1 };
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public bool enabled = true;
        Material ownMaterial;

        /// <summary>The renderer's own copy of its material.</summary>
        public Material material => ownMaterial ??= new Material();

        internal override void Cloned() { ownMaterial = null; }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public float aspect = 16f / 9f;

        /// <summary>The active camera tagged MainCamera.</summary>
        public static Camera main => Engine.SceneComponents(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 at = transform.position;
            // Unlike Unity, this stub ignores the camera's rotation and returns position.z as the
            // world z. Unity treats that z as a distance in front of the camera.
            return new Vector3(at.x + (position.x - 0.5f) * 2 * orthographicSize * aspect, at.y + (position.y - 0.5f) * 2 * orthographicSize, position.z);
        }
    }

    public static class Gizmos
    {
        /// <summary>
        /// These draw nothing in this stub, while Unity draws gizmos in the scene view.
        /// </summary>
        public static void DrawWireSphere(Vector3 center, float radius) { }

        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public static class Debug
    {
        public static readonly Logger unityLogger = new Logger();
    }

    public class Logger
    {
        public bool logEnabled { get; set; } = true;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }
}
