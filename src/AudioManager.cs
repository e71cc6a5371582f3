using UnityEngine;

/// <summary>
/// Menu sounds and background music; silent while the matching setting is off.
/// </summary>
public class AudioManager : SingletonMono<AudioManager>
{
    public MenuSound[] sounds;
    /// <summary>
    /// One clip per MusicIndex, in its order.
    /// </summary>
    public AudioClip[] musics;

    AudioSource musicSource;

    void Start()
    {
        for (int i = 0; i < sounds.Length; i++)
        {
            sounds[i].SetSource(gameObject.AddComponent<AudioSource>());
        }
        musicSource = gameObject.AddComponent<AudioSource>();
        musicSource.loop = true;
    }

    public void PlaySound(MenuSoundIndex index)
    {
        if (!SingletonMono<DataManager>.I.isSoundOn)
            return;
        for (int i = 0; i < sounds.Length; i++)
        {
            if (sounds[i].soundIndex == index)
            {
                sounds[i].Play();
                return;
            }
        }
    }

    public void PlayMusic(MusicIndex index)
    {
        if (!SingletonMono<DataManager>.I.isMusicOn)
            return;
        musicSource.clip = musics[(int)index];
        musicSource.Play();
    }

    public void StopMusic()
    {
        musicSource.Stop();
    }
}
