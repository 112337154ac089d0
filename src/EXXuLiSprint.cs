/*
 * Runs a monster charge skill as a per-frame state machine. Conjure records the start position and
 * creates a helper counter object. Sing waits out the wind-up, then speeds the monster up and
 * attaches a dash effect. takeEffectContinue chases the followed player and fires a pair of
 * projectiles every half second until contact or timeout, and FHR then waits ReleseDelay before
 * restoring movement. TakeEffect moves the projectiles in butterList every frame in every state,
 * so they keep flying after the charge; the skill turns idle only once that list is empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class EXXuLiSprint : SkillDeadmanBase
{
    /// <summary>
    /// Projectiles in flight, added two at a time by GetBalls and removed by RemoveFireBall or
    /// OnSkillBreak.
    /// </summary>
    List<Butter> butterList = new List<Butter>();
    private MonsterSkill skill;
    private Vector3 startVe3;
    private float fhrTime;
    private GameObject effectObj;
    private float speed;
    private float jetTime;
    /// <summary>
    /// Helper object under the effect transform; moving its local position turns local offsets into
    /// world points for spawning and aiming. Conjure creates it and OnSkillBreakMove destroys it.
    /// </summary>
    private GameObject counter;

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
                TakeEffectMove();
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

        // Runs after the switch in every state, so projectiles still move and hit during FHR and
        // takeEffect.
        TakeEffect();
    }


    private void Conjure()
    {
        if (counter == null)
        {
            counter = GameObject.Instantiate(Resources.Load("Prefabs/Item/counter") as GameObject);
            counter.transform.SetParent(myAI.Effect);

        }

        // jetTime starts at conjure time, so if the wind-up plan is longer than 0.5 s the first
        // volley fires on the first frame of the charge.
        jetTime = Time.time;
        myAI.anim.SetInteger("state", 0);
        skillState = skillStateEnum.sing;
        startVe3 = myAI.transform.position;
    }


    private void Sing()
    {
        if (Time.time - startTime > plan)
        {
            myAI.anim.SetInteger("state", 11);
            myAI.SetAIVeer(0.3f);
            // The assignment both stores and applies five times the max speed; for example,
            // SpeedMax 4 gives 20.
            myAI.SetSpeed(speed = myAI.SpeedMax * 5);
            myAI.anim.speed = 2;

            effectObj = ObjectPool.GetInstance().GetObj(objectResourcesEnum.MonsterEffect.ToString(), "tuxiMax");
            effectObj.transform.SetParent(myAI.Effect);
            effectObj.transform.localPosition = Vector3.forward * 5;
            // Slerp with t = 1 returns the target rotation exactly, so the effect's local rotation
            // becomes identity.
            effectObj.transform.localRotation = Quaternion.Slerp(effectObj.transform.rotation, Quaternion.Euler(0, 0, 0), 1);

            skillState = skillStateEnum.takeEffectContinue;
            myAI.anim.SetInteger("state", 1001);
        }
    }
    private void TakeEffectMove()
    {
        // One volley every 0.5 s while charging; each GetBalls call adds two projectiles.
        if (Time.time - jetTime > 0.5F)
        {
            jetTime = Time.time;
            GetBalls();
        }

        PlayerAI followPlayer = InteractionManager.Inst.follow;

        if(followPlayer == null)
        {
            SkillBreak();
            return;
        }

        // Measured from startTime, the charge lasts plan + Duration; for example, plan 1 and
        // Duration 3 end it 4 s after startTime.
        if (Time.time - startTime > plan + skill.Duration)
        {
            ToFHR();
            return;
        }
        myAI.AIMove(followPlayer.transform.position);


        // Contact within 3 units deals one hit and ends the charge at once.
        if (Vector3.Distance(myAI.transform.position, followPlayer.transform.position) < 3)
        {
            DamageCalculation();
            ToFHR();
        }
    }




    /// <summary>
    /// Moves each projectile and resolves its hits. The loop runs backwards because RemoveFireBall
    /// deletes from butterList during iteration.
    /// </summary>
    private void TakeEffect()
    {
        if (butterList.Count <= 0)
        {
            return;
        }

        PlayerAI followPlayer = InteractionManager.Inst.follow;
        // A missing or dead target cancels the whole skill, which recycles every projectile.
        if (followPlayer == null || followPlayer.HP <= 0)
        {
            SkillBreak();
            return;
        }
        Vector3 followPosition = followPlayer.body.position;

        float ballSpeed = 10;

        for (int i = butterList.Count - 1; i >= 0; i--)
        {
            Butter thisobj = butterList[i];
            GameObject obj = thisobj.obj;
            // A projectile is dropped without damage after 50 units of travel from its spawn
            // point, or once its body's ColReturn reports a collision.
            if (Vector3.Distance(thisobj.startVe3, obj.transform.position) > 50 || obj.transform.Find("body").GetComponent<ColReturn>().isCol)
            {
                RemoveFireBall(i);
            }
            else if (Vector3.Distance(new Vector3(followPosition.x, GameProp.Inst.high, followPosition.z), obj.transform.position) < 1.5f)
            {
                // The hit test uses the target's x and z at height GameProp.Inst.high; within 1.5
                // units the projectile is removed and deals damage.
                RemoveFireBall(i);
                DamageCalculation();
            }
            else
            {
                // Moves 10 units per second along the facing set by LookAt at spawn.
                obj.transform.Translate(obj.transform.forward * ballSpeed * Time.deltaTime, Space.World);
            }
        }
    }


    /// <summary>
    /// Builds two projectiles at the counter point (0,1,1) and aims them at (1,1,1) and (-1,1,1) in
    /// effect space, a spread to either side. startVe3 records each spawn point for the 50-unit
    /// check.
    /// </summary>
    private void GetBalls()
    {
        Butter thisObj = new Butter();
        GameObject obj = thisObj.obj = EffectFire();
        // Must come after EffectFire, which parks the counter at the spawn point; moving it here
        // turns it into the aim point.
        counter.transform.localPosition = new Vector3(1, 1, 1);
        obj.transform.LookAt(counter.transform.position);
        thisObj.startVe3 = obj.transform.position;
        butterList.Add(thisObj);

        Butter thisObj2 = new Butter();
        GameObject obj2 = thisObj2.obj = EffectFire();
        counter.transform.localPosition = new Vector3(-1, 1, 1);
        obj2.transform.LookAt(counter.transform.position);
        thisObj2.startVe3 = obj2.transform.position;
        butterList.Add(thisObj2);
    }

    private GameObject EffectFire()
    {
        GameObject obj = ObjectPool.GetInstance().GetObj(objectResourcesEnum.MonsterEffect.ToString(), "ball3");
        counter.transform.localPosition = new Vector3(0, 1, 1);
        obj.transform.position = counter.transform.position;
        // Each pooled projectile gets a fresh ColReturn on its body, and RemoveFireBall and
        // OnSkillBreak destroy it with DestroyMe before recycling.
        obj.transform.Find("body").gameObject.AddComponent<ColReturn>();
        return obj;
    }

    private void RemoveFireBall(int _num)
    {
        Butter thisObj = butterList[_num];
        ColReturn col = thisObj.obj.transform.Find("body").GetComponent<ColReturn>();
        if (col != null)
        {
            col.DestroyMe();
        }
        ObjectPool.GetInstance().RecycleObj(thisObj.obj, false);
        butterList.Remove(thisObj);
    }

    /// <summary>
    /// Resets the animation and timestamps the start of recovery for FHR.
    /// </summary>
    private void ToFHR()
    {
        myAI.anim.SetInteger("state", 0);

        fhrTime = Time.time;
        skillState = skillStateEnum.FHR;
    }

    /// <summary>
    /// After ReleseDelay the speed is set to zero and the dash effects are cleared; takeEffect then
    /// waits for the projectiles still in flight.
    /// </summary>
    private void FHR()
    {
        if (Time.time - fhrTime > skill.ReleseDelay)
        {
            myAI.SetSpeed(0);
            OnSkillBreakMove();
            skillState = skillStateEnum.takeEffect;
        }
    }

    /// <summary>
    /// Damage is ATK × DamageMagnification truncated to int; for example, 37 × 1.5 = 55.5 gives 55.
    /// It is applied as negative HP, with the side taken from IsOnMyLeft.
    /// </summary>
    protected override void OnDamageCalculation(float _atk)
    {
        AIBase followAi = InteractionManager.Inst.follow;
        if (followAi == null)
        {
            return;
        }
        else
        {
            int damage = (int)(myAI.ATK * skill.DamageMagnification);
            followAi.HPControl(-damage, IsOnMyLeft(followAi.body.position));
        }
    }

    /// <summary>
    /// Restores movement, recycles every projectile, clears the list and goes idle.
    /// </summary>
    protected override void OnSkillBreak()
    {
        base.OnSkillBreak();
        OnSkillBreakMove();
        foreach (var item in butterList)
        {
            item.obj.transform.Find("body").GetComponent<ColReturn>().DestroyMe();
            ObjectPool.GetInstance().RecycleObj(item.obj, false);
        }
        butterList.Clear();

        skillState = skillStateEnum.no;
    }

    /// <summary>
    /// Restores animation speed, turn rate and max speed, and removes the counter and dash effect;
    /// FHR and OnSkillBreak both call it. Nulling the counter makes Conjure create a new one on the
    /// next cast.
    /// </summary>
    private void OnSkillBreakMove()
    {
        myAI.anim.speed = 1;
        myAI.SetAIVeer(1);
        myAI.SetSpeed(myAI.SpeedMax);
        Destroy(counter);
        counter = null;
        if (effectObj != null) ObjectPool.GetInstance().RecycleObj(effectObj, false);
        effectObj = null;
    }
}
