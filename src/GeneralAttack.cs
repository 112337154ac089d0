/*
 * Runs the basic attack, in which each swing sends a pooled slash effect from the caster that
 * damages the caster's target once it gets close. OnSkillStartBasic loads timing, range and
 * cooldown from the role's BasicsSkill row. Conjure then makes the caster rigid and face the
 * target, Sing spawns one slash into butterList, and FHR releases rigidity after fhr seconds.
 * TakeEffect runs every frame over every live slash, so several can fly at once. Damage takes in
 * the flash damage buff and the magicsword splash, and OnSkillBreak recycles every slash.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// A slash in flight: its effect object and where it started, used to measure travel against
/// AtkRange.
/// </summary>
public class Butter
{

    public GameObject obj;
    public Vector3 startVe3;
}
public class Butter2
{
    public GameObject obj;
    public float startTime;
}
public class Butter3
{
    public GameObject obj;
    public Vector3 startVe3;
    public Vector3 posForward;
    public float startTime;
}


public class GeneralAttack : SkillPlayerBase
{
    /// <summary>
    /// Slashes now in flight; entries leave the list when their object goes back to the pool.
    /// </summary>
    List<Butter> butterList = new List<Butter>();
    bool attackEffect = true;//这个bool值只让刀光一左一右不会同向
    BasicsSkill skill;
    protected override void OnSkillStartBasic()
    {
        skill = BasicsSkillReader.Lookup(myAI.RoleID);
        plan = skill.sign;
        fhr = skill.fhr;
        range = skill.range;
        CD = skill.CD;
        isRigidity = false;
        isFace = true;
        isSpotting = true;
        skillID = 0;
    }
    /// <summary>
    /// Base range plus a bonus while the hero, InteractionManager.Inst.follow rather than myAI, has
    /// windsword; the bonus is the hero's RoleDamageCalculation(45, false).
    /// </summary>
    public float AtkRange
    {
        get
        {
            float _range = 0;
            if (InteractionManager.Inst.follow.bufferList.Contains(Buffer.windsword))
            {
                _range = InteractionManager.Inst.follow.RoleDamageCalculation(45, false);                
            }
            return range + _range;
        }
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
            case skillStateEnum.FHR:
                FHR();
                break;
        }
        TakeEffect();
    }
    void Conjure()
    {
        skillState = skillStateEnum.sing;
        myAI.isRigidity = true;
        myAI.LookTarget();
    }
    void Sing()
    {
        Butter butter = new Butter();
        butter.obj = ObjectPool.GetInstance().GetObj(objectResourcesEnum.Effect.ToString(), "generalAttack");
        butter.obj.transform.position = myAI.body.position;
        // The slash copies the body's position and local rotation, so it starts out heading the
        // way the caster faces.
        butter.obj.transform.localEulerAngles = myAI.body.localEulerAngles;
        butter.startVe3 = butter.obj.transform.position;
        butterList.Add(butter);
        //判断是哪个玩家进行播放击打特效
        if (myAI.RoleID == 1 || myAI.RoleID == 2)//现只有玩家一和玩家二会播放该特效
        {
            MainGameProp.Inst.CreatEffect(attackEffect ? "pugong1" : "pugong2", myAI.body.transform.Find("effect"), 1);
            attackEffect = !attackEffect;
        }
        // Each swing under fivestrike adds one to fiveStrikeTime; the buff is removed on the swing
        // that takes the count past 5.
        if(myAI.bufferList.Contains(Buffer.fivestrike))
        {
            myAI.fiveStrikeTime++;
            if (myAI.fiveStrikeTime>5)
            {
                myAI.RemoveBuffer(Buffer.fivestrike);
            }
        }
        // Sing spawns once and leaves at once, so each cast gives exactly one slash.
        skillState = skillStateEnum.FHR;
    }
    void FHR()
    {
        // The role stays rigid until fhr seconds after startTime. Then it goes back to the run or
        // idle animation, but only for the hero.
        if(Time.time-startTime>fhr)
        {
            myAI.isRigidity = false;
            skillState = skillStateEnum.takeEffect;
            if (myAI.roleState == roleEnum.role)
            {
                if (InteractionManager.Inst.isMove == true)
                {
                    InteractionManager.Inst.ControlRoleAnim((int)PlayerAnimNumber.Run, false);
                    
                }
                else
                {
                    InteractionManager.Inst.ControlRoleAnim((int)PlayerAnimNumber.Idle, false);
                }
            }

        }
    }
    void TakeEffect()
    {
        // Walks backwards so removing the current slash does not skip the next one.
        for (int i = butterList.Count - 1; i >= 0; i--)
        {
            //获取攻击特效击打控制参数
            Butter butter = butterList[i];
            GameObject go = butter.obj;
            var slashPos = go.transform.position;
            //判断攻击是否已超过当前攻击范围（范围受技能影响）
            if (Vector3.Distance(butter.startVe3, slashPos) > AtkRange)
            {
                //销毁击打特效
                ObjectPool.GetInstance().RecycleObj(go);
                butterList.Remove(butter);
                Debug.LogError(".......尴尬");
            }
            else
            {
                // Slashes follow the caster's targetAI, read again each frame, so a slash can
                // change course.
                if (myAI.targetAI == null)
                {
                    //若攻击特效未超过攻击范围且当前无攻击目标，则沿当前方向继续移动攻击特效
                    go.transform.Translate(go.transform.forward * 0.5f, Space.World);
                }
                else 
                {
                    //获取当前攻击目标的位置参数
                    Vector3 targetPos = myAI.targetAI.body.position;
                    // Height is zeroed so the slash homes on the target's ground point; e.g. a
                    // body at y 1.2 is aimed at y 0.
                    var groundTargetPos = new Vector3(targetPos.x, 0, targetPos.z);
                    //若当前目标与攻击特效的距离大于1.5则攻击特效视向目标位置并向目标位置移动一定距离
                    if (Vector3.Distance(groundTargetPos, slashPos) > 1.5f)
                    {
                        go.transform.LookAt(groundTargetPos);
                        // Moves 0.5 units per frame, so speed depends on frame rate.
                        go.transform.Translate(go.transform.forward * 0.5f, Space.World);
                    }
                    else//反之则销毁当前击打特效
                    {
                        //销毁击打特效
                        ObjectPool.GetInstance().RecycleObj(go);
                        butterList.Remove(butter);
                        //受击目标造成伤害并播放受击目标受击特效
                        DamageCalculation();
                        MainGameProp.Inst.CreatEffect("atked", myAI.targetAI.body.Find("effect"),2);
                    }
                }
            }

        }
    }


    protected override void OnDamageCalculation(float _atk)
    {
        base.OnDamageCalculation(0);
        // Base damage is _atk plus the caster's ATK. Under flash_damage it is multiplied by
        // DamageCalculate for skill row 18, and the buff and the Flash effect are used up, so only
        // the next hit is boosted.
        float hurts = _atk + myAI.ATK;
        if (myAI.bufferList.Contains(Buffer.flash_damage))
        {
            hurts = hurts * DamageCalculate(RoleSkillReader.Lookup(18), false);
            Flash flash = InteractionManager.Inst.follow.GetDict<SkillBase>(18, PlayerDictType.skillBase) as Flash;
            if (flash.effect != null)
            {
                ObjectPool.GetInstance().RecycleObj(flash.effect);
            }
            myAI.RemoveBuffer(Buffer.flash_damage);            
        }
        AIBase target = myAI.targetAI;
        // Finds the AIs within 2.7 units of the target's body, used for the magicsword splash.
        List<AIBase> hit = InteractionManager.Inst.GetAtkAIs(2.6999998f, target.body.position);
        if (target != null)
        {
            target.HPControl(-(int)hurts);
        }
        // Under magicsword each other AI found takes hurts times the row 40 factor; the main
        // target is skipped as it was already hit. Hurts 100 with factor 0.5 gives 50 each.
        if (myAI.bufferList.Contains(Buffer.magicsword))
        {
            foreach (var item in hit)
            {
                if (item != target)
                {
                    item.HPControl(-(int)(hurts * DamageCalculate(RoleSkillReader.Lookup(40), false)));
                }
            }
        }
    }
    protected override void OnNoTarget(int _range)
    {
        Debug.Log("技能" + range);
        // The passed _range is not used; the base always gets -1.
        base.OnNoTarget(-1);
    }
    protected override void OnSkillBreak()
    {
        base.OnSkillBreak();
        for (int i = butterList.Count - 1; i >= 0; i--)
        {
            //获取攻击特效击打控制参数
            Butter butter = butterList[i];
            GameObject go = butter.obj;           
            //销毁击打特效
            ObjectPool.GetInstance().RecycleObj(go);
            butterList.Remove(butter);
        }
        butterList.Clear();
        // With state no the switch in OnUpdate runs none of the attack steps.
        skillState = skillStateEnum.no;
    }

}
