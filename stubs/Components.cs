// Stand-in for Unity's built-in components and assets (UnityEngine): audio, animation, particles,
// sprites, 2D bodies and colliders, the camera, text assets, textures and forms. They record what
// the game asks of them and say it in ToString; nothing is drawn or heard, and bodies do not move
// by themselves: the host sets positions, velocities and contacts.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
        public override string ToString() { return name; }
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
        public override string ToString() { return name; }
    }

    public class RuntimeAnimatorController : Object
    {
        public RuntimeAnimatorController(string name) { this.name = name; }
        public override string ToString() { return name; }
    }

    public class PhysicsMaterial2D : Object
    {
        public float friction = 0.4f;
    }

    public class AudioSource : Behaviour
    {
        AudioClip _clip;
        float _volume = 1f;

        public bool loop;
        public float time;
        public bool isPlaying { get; private set; }
        public readonly List<AudioClip> oneShots = new List<AudioClip>();

        public AudioClip clip { get { return _clip; } set { _clip = value; time = 0; } }
        public float volume { get { return _volume; } set { _volume = Math.Clamp(value, 0f, 1f); } }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; time = 0; }
        public void PlayOneShot(AudioClip oneShot) { oneShots.Add(oneShot); }

        public override string ToString()
        {
            return string.Format("audio {0} volume {1:0.00} {2}{3}", clip, volume, isPlaying ? "playing" : "stopped",
                oneShots.Count > 0 ? ", last effect " + oneShots[oneShots.Count - 1] : "");
        }
    }

    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public AnimatorUpdateMode updateMode;
        public string state;
        public readonly List<string> triggers = new List<string>();
        public readonly Dictionary<string, int> integers = new Dictionary<string, int>();

        public void SetTrigger(string name) { triggers.Add(name); }
        public void Play(string stateName) { state = stateName; }
        public void SetInteger(string name, int value) { integers[name] = value; }

        public override string ToString()
        {
            return string.Format("animator{0}{1} trigger {2} state {3}{4}", runtimeAnimatorController == null ? "" : " (" + runtimeAnimatorController + ")", enabled ? "" : " (off)",
                triggers.LastOrDefault(), state, string.Concat(integers.Select(i => " " + i.Key + "=" + i.Value)));
        }
    }

    public class Animation : Behaviour
    {
        public bool isPlaying;

        public bool Play() { isPlaying = true; return true; }
        public void Stop() { isPlaying = false; }

        public override string ToString() { return "animation " + (isPlaying ? "playing" : "stopped"); }
    }

    public class ParticleSystem : Component
    {
        public float duration = 1f;
        public bool loop;
        public bool isPlaying;
        public float simulatedTime;

        /// <summary>
        /// withChildren is ignored in this stub, which marks only this system as playing; Unity's
        /// Play also plays child systems when it is true.
        /// </summary>
        public void Play(bool withChildren = true) { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        /// <summary>Removes the live particles; the system's time stays where it was.</summary>
        public void Clear() { }

        public void Simulate(float t, bool withChildren, bool restart)
        {
            simulatedTime = restart ? t : simulatedTime + t;
        }

        public override string ToString()
        {
            return string.Format("particles {0}, simulated {1:0.00} of {2:0.00} s", isPlaying ? "playing" : "stopped", simulatedTime, duration);
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;

        public override string ToString() { return "sprite " + sprite + " colour " + color; }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;

        public override string ToString() { return "velocity " + velocity + " gravity " + gravityScale; }
    }

    public class Collider2D : Behaviour
    {
        public override string ToString() { return enabled ? "collider" : "collider (off)"; }
    }

    public class BoxCollider2D : Collider2D
    {
        public PhysicsMaterial2D sharedMaterial;

        public override string ToString() { return base.ToString() + (sharedMaterial == null ? "" : " friction " + sharedMaterial.friction); }
    }

    public class Collision2D
    {
        public Collision2D(GameObject other) { gameObject = other; }

        public GameObject gameObject { get; private set; }
        public Transform transform { get { return gameObject.transform; } }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>
        /// This stub returns the first Camera component of any tag, even disabled; Unity returns
        /// the first enabled camera tagged "MainCamera".
        /// </summary>
        public static Camera main { get { return (Camera)EngineHost.FindComponent(typeof(Camera)); } }

        public override string ToString() { return "camera size " + orthographicSize.ToString("0.00"); }
    }

    public class TextAsset : Object
    {
        public TextAsset(byte[] bytes) { this.bytes = bytes; }

        public byte[] bytes { get; private set; }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
    }

    public static class Resources
    {
        /// <summary>Resources/&lt;path&gt;.txt beside the program, as a TextAsset; null when missing.</summary>
        public static Object Load(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            return File.Exists(file) ? new TextAsset(File.ReadAllBytes(file)) : null;
        }
    }

    public enum TextureFormat { RGB24 }

    /// <summary>There is no renderer, so what is read from the screen is black.</summary>
    public class Texture2D : Object
    {
        public int width, height;

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// ReadPixels and Apply do nothing in this stub; Unity's ReadPixels copies pixels from the
        /// active render target into the texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            var image = new MemoryStream();
            using (var zlib = new ZLibStream(image, CompressionLevel.Optimal, true))
                for (int row = 0; row < height; row++)
                    zlib.Write(new byte[1 + width * 3]);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(png, "IHDR", BigEndian(width).Concat(BigEndian(height)).Concat(new byte[] { 8, 2, 0, 0, 0 }).ToArray());
            Chunk(png, "IDAT", image.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static byte[] BigEndian(int value)
        {
            return new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
        }

        static void Chunk(Stream png, string type, byte[] data)
        {
            byte[] typed = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            uint crc = 0xffffffff;
            foreach (byte b in typed)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
            }
            png.Write(BigEndian(data.Length));
            png.Write(typed);
            png.Write(BigEndian((int)~crc));
        }
    }

    public class WWWForm
    {
        public readonly List<string> fields = new List<string>();

        public void AddField(string fieldName, string value) { fields.Add(fieldName + "=" + value); }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName)
        {
            fields.Add(fieldName + "=" + fileName + " (" + contents.Length + " bytes)");
        }

        public override string ToString() { return string.Join(", ", fields); }
    }
}
