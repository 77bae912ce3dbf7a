/*
 * Holds sound clips assigned to the component in the scene, and exposes the first instance to wake
 * as the static Instance so other code can reach the clips without a reference. Each list field
 * holds several variants of one sound.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioContainer : MonoBehaviour
{
    public AudioClip ButtonClick;
    public AudioClip Reload;
    public AudioClip GameMusic;
    public AudioClip IntroMovieMusic;
    public AudioClip MainMenuMusic;
    public List<AudioClip> AmmoPickup;
    public AudioClip FirstAidPickup;
    public AudioClip HandgunPickup;
    public AudioClip RubyPickup;
    public AudioClip ShotgunPickup;
    public AudioClip GrenadeLauncherPickup;
    public AudioClip Cash;
    public AudioClip CaveCollapse;
    public AudioClip Crouch;
    public List<AudioClip> Die;
    public AudioClip FallDown;
    public AudioClip Fall;
    public AudioClip Hit;
    public AudioClip HitTreshold;
    public AudioClip JumpBegin;
    public AudioClip JumpEnd;
    public List<AudioClip> Pain;
    public List<AudioClip> Steps;

    public static AudioContainer Instance { get; private set; }

    private void Awake()
    {
        // A later instance leaves Instance unchanged and is not destroyed.
        if (Instance == null)
        {
            Instance = this;
        }
    }
}
