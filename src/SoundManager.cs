/*
 * Gives scripts one call that plays a named effect sound through the AudioSource held in its
 * serialized field.
 */
using UnityEngine;

public class SoundManager : MonoBehaviourSingleton<SoundManager>
{
    public enum EffectSoundType
    {
        combo,
    }

    [SerializeField]
    private AudioSource audioSource;

    /// <summary>
    /// Plays the clip Resources/Sound/(type) once.
    /// </summary>
    public void PlayerSND(EffectSoundType type)
    {
        audioSource.PlayOneShot(Resources.Load<AudioClip>("Sound/" + type.ToString()));
    }
}
