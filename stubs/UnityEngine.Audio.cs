// Stand-in for Unity's audio mixer (namespace UnityEngine.Audio): SetFloat stands for the sound device and prints the exposed parameter it sets.
using System;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        public bool SetFloat(string name, float value)
        {
            Console.WriteLine("Mixer " + name + " = " + value);
            return true;
        }
    }
}
