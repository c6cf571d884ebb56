/*
 * Keeps one AudioManager alive across scene loads. Snake and MainMenu find it by name and play
 * clips through it or set its volume.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public AudioClip[] sounds;
    public AudioSource audioSource;

    public static AudioManager instance;

    private void Awake()
    {
        if (!instance)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);

        audioSource = GetComponent<AudioSource>();
    }

    public void PlaySound(int i = 0)
    {
        // i indexes sounds: Snake passes 1 on eating and uses the default 0 on death.
        audioSource.PlayOneShot(sounds[i]);
    }
}
