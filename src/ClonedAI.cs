/*
 * A player clone that fights for a limited time. OnBorn copies the role's speed and the followed
 * player's attack, and Update then drains its 100000 HP so that it dies after the LifeTime
 * duration. Each frame an integer state machine runs: state 0 chases a target chosen by
 * InteractionManager, state 1 fires the basic skill once in range, and state 2 waits one second
 * before searching again. On death or game exit the clone gives back its UI marker and returns its
 * object to the pool.
 */
using UnityEngine;

/// <summary>
/// Temporary ally cloned from the player; hunts enemies while its HP drains to zero over the
/// lifetime set by LifeTime.
/// </summary>
public class ClonedAI : AIBase
{
    private Role myRole;

    private int spottingState;

    /// <summary>
    /// LoadRole resets this to 80% of the basic skill's range, so the clone attacks only from a
    /// little inside the skill's reach.
    /// </summary>
    private float atkRange = 3;

    /// <summary>
    /// Fraction of maxHp lost per second; the default 0.01 gives a life of about 100 seconds unless
    /// LifeTime changes it.
    /// </summary>
    private float dropNum = 0.01f;

    /// <summary>
    /// Time of the last basic attack; AtkIdle waits one second from it.
    /// </summary>
    private float cdTime;

    protected override void OnBorn()
    {
        // Stats load before the skill is built and before the animator is set to run.
        LoadRole();
        OnSetSkill();
        anim = transform.Find("player").GetComponent<Animator>();
        vertexUI = UIGameProp.Inst.GetVertexSummon();
        anim.SetInteger("state", (int)PlayerAnimNumber.Run);
    }

    protected override void OnSetSkill()
    {
        skillList.Add(GameProp.Inst.AgainSkill(this, skillEnum.roleBasics, roleID));//技能列表添加基础攻击技能
    }
    public void LifeTime(float _time)
    {
        // Example: LifeTime(20) sets 0.05, so 5000 of the 100000 HP drain each second and HP
        // reaches zero after about 20 seconds.
        dropNum = 1f / _time;
    }
    private void LoadRole()
    {
        myRole = RoleReader.Lookup(roleID);
        // A large fixed pool keeps the per-frame integer drain in Update fine-grained; the drain
        // rate, not this number, sets how long the clone lives.
        maxHp = 100000;
        atk = InteractionManager.Inst.follow.ATK;
        atkRange = BasicsSkillReader.Lookup(roleID).range * 0.8f;
        speedMax = myRole.moveSpeed;
        SetSpeed(speedMax);
    }


    // Update is called once per frame
    void Update()
    {
        if (HP <= 0)
        {
            Die();
        }

        OnUpdate();
        WayFinding();
        // This frame's drain is truncated to an int: at 60 fps with dropNum 0.05, 100000 × 0.0167
        // × 0.05 ≈ 83 HP.
        HPControlNoShow((int)(-maxHp * Time.deltaTime * dropNum));
    }

    private void WayFinding()
    {
        if (spottingState == 0)
        {
            Spotting();
        }
        else if (spottingState == 1)
        {
            Atk();

        }
        else
        {
            AtkIdle();
        }
    }



    private void Spotting()
    {
        if (targetAI == null || targetAI.HP <= 0)
        {
            // A new target is requested only when there is none or the current one is dead.
            targetAI = InteractionManager.Inst.GetAtkAIMe(this);

        }

        if (targetAI == null)
        {

            // With no enemy, wander to a random point near the followed player, with an x offset
            // of −50..49 and a z offset of 5..49, since integer Range excludes the maximum.
            AIMove(InteractionManager.Inst.follow.body.position + new Vector3(Random.Range(-50, 50), 0, Random.Range(5, 50)));
            return;
        }

        float distance = Vector3.Distance(targetAI.body.position, body.position);

        if (distance > atkRange)
        {
            AIMove(targetAI.body.position);

        }
        else
        {
            ChangeState(1);
        }
    }

    private void Atk()
    {
        if (targetAI == null || targetAI.HP <= 0)
        {
            ChangeState(0);
            return;
        }

        float distance = Vector3.Distance(targetAI.body.position, body.position);

        if (distance > atkRange)
        {
            ChangeState(0);
            return;
        }

        // The attack time is recorded when the skill fires, so the one-second cooldown of state 2
        // starts now.
        cdTime = Time.time;
        skillList[0].ReleaseSkill(0);
        // State 2 is entered without an animation change, so the attack animation value stays set
        // during the cooldown.
        ChangeState(2);
    }

    private void AtkIdle()
    {
        if (Time.time - cdTime > 1)
        {
            ChangeState(0);
        }
    }

    /// <summary>
    /// Only states 0 and 1 set the animator; state 1 sets the value 100.
    /// </summary>
    private void ChangeState(int _num)
    {
        spottingState = _num;

        if (_num == 0)
        {
            anim.SetInteger("state", (int)PlayerAnimNumber.Run);
        }

        if (_num == 1)
        {
            anim.SetInteger("state", 100);
        }
    }


    protected override void OnDie()
    {
        DestroyMe();
    }

    protected override void OnExitGame()
    {
        DestroyMe();
    }

    private void DestroyMe()
    {
        // Returns the UI marker and the GameObject to their pools, then removes just this
        // component.
        UIGameProp.Inst.RecycleVertexSummon(vertexUI.gameObject);
        ObjectPool.GetInstance().RecycleObj(gameObject);
        Destroy(gameObject.GetComponent<ClonedAI>());
    }

}
