/*
 * A single GameObject, made on the first play whose clip loads, carries every AudioSource, and the
 * static dictionary maps each name to its source so that StopAudio halts what PlayEffectAudio
 * started.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DredgeDataMode
{
    /// <summary>
    /// 音效：按名字加载 Resources/Audio/Effect 下的声音并播放
    /// </summary>
    public class AudioManager
    {
        private static GameObject audioObject;
        /// <summary>
        /// One source per name: replaying a name restarts its sound, while different names can play
        /// at the same time.
        /// </summary>
        private static Dictionary<string, AudioSource> dicAudio = new Dictionary<string, AudioSource>();

        public static void PlayEffectAudio(string name)
        {
            AudioClip clip = Resources.Load("Audio/Effect/" + name) as AudioClip;
            if (clip == null)
            {
                return;
            }
            if (audioObject == null)
            {
                audioObject = new GameObject("AudioManager");
            }
            AudioSource source;
            // A stored source that compares equal to null has been destroyed by Unity, for example
            // along with its GameObject, so a fresh one is added and replaces the entry.
            if (!dicAudio.TryGetValue(name, out source) || source == null)
            {
                source = audioObject.AddComponent<AudioSource>();
                dicAudio[name] = source;
            }
            source.clip = clip;
            source.Play();
        }

        public static void StopAudio(string name)
        {
            AudioSource source;
            if (dicAudio.TryGetValue(name, out source) && source != null)
            {
                source.Stop();
            }
        }
    }
}
