/*
 * On each pool spawn, plays the clip unless InGameManager is muted, then despawns after whichever
 * is longer, lifeTime or the clip length.
 */
using UnityEngine;
using PathologicalGames;

public class AutoPlayAudio : MonoBehaviour
{
	public AudioSource source;
	public float lifeTime;

	void OnSpawned(SpawnPool pool)
    {
	    if (!SingletonMono<InGameManager>.I.isMute)
	    {
	        source.Play();
	    }

	    // For example, lifeTime 1 with a 2.5 s clip gives a 2.5 s despawn delay, and lifeTime 3
	    // gives 3 s.
	    if (lifeTime < source.clip.length)
	    {
	        pool.Despawn(transform, source.clip.length);
	    }
	    else
	    {
	        pool.Despawn(transform, lifeTime);
	    }
	}
}
