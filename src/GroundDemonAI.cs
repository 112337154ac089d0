/*
 * Runs DeadmanAI's per-frame loop; units marked isDivided skip the death award, and destroying one
 * removes only its GroundDemonAI component.
 */
using UnityEngine;
using UnityEngine.AI;

public class GroundDemonAI : DeadmanAI
{

    private void Update()
    {
        DeadmanUpdate();
    }

    protected override void OnDie()
    {
        base.OnDie();
    }

    protected override void OnAward()
    {
        if (!isDivided)
        {
            base.OnAward();
        }
    }

    protected override void DestroyMe()
    {
        Destroy(gameObject.GetComponent<GroundDemonAI>());

    }
}
