/*
 * Returns this effect to its SpawnPool lifeTime seconds after each spawn.
 */
using UnityEngine;
using PathologicalGames;

public class AutoDestroyFX : MonoBehaviour
{
	public float lifeTime = 1f;

	void OnSpawned(SpawnPool pool)
    {
       pool.Despawn(transform, lifeTime);
    }
}
