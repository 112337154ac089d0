/*
 * Returns the player's animation to Run or Idle once an animator state has played for its length,
 * counted in Time.time from the moment the state was entered.
 */
using UnityEngine;

public class CloseSkill : StateMachineBehaviour
{
    /// <summary>
    /// 是否放完技能
    /// </summary>
    private bool isEnd = false;

    /// <summary>
    /// 开始技能
    /// </summary>
    private float startTime;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        isEnd = false;
        startTime = Time.time;
    }

    /// <summary>
    /// 每一帧动画
    /// </summary>
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (isEnd) return;
        // Fires once per entry, because isEnd is reset only in OnStateEnter. It acts only when a
        // player is followed and the animator's parent carries PlayerAI. isMove picks Run over
        // Idle.
        if (Time.time - startTime > stateInfo.length)
        {
            isEnd = true;

            if (InteractionManager.Inst.follow != null && animator.transform.parent.GetComponent<PlayerAI>() != null)
            {
                if (InteractionManager.Inst.isMove)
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
}
