/*
 * Singleton that plays the enemy death clip as a one-shot on its required AudioSource; Enemy calls
 * it from OnDestroy.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance;
    private AudioSource source;
    public AudioClip enemyDeathEffect;

    private void Awake()
    {
        Instance = this;
        source = GetComponent<AudioSource>();
    }

    public void PlayDeathEffect()
    {
        if (source)
        {
            source.PlayOneShot(enemyDeathEffect, 1f);
        }
    }
}
