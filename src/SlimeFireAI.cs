/*
 * Fire slime enemy run each frame by the shared DeadmanAI update; a split-born one spawns two
 * children when it dies, and split-born ones pay no reward.
 */
using UnityEngine;
using UnityEngine.AI;

public class SlimeFireAI : DeadmanAI
{

    private void Update()
    {
        DeadmanUpdate();
    }

    protected override void OnDie()
    {
        base.OnDie();
        // Only a fire slime born from a split divides again, into two type 1 monsters.
        if (isDivided)
        {
            // Marking the children divided keeps them out of the kill count and the reward.
            MapManager.Inst.CreatDeadmanAI(transform.position, 1, mosterMulti).GetComponent<SlimeAI>().isDivided = true;
            MapManager.Inst.CreatDeadmanAI(transform.position, 1, mosterMulti).GetComponent<SlimeAI>().isDivided = true;

        }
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
        Destroy(gameObject.GetComponent<SlimeFireAI>());
    }
}
