using System;
using UnityEngine;

namespace Assets.Script.Audio
{
    /// <summary>
    /// One loaded sound of the game: its source, its clip and the settings it was made from.
    /// </summary>
    public class AudioFile
    {
        public AudioSource audSource;
        public AudioClip clip;
        public AudioData audioData;
    }

    [Serializable]
    public class AudioData
    {
        public bool bRepeat;
        public string sCode;
        public int iSampleRate;
        public int iChannels;
        public int iDuration;
    }

    /// <summary>
    /// The samples of one sound with its settings, as saved between runs.
    /// </summary>
    [Serializable]
    public class AudioDataSet
    {
        public float[] fzAudioData;
        public int iDuration;
        public int iChannels;
        public int iSampleRate;
        public bool bRepeat;
        public string sCode;
    }
}
