/*
 * Runs the shared DeadmanAI loop each frame and removes only its own component on destroy.
 */
using UnityEngine;
using UnityEngine.AI;

public class ArmorPigAI : DeadmanAI
{

    private void Update()
    {
        DeadmanUpdate();
    }

    protected override void DestroyMe()
    {
        Destroy(gameObject.GetComponent<ArmorPigAI>());
    }
}
