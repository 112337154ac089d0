/*
 * Drives a monster skill that fires a single pooled bullet straight ahead of the caster at a fixed
 * height and damages the followed player on contact. Conjure shows a rectangular hint. After plan
 * seconds, Sing places the bullet and attaches a ColReturn to its body child. TakeEffect then
 * moves the bullet each frame until it collides, passes range or reaches the player. The bullet is
 * recycled through OnSkillBreak when it passes range or reaches the player.
 */
using UnityEngine;

/// <summary>
/// 弹幕 吱
/// </summary>
public class TheBarrage : SkillDeadmanBase
{
    /// <summary>
    /// Flight height of the bullet. Both the start point and the aim point use it, so the path
    /// stays level.
    /// </summary>
    private float high = 2.6f;

    private MonsterSkill skill;

    private GameObject skillObj;

    private ColReturn col;

    protected override void OnStartDeadman(MonsterSkill _skill)
    {
        skill = _skill;
    }

    protected override void OnUpdate()
    {
        switch (skillState)
        {
            case skillStateEnum.conjure:
                Conjure();
                break;
            case skillStateEnum.sing:
                Sing();
                break;
            case skillStateEnum.takeEffectContinue:
                TakeEffect();
                break;
        }
    }

    /// <summary>
    /// 聚能
    /// </summary>
    private void Conjure()
    {
        skillState = skillStateEnum.sing;
        CreatHintRectangle();
    }

    /// <summary>
    /// 释放
    /// </summary>
    private void Sing()
    {
        if (Time.time - startTime > plan)
        {
            skillObj = ObjectPool.GetInstance().GetObj(objectResourcesEnum.MonsterEffect.ToString(), "ball3");
            col = skillObj.transform.Find("body").gameObject.AddComponent<ColReturn>();
            col.isRemoveDelle = true;
            Vector3 v3 = myAI.body.position;
            skillObj.transform.position = startVec3 = new Vector3(v3.x, high, v3.z);
            AIBase target = InteractionManager.Inst.follow.targetAI;
            v3 = myAI.transform.Find("forward").position;
            // Aiming at the caster's forward child at the same height fires along the caster's
            // facing, not at the player.
            skillObj.transform.LookAt(new Vector3(v3.x, high, v3.z));
            skillState = skillStateEnum.takeEffectContinue;
        }
    }

    /// <summary>
    /// 伤害生效
    /// </summary>
    private void TakeEffect()
    {
        // A collision reported by ColReturn ends the skill through SkillBreak without dealing
        // damage.
        if (col.isCol)
        {
            SkillBreak();
            return;
        }
        Vector3 targetVec3 = InteractionManager.Inst.follow.transform.position;
        bool isRemoveObj = false;
        float boltSpeed = 20f;
        // First, travel beyond range from startVec3 removes the bullet. Next, coming within 1.5
        // units of the player's point, raised to high, deals damage and removes it. Otherwise the
        // bullet advances at 20 units per second.
        if (Vector3.Distance(startVec3, skillObj.transform.position) > range)
        {
            isRemoveObj = true;
        }
        else if (Vector3.Distance(new Vector3(targetVec3.x, high, targetVec3.z), skillObj.transform.position) < 1.5f)
        {
            isRemoveObj = true;
            DamageCalculation();
        }
        else
        {
            skillObj.transform.Translate(skillObj.transform.forward * boltSpeed * Time.deltaTime, Space.World);
        }
        if (isRemoveObj)
        {
            MainGameProp.Inst.CreatEffectPos("atked_h", skillObj.transform.position, 1.5f, true);
            OnSkillBreak();
            skillState = skillStateEnum.no;
        }
    }

    protected override void OnDamageCalculation(float _atk)
    {
        PlayerAI target = InteractionManager.Inst.follow;
        if (target == null)
        {
            return;
        }
        int damage = (int)(myAI.ATK * skill.DamageMagnification);

        target.HPControl(-damage, IsOnMyLeft(target.body.position));
    }


    protected override void OnSkillBreak()
    {
        // Calls DestroyMe on the ColReturn added in Sing before recycling the bullet. The null
        // checks let this run even when no bullet was fired.
        if (col != null) col.DestroyMe();
        if (skillObj != null) ObjectPool.GetInstance().RecycleObj(skillObj);
        skillObj = null;
    }
}
