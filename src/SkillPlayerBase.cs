/*
 * Skill base whose OnFixedUpdate only forwards to the OnUpdate hook that subclasses override.
 */
using UnityEngine;
public class SkillPlayerBase : SkillBase
{
    protected override void OnFixedUpdate()
    {
        OnUpdate();
    }
    protected virtual void OnUpdate() { }
}
