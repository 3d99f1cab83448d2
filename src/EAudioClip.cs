/*
 * Holds an audio clip with its ID and last play time.
 */
using UnityEngine;

public class EAudioClip {
    public string m_strID;
    public AudioClip m_acAudioData;
    public int m_iLastPlayTime;
}
