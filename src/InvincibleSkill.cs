/*
 * Passive skill that toggles the monster's invincibility every 7 seconds after activation.
 * Entering the phase adds the invincible buff, applies a tinted material and sets isFirstHit.
 * Leaving it removes the buff and restores the starting blend values and white colour. Resetting
 * startTime at each toggle makes the phases alternate in 7-second blocks.
 */
using UnityEngine;

public class InvincibleSkill : SkillDeadmanBase
{
    private MonsterSkill skill;
    private bool isInvincible = false;

    protected override void OnStartDeadman(MonsterSkill _skill)
    {
        skillenum = skillEnum.deadmanPASV;
        skill = _skill;
        skillState = skillStateEnum.takeEffect;
        startTime = Time.time;
        ChangeSkinColor(5, 10, Color.white);
    }

    protected override void OnUpdate()
    {
        if (Time.time - startTime > 7)
        {
            isInvincible = !isInvincible;

            if (isInvincible)
            {
                myAI.AddBuffComeDeadmanAI(Buffer.invincible);
                ChangeSkinColor(1, 1, new Color(0f, 0.1929674f, 0.2358491f, 1f));

                myAI.isFirstHit = true;
            }
            else
            {
                myAI.RemoveBuffer(Buffer.invincible);

                ChangeSkinColor(5, 10, Color.white);
            }

            startTime = Time.time;
        }
    }

    private void ChangeSkinColor(float _blendSrc, float _blendDst,Color _color)
    {
        // Sets the blend and colour properties on the body renderer's material.
        Material mat = myAI.GetComponent<OtherObj>().bodyObj.gameObject.GetComponent<Renderer>().material;
        mat.SetFloat("_blendsrc", _blendSrc);
        mat.SetFloat("_blenddst", _blendDst);
        mat.SetColor("_Color", _color);
    }
}
