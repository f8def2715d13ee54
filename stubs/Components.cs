// A stand-in for Unity's engine, not Unity itself: the value types, components, UI, PlayerPrefs and
// scene loading that the scripts in src/, the example and the tests call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);

        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);

        public static float Floor(float f) => MathF.Floor(f);
    }

    // Kept in memory for the run.
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, int> values = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue) => values.TryGetValue(key, out var value) ? value : defaultValue;

        public static void SetInt(string key, int value) => values[key] = value;
    }

    public class Animator : Component
    {
        public float speed = 1;
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => bools[name] = value;

        public bool GetBool(string name) => bools.TryGetValue(name, out var value) && value;
    }

    public class SpriteRenderer : Component
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Collider2D : Component
    {
    }

    // The modules write through to their system, as Unity's do.
    public class ParticleSystem : Component
    {
        float velocityX, rate;

        public VelocityOverLifetimeModule velocityOverLifetime => new VelocityOverLifetimeModule { system = this };

        public EmissionModule emission => new EmissionModule { system = this };

        public struct VelocityOverLifetimeModule
        {
            internal ParticleSystem system;

            public float xMultiplier { get => system.velocityX; set => system.velocityX = value; }
        }

        public struct EmissionModule
        {
            internal ParticleSystem system;

            public float rateOverTime { get => system.rate; set => system.rate = value; }
        }
    }

    public class AudioClip : Object
    {
    }

    // Makes no sound: a clip that starts playing plays until it is stopped.
    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool loop;
        public float pitch = 1;

        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = clip != null;

        public void PlayOneShot(AudioClip clip) => isPlaying |= clip != null;

        public void Stop() => isPlaying = false;
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Destroys every object not kept by DontDestroyOnLoad and builds the scene registered under
        // that name in Host.buildSettings.
        public static void LoadScene(string sceneName)
        {
            if (!Host.buildSettings.TryGetValue(sceneName, out var build))
            {
                Console.Error.WriteLine($"Scene '{sceneName}' is not in the build settings; nothing was loaded.");
                return;
            }
            // Unity finishes a LoadScene call in the next frame. Here the old objects are
            // destroyed and the new scene is built before this call returns, so the caller sees
            // the new scene at once.
            foreach (var obj in Host.objects.Where(o => !o.kept).ToList())
            {
                Object.Destroy(obj);
            }
            build();
        }
    }
}
