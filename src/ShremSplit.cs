/*
 * Only sets the skill type to deadmanDie when it starts.
 */
using UnityEngine;

public class ShremSplit : SkillDeadmanBase
{
    private MonsterSkill skill;

    protected override void OnStartDeadman(MonsterSkill _skill)
    {
        skillenum = skillEnum.deadmanDie;
    }
}
