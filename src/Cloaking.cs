/*
 * Cloaks the boss while the followed player stays away and uncloaks it when the player comes
 * close, checking distance at most every 0.1 seconds. Cloaking turns the skin black with a tinted
 * glow and adds the invincible buff. Uncloaking restores a white skin with a black glow and
 * removes the buff.
 */
using UnityEngine;

/// <summary>
/// Boss隐身，离开玩家近自动重新隐身，状态刷新回来
/// </summary>
public class Cloaking : SkillDeadmanBase
{

    private MonsterSkill skill;

    /// <summary>
    /// 是否在玩家身边
    /// </summary>
    private bool isRange = false;

    float takeTime;
    protected override void OnStartDeadman(MonsterSkill _skill)
    {
        skill = _skill;
        skillenum = skillEnum.deadmanPASV;
        skillState = skillStateEnum.takeEffect;

    }


     protected override void OnUpdate()
    {
        if (Time.time - takeTime < 0.1f) return;
        takeTime = Time.time;

        PlayerAI player = InteractionManager.Inst.follow;

        if (player == null)
        {
            return;
        }



        // isRange is true while cloaked, after the player was last seen beyond ReleseRange. At a
        // distance of exactly ReleseRange, neither branch changes state.
        if (isRange)
        {
            if (Vector3.Distance(myAI.transform.position, player.transform.position) < skill.ReleseRange)
            {

                ChangeSkinColor(Color.white, Color.black, 1f);
                myAI.RemoveBuffer(Buffer.invincible);
                isRange = false;
                return;
            }
        }
        else
        {

            if (Vector3.Distance(myAI.transform.position, player.transform.position) > skill.ReleseRange)
            {
                // Role 9 gets its own glow colour, and every other role uses the second one.
                if (myAI.RoleID == 9)
                {
                    ChangeSkinColor(Color.black, new Color(106f / 255f, 73f / 255f, 32f / 255f), 1f);
                }
                else
                {
                    ChangeSkinColor(Color.black, new Color(101f / 255f, 30f / 255f, 38f / 255f), 1f);
                }
                

                myAI.AddBuffComeDeadmanAI(Buffer.invincible);
                myAI.isFirstHit = true;
                isRange = true;

            }

        }

      

    }


    /// <summary>
    /// Writes three shader properties on the body renderer's material. myAI must carry an OtherObj
    /// component with a bodyObj that has a Renderer.
    /// </summary>
    private void ChangeSkinColor(Color _color, Color _glowColor, float _glowPow = 1f)
    {
        Material mt = myAI.GetComponent<OtherObj>().bodyObj.gameObject.GetComponent<Renderer>().material;
        mt.SetColor("_Color", _color);
        mt.SetColor("_glowColor", _glowColor);
        mt.SetFloat("_glowpow", _glowPow);

    }

}
