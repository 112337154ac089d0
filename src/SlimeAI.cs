/*
 * Basic slime on the DeadmanAI loop; split-off slimes (isDivided) give no award, and cleanup
 * removes only this component.
 */
using UnityEngine;
using UnityEngine.AI;

public class SlimeAI : DeadmanAI
{
    private void Update()
    {
        DeadmanUpdate();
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
        Destroy(gameObject.GetComponent<SlimeAI>());
    }
}
