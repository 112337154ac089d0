/*
 * Ghost enemy on the shared DeadmanAI loop; copies made by a split (isDivided) give no award, and
 * cleanup removes only this component.
 */
using UnityEngine;
using UnityEngine.AI;

public class GhostAI : DeadmanAI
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
        Destroy(gameObject.GetComponent<GhostAI>());

    }
}
