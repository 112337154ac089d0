/// <summary>
/// 挑战类型：an event's challenge; UIGameRandom draws one by (ChallengeType)Random.Range(0, 3).
/// </summary>
public enum ChallengeType
{
    BossChallenge,
    KillChallenge,
    LvUpChallenge,
}
