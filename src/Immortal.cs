/*
 * Keeps one audio object alive across scene loads and switches game sound by setting the mixer's
 * exposed isSound parameter to 0 dB or -80 dB.
 */
using UnityEngine;
using UnityEngine.Audio;

public class Immortal : MonoBehaviour
{

    [SerializeField]
    AudioMixer _audioMixed;

    float unmute = 0.0f;
    float mute = -80.0f;
    string sound = "isSound";
    public static Immortal instance = null;
    void OnEnable()
    {
        // Each enable resets the mixer to unmuted, whatever state it was in before.
        _audioMixed.SetFloat(sound, unmute);
        instance = this;
        DontDestroyOnLoad(this.gameObject);
    }

    public void MuteSound()
    {

        _audioMixed.SetFloat(sound, mute);
    }

    public void UnmuteSound()
    {

        _audioMixed.SetFloat(sound, unmute);

    }

}
