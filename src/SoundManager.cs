/*
 * Plays one-shot sounds. Play indexes clips by the key's enum value, so CLICK plays clips[0] and
 * BUY plays clips[1].
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;
    public AudioSource audioSource;
    public AudioClip[] clips; //one a SoundKey, in its order

    void Awake()
    {
        if (instance == null)
            instance = this;
    }

    public void Play(SoundKey key)
    {
        audioSource.PlayOneShot(clips[(int)key]);
    }
}
