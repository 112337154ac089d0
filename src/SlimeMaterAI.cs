/*
 * Middle slime stage. If this slime was split off (isDivided), its death first spawns two type-2
 * SlimeFireAI monsters, also marked divided, with its multiplier; divided units give no award. A
 * slime that is not divided dies without splitting.
 */
using UnityEngine;
using UnityEngine.AI;

public class SlimeMaterAI : DeadmanAI
{
    private void Update()
    {
        DeadmanUpdate();
    }

    protected override void OnDie()
    {
        if (isDivided)
        {
            MapManager.Inst.CreatDeadmanAI(transform.position, 2, mosterMulti).GetComponent<SlimeFireAI>().isDivided = true;
            MapManager.Inst.CreatDeadmanAI(transform.position, 2, mosterMulti).GetComponent<SlimeFireAI>().isDivided = true;
        }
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
        Destroy(gameObject.GetComponent<SlimeMaterAI>());
    }
}
