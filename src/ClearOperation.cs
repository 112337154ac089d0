/*
 * Runs a mana-restore skill as a per-frame state machine: OnUpdate moves it from conjure to sing,
 * and Sing waits out the charge before calling DamageCalculation. OnDamageCalculation then adds MP
 * to the follow role, shows a popup and plays an effect. OnConsumptionCalculation charges the
 * caster's MP for the cast.
 */
using UnityEngine;

/// <summary>
/// Mana restore: after the charge, the follow role gets back 20% of its MaxMP.
/// </summary>
public class ClearOperation : SkillPlayerBase
{
    RoleSkill skill;
    protected override void OnSkillStartPlayer(RoleSkill _skill)
    {
        skill = _skill;
    }

    protected override void OnUpdate()
    {
        // States not listed here, such as takeEffect or no, do nothing on a frame.
        switch (skillState)
        {

            case skillStateEnum.conjure:
                Conjure();
                break;
            case skillStateEnum.sing:
                Sing();
                break;
            
            case skillStateEnum.FHR:
                FastHitRecoverRole();
                break;
            case skillStateEnum.wait:
                WaitTakeRole();
                break;
        }
    }

    void Conjure()
    {
        skillState = skillStateEnum.sing;
    }
    void Sing()
    {
        // With startTime 3.0 and plan 0.8, the restore runs on the first frame after 3.8.
        if (Time.time - startTime > plan)
        {
            DamageCalculation();
            // Leaving sing straight after the call makes the restore happen once per cast.
            skillState = skillStateEnum.FHR;
          
        }
    }
    void FHR()
    {
        if (Time.time - startTime > plan + fhr)
        {
            isRigidity = false;
            skillState = skillStateEnum.no;
        }
       

    }
    protected override void OnDamageCalculation(float _atk)
    {

        // The fraction is dropped: a MaxMP of 257 gives 51.
        int mana = (int)(InteractionManager.Inst.follow.MaxMP*0.2f);
        InteractionManager.Inst.follow.MPControl(mana);
        // The popup shows the same amount that was restored.
        UIGameProp.Inst.GetBufferEffect(roleEnum.role, InteractionManager.Inst.follow.VertexUI, "reductionBlood", mana, "rolemana");



        MainGameProp.Inst.CreatEffect("qingxishu",myAI.body.Find("effect"), 2);


    }
     
    protected override bool OnConsumptionCalculation()
    {
        if (myAI.MP >= skill.expend)
        {
            myAI.MPControl((int)-skill.expend);
            return true;
        }
        return false;
    }
}
