/*
 * Plays one of four assigned audio sources: button click, close, play and purchase. Awake stores
 * the newest instance statically, so other scripts reach it through SoundManager.instance.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;
    public AudioSource buttonClick;
    public AudioSource buttonClosed;
    public AudioSource buttonPlay;
    public AudioSource buyIAP;

    void Awake()
    {
        instance = this;
    }

    public void SoundButtonClick()
    {
        buttonClick.Play();
    }

    public void SoundButtonClosed()
    {
        buttonClosed.Play();
    }

    public void Sound_ButtonPlay()
    {
        buttonPlay.Play();
    }

    public void Sound_BuyIAP()
    {
        buyIAP.Play();
    }
}
