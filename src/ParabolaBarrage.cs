/*
 * Fires one lobbed projectile per cast. Conjure captures the facing vector. Sing waits out the
 * wind-up, then launches a ball from the body's x and z at GameProp.Inst.high, and FHR waits until
 * fhr before moving to takeEffect. Every frame, TakeEffect positions each ball from the time since
 * launch along the captured direction, with a parabolic height. It removes a ball on reaching
 * range or on coming within 1.5 of the target, and only the second case deals damage. The skill
 * turns idle once no ball remains.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParabolaBarrage : SkillDeadmanBase
{
    /// <summary>
    /// Balls in flight; each stores its launch point, launch time and direction.
    /// </summary>
    List<Butter3> butterList = new List<Butter3>();
    private MonsterSkill skill;
    private Vector3 posForward;
    /// <summary>
    /// Travel rate in units per second, used by the position formula.
    /// </summary>
    float moveSpeed = 20;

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
            case skillStateEnum.FHR:
                FHR();
                break;
            case skillStateEnum.takeEffect:
                // Once the last projectile is gone the skill is idle again.
                if (butterList.Count <= 0)
                {
                    skillState = skillStateEnum.no;
                }
                break;
        }

        TakeEffect();
    }

    private void Conjure()
    {
        skillState = skillStateEnum.sing;
        // Captured at conjure, so the path is fixed even if the monster turns during the wind-up.
        // The vector is not normalized, so its length scales the horizontal speed.
        posForward = myAI.Forward.position - myAI.body.position;
    }

    private void Sing()
    {
        if (Time.time - startTime > plan)
        {
            Butter3 thisobj = new Butter3();
            GameObject obj = thisobj.obj = ObjectPool.GetInstance().GetObj(objectResourcesEnum.MonsterEffect.ToString(), "ball");
            Vector3 bodyPosition = myAI.body.position;
            obj.transform.position = thisobj.startVe3 = new Vector3(bodyPosition.x, GameProp.Inst.high, bodyPosition.z);
            Vector3 forwardPosition = myAI.transform.Find("forward").position;
            // TakeEffect sets the position directly from posForward, so this LookAt sets only the
            // ball's orientation.
            obj.transform.LookAt(new Vector3(forwardPosition.x, GameProp.Inst.high, forwardPosition.z));

            thisobj.startTime = Time.time;

            thisobj.posForward = posForward;
            butterList.Add(thisobj);

            skillState = skillStateEnum.FHR;
        }
    }

    private void FHR()
    {
        // fhr is measured from startTime, like plan, not from launch.
        if (Time.time - startTime > fhr )
        {
            skillState = skillStateEnum.takeEffect;
        }
    }

    private void TakeEffect()
    {
        if (butterList.Count <= 0)
        {
            return;
        }

        PlayerAI followPlayer = InteractionManager.Inst.follow;
        if (followPlayer == null || followPlayer.HP <= 0)
        {
            SkillBreak();
            return;
        }
        Vector3 followPosition = followPlayer.body.position;

        for (int i = butterList.Count - 1; i >= 0; i--)
        {
            bool isRemove = false;
            Butter3 thisobj = butterList[i];
            GameObject obj = thisobj.obj;
            Vector3 vecPos = obj.transform.position;
            vecPos.y = GameProp.Inst.high;
            // Range is measured horizontally, because vecPos is flattened to the launch height.
            if (Vector3.Distance(thisobj.startVe3, vecPos) > range)
            {
                isRemove = true;
            }
            else if (Vector3.Distance(new Vector3(followPosition.x, GameProp.Inst.high, followPosition.z), obj.transform.position) < 1.5f)
            {
                isRemove = true;

                DamageCalculation();
            }
            else
            {
                float travelled = (Time.time - thisobj.startTime) * moveSpeed;
                Vector3 pos = thisobj.startVe3 + travelled * thisobj.posForward;
                // Height follows a parabola over distance travelled. With range 20 and 0.5 s
                // elapsed, travelled is 10 and the lift is (20−10)×10×0.05 = 5; it falls back to 0
                // when travelled reaches range.
                pos.y = (range - travelled) * travelled *0.05f + GameProp.Inst.high;
                // Once travelled exceeds range the formula turns negative, so the height is
                // clamped to the base level.
                if(pos.y < GameProp.Inst.high)
                {
                    pos.y = GameProp.Inst.high;
                }
                obj.transform.position = pos;
            }

            if (isRemove)
            {
                // Both removal cases spawn an impact effect at the ball's last position before
                // recycling it.
                MainGameProp.Inst.CreatEffectPos("atked_b", obj.transform.position, 1.5f, true);
                ObjectPool.GetInstance().RecycleObj(obj, false);
                butterList.Remove(thisobj);
            }
        }
    }

    protected override void OnDamageCalculation(float _atk)
    {
        AIBase followAi = InteractionManager.Inst.follow;
        if (followAi == null)
        {
            return;
        }
        else
        {
            int ATK = (int)(myAI.ATK * skill.DamageMagnification);
            followAi.HPControl(-ATK, IsOnMyLeft(followAi.body.position));
        }
    }

    /// <summary>
    /// Runs base.OnSkillBreak first, then recycles every ball and goes idle.
    /// </summary>
    protected override void OnSkillBreak()
    {
        base.OnSkillBreak();

        for (int i = butterList.Count - 1; i >= 0; i--)
        {
            Butter3 thisobj = butterList[i];
            GameObject obj = thisobj.obj;

            ObjectPool.GetInstance().RecycleObj(obj, false);
            butterList.Remove(thisobj);
        }
        butterList.Clear();

        skillState = skillStateEnum.no;
    }
}
