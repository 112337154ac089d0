/*
 * Slime boss that, after normal death handling, spawns two type-3 monsters at its position with
 * its own multiplier, marking each isDivided so they skip the death count and award.
 */
using UnityEngine;
using UnityEngine.AI;

public class SlimeBossAI : DeadmanAI
{

    private void Update()
    {
        DeadmanUpdate();
    }

    protected override void OnDie()
    {
        base.OnDie();
        MapManager.Inst.CreatDeadmanAI(transform.position, 3, mosterMulti).GetComponent<SlimeMaterAI>().isDivided = true;
        MapManager.Inst.CreatDeadmanAI(transform.position, 3, mosterMulti).GetComponent<SlimeMaterAI>().isDivided = true;
    }

    protected override void DestroyMe()
    {
        Destroy(gameObject.GetComponent<SlimeBossAI>());
    }
}
