/*
 * A timed self-buff. After the cast time, Sing attaches a "wuduan" effect under the caster's
 * effect child, adds the fivestrike buff and moves to takeEffectContinue. That state releases
 * rigidity after plan+fhr and calls DamageCalculation every frame until plan+duration. It then
 * returns the effect to the pool, removes the buff and ends the skill. OnDamageCalculation is
 * empty here.
 */
using UnityEngine;

/// <summary>
/// 五段
/// </summary>
public class FiveStrike : SkillPlayerBase
{
    private RoleSkill skill;
    private GameObject buffObj;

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
    }

    #region 技能流程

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
            skillState = skillStateEnum.takeEffectContinue;
            // A new effect is created when none exists or the previous one has been deactivated;
            // an active one is kept.
            if (buffObj == null)
            {
                buffObj = MainGameProp.Inst.CreatEffect("wuduan", myAI.body.Find("effect"), 0f);
            }
            else if (!buffObj.activeSelf)
            {
                buffObj = MainGameProp.Inst.CreatEffect("wuduan", myAI.body.Find("effect"), 0f);
            }

            // The buff is added after the effect, every time the cast completes.
            myAI.AddBuffComeRoleAI(Buffer.fivestrike);
        }
    }

    //命中
    private void TakeEffect()
    {
    }

    private void TakeEffectContinue()
    {
        // Rigidity is lifted partway through, while the buff window continues.
        if (Time.time - startTime > plan + fhr)
        {
            myAI.isRigidity = false;
        }

        if (Time.time - startTime < plan + duration)
        {
            DamageCalculation();
        }
        else
        {
            // Cleanup happens once: the state change below stops further calls to this method.
            ObjectPool.GetInstance().RecycleObj(buffObj);
            myAI.RemoveBuffer(Buffer.fivestrike);
            skillState = skillStateEnum.no;
        }
    }

    //硬直
    private void FHR()
    {
    }

    //打断技能
    private void BreakSkill()
    {
    }

    #endregion

    protected override void OnDamageCalculation(float _atk)
    {
    }

    protected override bool OnConsumptionCalculation()
    {
        // Mana is spent only when the full cost is present; otherwise the call fails.
        if (myAI.MP >= skill.expend)
        {
            myAI.MPControl(-(int)(skill.expend));
            return true;
        }

        return false;
    }
}
