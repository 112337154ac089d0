/*
 * A self-buff that trades health for invulnerability. After the cast time, Sing attaches an aura
 * under the caster's effect child. TakeEffect then cuts HP down to 30, grants the invincible buff
 * and sets isTake. TakeEffectContinue runs every frame outside the state switch, so the buff
 * outlives the recovery state. From plan+6 seconds it toggles the aura's rim width every half
 * second. At plan+duration it removes the buff and returns the aura to the pool.
 */
using UnityEngine;

/// <summary>
/// 死斗
/// </summary>
public class DeathDuel : SkillPlayerBase
{
    private RoleSkill skill;
    private GameObject buffObj;
    /// <summary>
    /// Counts rim toggles since the buff began; its parity picks the wide or the narrow rim, and it
    /// also sets the time of the next toggle.
    /// </summary>
    private int changeTime;

    protected override void OnSkillStartPlayer(RoleSkill _skill)
    {
        skill = _skill;
    }

    protected override void OnUpdate()
    {
        switch (skillState)
        {
            case skillStateEnum.spotting:
                Spotting();
                break;
            case skillStateEnum.conjure:
                Conjure();
                break;
            case skillStateEnum.sing:
                Sing();
                break;
            case skillStateEnum.breakSkill:
                BreakSkill();
                break;
            case skillStateEnum.takeEffect:
                TakeEffect();
                break;
            case skillStateEnum.takeEffectContinue:
                TakeEffectContinue();
                break;
            case skillStateEnum.FHR:
                FastHitRecoverRole();
                break;
            case skillStateEnum.wait:
                WaitTakeRole();
                break;
            case skillStateEnum.no:
                break;
        }

        // Called unconditionally so the buff timer keeps running after skillState leaves
        // takeEffect; the isTake check inside gates it.
        TakeEffectContinue();
    }

    //识时期
    private void Spotting()
    {
    }

    //咏唱 技能开始释放
    private void Conjure()
    {
        skillState = skillStateEnum.sing;
    }

    //吟唱
    private void Sing()
    {
        if (Time.time - startTime > plan)
        {
            buffObj = MainGameProp.Inst.CreatEffectOnly("sidou", myAI.body.Find("effect"));
            skillState = skillStateEnum.takeEffect;
        }
    }

    //命中
    private void TakeEffect()
    {
        DamageCalculation();
        myAI.AddBuffComeRoleAI(Buffer.invincible);
        // Reset before isTake is set, so the first toggle of this cast happens at plan+6.
        changeTime = 0;
        isTake = true;
        skillState = skillStateEnum.FHR;
    }

    private void TakeEffectContinue()
    {
        if (!isTake)
        {
            return;
        }

        // Expiry is checked first, so no toggle can fire once plan+duration has passed.
        if (Time.time - startTime >= plan + duration)
        {
            myAI.RemoveBuffer(Buffer.invincible);
            skillState = skillStateEnum.no;
            ObjectPool.GetInstance().RecycleObj(buffObj);
            isTake = false;
        }
        else if (Time.time - startTime >= plan + 6f + changeTime * 0.5f)
        {
            // Even counts give 22.6 and odd counts give 2.6. The toggles at plan+6, plan+6.5 and
            // plan+7 therefore set 22.6, 2.6 and 22.6. At most one toggle happens per frame.
            float rimWidth = 2.6f + (changeTime % 2 == 0 ? 20 : 0);
            buffObj.GetComponentInChildren<Renderer>().material.SetFloat("_RimWidth", rimWidth);
            changeTime++;
        }
    }

    //硬直
    private void FHR()
    {
        if (Time.time - startTime > plan + fhr)
        {
            myAI.isRigidity = false;
            skillState = skillStateEnum.no;
        }
    }

    //打断技能
    private void BreakSkill()
    {
    }


    protected override void OnDamageCalculation(float _atk)
    {
        // Only health above 30 is taken. At 120 HP the change is -90; at 30 or below nothing
        // happens.
        if (myAI.HP > 30)
        {
            myAI.HPControl(-(int)(myAI.HP - 30), false, true, 0);
        }
    }

    protected override bool OnConsumptionCalculation()
    {
        // Mana is deducted only if the whole cost is covered; otherwise the skill reports failure.
        if (myAI.MP >= skill.expend)
        {
            myAI.MPControl(-(int)(skill.expend));
            return true;
        }

        return false;
    }
}
