using UnityEngine;

/// <summary>
/// The pool's side of DynamicPoolObject: a spawned object is active, a despawned one inactive, and
/// one spawned "wait active" stays inactive until its user activates it.
/// </summary>
public partial class DynamicPoolObject
{
    public void OnSpawn()
    {
        gameObject.SetActive(true);
    }

    public void OnSpawnWaitActive()
    {
        gameObject.SetActive(false);
    }

    public void OnDespawn()
    {
        gameObject.SetActive(false);
    }
}
