/*
 * Takes a pooled copy of the flare prefab, looked up by its name, and places it at a target's
 * position.
 */
using UnityEngine;

public class FireFlareSpawner : MonoBehaviour
{
    public ObjectPool objectPool;
    public GameObject firePlareObject;

    public void MakePlare(Transform target)
    {
        objectPool.GetObjectForType(firePlareObject.name, target.position);
    }
}
