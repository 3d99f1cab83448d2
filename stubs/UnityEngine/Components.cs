// Stand-in for the Unity engine: the engine's own components and assets (Animation, AudioSource, Camera,
// Collider, textures, clips, AssetBundle). Nothing is drawn or heard; state is kept so code and `show` can read it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public sealed class AnimationClip : Object
    {
        /// <summary>
        /// Settable here and 0.5 s by default; in Unity a clip's length is read-only and comes from
        /// its keyframes.
        /// </summary>
        public float length { get; set; } = 0.5f;
    }

    public sealed class AnimationState
    {
        public string name { get; internal set; }
        public float length { get; internal set; }
    }

    // Plays nothing; a clip "plays" for its length of game time (looping ones until Stop).
    public sealed class Animation : Behaviour
    {
        [SerializeField] AnimationClip m_Clip;
        [SerializeField] List<AnimationClip> m_Clips = new List<AnimationClip>();
        public WrapMode wrapMode;
        double end;

        public AnimationClip clip { get => m_Clip; set { m_Clip = value; if (value is not null && !m_Clips.Contains(value)) m_Clips.Add(value); } }
        public void AddClip(AnimationClip c, string newName) { c.name = newName; if (!m_Clips.Contains(c)) m_Clips.Add(c); }
        public bool isPlaying => Player.now < end;

        float Length(string n) => m_Clips.FirstOrDefault(c => c is not null && c.name == n)?.length ?? 0.5f;
        bool Loops => wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong;

        public bool Play() => m_Clip is not null && Play(m_Clip.name);
        /// <summary>
        /// Always returns true, even for a name with no clip, which then runs for 0.5 s; Unity
        /// returns false for an unknown name.
        /// </summary>
        public bool Play(string animation) { playing = animation; end = Loops ? double.MaxValue : Player.now + Length(animation); return true; }
        public AnimationState PlayQueued(string animation)
        {
            float len = Length(animation);
            playing = animation;
            end = Loops ? double.MaxValue : Math.Max(end, Player.now) + len;
            return new AnimationState { name = animation, length = len };
        }
        public void Stop() => end = 0;
        string playing;
        public override string ShowState() => isPlaying ? "playing " + playing : null;
    }

    public sealed class AudioClip : Object { }

    public sealed class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        public float volume = 1f;
        public bool loop, mute;
        bool playing;

        public AudioClip clip { get => m_Clip; set { if (!ReferenceEquals(value, m_Clip)) playing = false; m_Clip = value; } }   // a new clip stops the old one

        public bool isPlaying => playing && clip is not null;
        public void Play() => playing = clip is not null;
        public void Stop() => playing = false;
        public override string ShowState() => "audio " + (clip is null ? "-" : clip.name) + " volume "
            + volume.ToString("0.##", CultureInfo.InvariantCulture) + (isPlaying ? " playing" : " stopped");
    }

    public sealed class Camera : Behaviour
    {
        /// <summary>
        /// Any Camera found, unlike Unity, which gives the first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => Object.FindObjectOfType<Camera>();
        /// <summary>
        /// Returns the position unchanged; Unity projects it into screen pixels.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position) => position;
    }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
    }

    public sealed class BoxCollider : Collider { }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        internal Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        // Reads the size from a PNG or JPEG header; false (size kept) for anything else.
        public bool LoadImage(byte[] data)
        {
            // Only the width and height are read; Unity also decodes the pixels into the texture.
            var b = data ?? new byte[0];
            int Be(int i) => b[i] << 8 | b[i + 1];
            if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
            { width = Be(16) << 16 | Be(18); height = Be(20) << 16 | Be(22); return true; }
            if (b.Length < 4 || b[0] != 0xFF || b[1] != 0xD8) return false;
            for (int i = 2; i + 9 < b.Length;)
            {
                if (b[i] != 0xFF) { i++; continue; }
                int m = b[i + 1];
                if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC) { height = Be(i + 5); width = Be(i + 7); return true; }
                i += 2 + Be(i + 2);
            }
            return false;
        }
    }

    public sealed class AssetBundle : Object
    {
        public Object mainAsset { get; private set; }

        public static AssetBundle CreateFromFile(string path)
        {
            if (!File.Exists(path)) return null;
            // The file is read as a plain image, not as a Unity bundle.
            var t = new Texture2D(0, 0) { name = Path.GetFileNameWithoutExtension(path) };
            t.LoadImage(File.ReadAllBytes(path));
            return new AssetBundle { name = Path.GetFileName(path), mainAsset = t };
        }

        public void Unload(bool unloadAllLoadedObjects) { if (unloadAllLoadedObjects && mainAsset is not null) mainAsset.destroyed = true; destroyed = true; }
    }
}
