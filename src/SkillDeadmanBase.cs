/*
 * Runs a cast bar for deadman skills with a plan of at least 0.5. Each OnFixedUpdate calls the
 * subclass hook, adds readNum * Time.deltaTime to readProgress and reports it to
 * myAI.ReadingFinish in mode 1. At 1 it reports mode 2.
 */
using UnityEngine;

public class SkillDeadmanBase : SkillBase{
    private float readProgress = 0;
    protected override void OnReleaseSkill()
    {
        if (IsRead())
        {
            // Releasing the skill resets progress to 0 and shows the AI's cast bar (mode 0).
            myAI.ReadingFinish(readProgress = 0);
        }
        
    }
    protected override void OnFixedUpdate()
    {
        OnUpdate();
        ReadingFinish(); 
    }

    private void ReadingFinish()
    {
        if (!IsRead())
        {
            return;
        }
        myAI.ReadingFinish(readProgress += readNum * Time.deltaTime,1);
        // Example: readNum 2 with 0.02 s steps fills 0.04 per step, so 25 steps. Resetting to 0
        // lets IsRead pass again.
        if (readProgress >= 1)
        {
            myAI.ReadingFinish(0, 2);
            readProgress = 0;
        }
    }

    private bool IsRead()
    {
        if (readProgress >= 1 || plan < 0.5f || Skillenum != skillEnum.deadman)
        {
            return false;

        }
        return true;
    }
    protected virtual void OnUpdate()
    {

    }
}
