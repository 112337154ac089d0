/*
 * Runs one challenge at a time for the hero who accepted it. StartChallenge records the type and
 * target count, applies the damage penalty and announces the challenge. Other code then reports
 * events through SetChallenge until the count is reached. Finishing removes the penalty and, for
 * kill and level-up challenges, adds a reward buff.
 */
using UnityEngine;

/// <summary>
/// 挑战：事件开启一个挑战（击败一个首领、击杀若干怪物、升一级）。进行中角色带着 challengeDamageDown（造成的伤害减少），
/// 完成时移除它并给出奖励：首领倒下处留下宝箱（isDropChallenge），击杀得 challengeAtkSpdUp，升级得 challengeAtkRangeUp。
/// </summary>
public class ChallengeManager
{
    public static ChallengeManager Inst { get { return Singleton<ChallengeManager>.Inst; } }

    //击杀挑战要击杀的数量
    const int killNum = 5;

    bool isChallenge;
    ChallengeType challengeType;
    //已完成的次数 / 需要的次数
    int num;
    int maxNum;
    //接受挑战的角色（新的一局不再计）
    PlayerAI role;

    /// <summary>
    /// 开启挑战（首领挑战在一个刷怪点召出本关的首领）
    /// </summary>
    public void StartChallenge(ChallengeType _type)
    {
        // The hero is captured here so that reports arriving while a different hero is followed,
        // such as in a later run, are not counted.
        role = InteractionManager.Inst.follow;
        challengeType = _type;
        isChallenge = true;
        num = 0;
        // Kill challenges need killNum reports; the other two types finish on their first report.
        maxNum = _type == ChallengeType.KillChallenge ? killNum : 1;
        role.AddBuffComeRoleAI(Buffer.challengeDamageDown);
        switch (_type)
        {
            case ChallengeType.BossChallenge:
                CreatBoss();
                UIGameProp.Inst.HintTextMessage("挑战：击败首领");
                break;
            case ChallengeType.KillChallenge:
                UIGameProp.Inst.HintTextMessage("挑战：击杀" + killNum + "只怪物");
                break;
            case ChallengeType.LvUpChallenge:
                UIGameProp.Inst.HintTextMessage("挑战：提升一级");
                break;
        }
    }

    /// <summary>
    /// 挑战计数：首领死亡、怪物死亡、升级时调用，与进行中的挑战相符才计
    /// </summary>
    public void SetChallenge(ChallengeType _type)
    {
        // Reports are dropped if no challenge is running or if their type differs from the
        // challenge that was started.
        if (!isChallenge || _type != challengeType || role != InteractionManager.Inst.follow)
        {
            return;
        }
        num++;
        if (num < maxNum)
        {
            return;
        }
        // From here on reports are ignored until StartChallenge runs again. A boss challenge ends
        // with only the penalty removed and no buff added.
        isChallenge = false;
        role.RemoveBuffer(Buffer.challengeDamageDown);
        if (_type == ChallengeType.KillChallenge)
        {
            role.AddBuffComeRoleAI(Buffer.challengeAtkSpdUp);
        }
        else if (_type == ChallengeType.LvUpChallenge)
        {
            role.AddBuffComeRoleAI(Buffer.challengeAtkRangeUp);
        }
        UIGameProp.Inst.HintTextMessage("挑战完成");
    }

    /// <summary>
    /// 召出首领（LevelSetting 里 Deadman.type 为3的怪物，优先本关的），它死后留下宝箱
    /// </summary>
    void CreatBoss()
    {
        int _id = 0;
        float _multi = 1;
        for (int i = 1; i <= LevelSettingReader.dataCount; i++)
        {
            LevelSetting _level = LevelSettingReader.Lookup(i);
            foreach (int id in PublicFunction.SplitStringToInt(_level.MonsterId))
            {
                // The first boss found is kept unless a level whose MapId equals the saved
                // MapTable also has one; that level's boss and multiplier then replace it. For
                // example, with bosses in levels 1 and 3 and level 3 on the current map, level 3's
                // boss is spawned. With no boss at all, _id stays 0 and _multi stays 1.
                if (DeadmanReader.Lookup(id).type == 3 && (_id == 0 || _level.MapId == ReadAndWriteFiles.Inst.MapTable))
                {
                    _id = id;
                    _multi = _level.MosterMulti;
                }
            }
        }
        // Random.Range excludes its integer maximum, so the boss appears at one of the map points
        // 0 to 3.
        DeadmanAI _boss = MapManager.Inst.CreatDeadmanAI(MapManager.Inst.mapCreat.GetPoint(Random.Range(0, 4)), _id, _multi);
        _boss.isDropChallenge = true;
    }
}
