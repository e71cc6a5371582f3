/*
 * Gives a fighter its own sound players: InitAudio wraps each SoundData in a Sound with a new
 * AudioSource on a separate scene object, and the play, stop, pause and resume methods find the
 * first Sound whose soundIndex matches and pass the call to it. The mute flag is read once in
 * InitAudio from DataManager. When it is set, the sounds array is never built and every other
 * method returns at once. LoadAudio swaps data by position, so InitAudio must run first with a
 * list at least as long. StopSmooth fades volume to zero with DOTween, and Play resets it.
 */
using DG.Tweening;
using UnityEngine;

public class AudioHandle : MonoBehaviour
{
    private Sound[] sounds;
    private bool isMute;

    public void InitAudio(SoundData[] _soundList)
    {
        // Read only here, so a later change to the sound setting has no effect until InitAudio
        // runs again.
        isMute = !SingletonMono<DataManager>.I.isSoundOn;
        if (isMute)
        {
            return;           
        }
        
        int length = _soundList.Length;
        sounds = new Sound[length];

        for (int i = 0; i < length; i++)
        {
            sounds[i] = new Sound(_soundList[i]);

            GameObject audio = new GameObject($"{gameObject.name}_sound_{i}");
            sounds[i].SetSource(audio.AddComponent<AudioSource>());
        }
    }

    public void LoadAudio(SoundData[] _soundList)
    {
        if (isMute)
        {
            return;
        }
        
        int length = _soundList.Length;
        for (int i = 0; i < length; i++)
        {
            // Matching is by array position, not by soundIndex: entry i of the new list replaces
            // the data of Sound i and reassigns its clip and loop flag.
            sounds[i].SetSoundData(_soundList[i]);
        }
    }

    public void PlaySound(SoundIndex _index)
    {
        if (isMute)
        {
            return;
        }
        
        int length = sounds.Length;
        for (int i = 0; i < length; i++)
        {
            // Linear search that stops at the first match, so if two entries share an index the
            // later one is never reached.
            if (sounds[i].soundData.soundIndex == _index)
            {
                sounds[i].Play();
                break;
            }
        }
    }

    public void StopSound(SoundIndex _index)
    {
        if (isMute)
        {
            return;
        }
        
        int length = sounds.Length;
        for (int i = 0; i < length; i++)
        {
            if (sounds[i].soundData.soundIndex == _index)
            {
                sounds[i].Stop();
                break;
            }
        }
    }
    
    public void StopSoundSmooth(SoundIndex _index)
    {
        if (isMute)
        {
            return;
        }
        
        int length = sounds.Length;
        for (int i = 0; i < length; i++)
        {
            if (sounds[i].soundData.soundIndex == _index)
            {
                sounds[i].StopSmooth();
                break;
            }
        }
    }

    public void PauseSound(SoundIndex _index)
    {
        if (isMute)
        {
            return;
        }
        
        int length = sounds.Length;
        for (int i = 0; i < length; i++)
        {
            if (sounds[i].soundData.soundIndex == _index)
            {
                sounds[i].Pause();
                break;
            }
        }
    }

    public void ResumeSound(SoundIndex _index)
    {
        if (isMute)
        {
            return;
        }
        
        int length = sounds.Length;
        for (int i = 0; i < length; i++)
        {
            if (sounds[i].soundData.soundIndex == _index)
            {
                sounds[i].Resume();
                break;
            }
        }
    }
}

public class Sound
{
    public SoundData soundData;
    private AudioSource source;
    
    public Sound(SoundData _data)
    {
        soundData = _data;
    }
    
    public void SetSoundData(SoundData _data)
    {
        soundData = _data;

        source.clip = soundData.clip;
        source.loop = soundData.isLoop;
    }

    public void SetSource(AudioSource _source)
    {
        source = _source;
        
        source.clip = soundData.clip;
        source.loop = soundData.isLoop;
    }

    public void Play()
    {
        // Kills any running StopSmooth fade on this source, so that fade's OnComplete cannot stop
        // the new playback. Volume is then restored from the data, because a finished fade leaves
        // it at 0.
        source.DOKill();
        source.volume = soundData.volume;
        source.pitch = soundData.pitch;
        
        source.Play();
    }

    public void Stop()
    {
        source.Stop();
    }
    
    public void StopSmooth()
    {
        // Volume stays at 0 after the fade. Only Play sets it back.
        source.DOFade(0f, 0.4f).OnComplete(() =>
        {
            source.Stop();
        });
    }

    public void Pause()
    {
        source.Pause();
    }
    
    public void Resume()
    {
        source.UnPause();
    }
}
