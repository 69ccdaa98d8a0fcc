using System.Globalization;
using UnityEngine;

namespace Assets.Script.Audio
{
    /// <summary>
    /// Turns the sample text of the game definition into audio clips.
    /// </summary>
    public class Loader
    {
        /// <summary>
        /// Reads one sample written with a point as the decimal mark; bad text is logged and gives 0.
        /// </summary>
        public static float ParseWithError(string sSample)
        {
            float fValue;
            if (float.TryParse(sSample, NumberStyles.Float, CultureInfo.InvariantCulture, out fValue))
            {
                return fValue;
            }
            Debug.Log("Audio sample could not be read: " + sSample);
            return 0;
        }

        /// <summary>
        /// Makes a clip named after the sound's code that holds the samples, interleaved by channel.
        /// </summary>
        public static AudioClip LoadMp3File(float[] fzSamples, int iDuration, int iChannels, int iSampleRate, string sCode)
        {
            AudioClip clip = AudioClip.Create(sCode, fzSamples.Length / iChannels, iChannels, iSampleRate, false);
            clip.SetData(fzSamples, 0);
            return clip;
        }
    }
}
