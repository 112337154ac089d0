/*
 * Tracks every spawned unit (players, clones and monsters) in one list and drives a single
 * controlled unit, follow, from input. The three creation methods take an object from the object
 * pool, get an AI for it, and hand both to CreatAI, which places, starts and registers the unit;
 * DiePrefab and ExitGame take units out again. The movement, animation and skill-hint methods act
 * only on follow, and the GetAtkAI/GetAtkAIs overloads search the shared list for targets. The
 * single-argument GetAtkAI also writes its pick to follow.targetAI, which AtkSkillRange and
 * FixedUpdateSkill then read. Many methods dereference follow, so CreatPlayer must have run first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InteractionManager {

    /// <summary>
    /// Every caller gets the instance from Singleton&lt;InteractionManager&gt;.Inst, so the pool
    /// and follow act as shared game-wide state.
    /// </summary>
    public static InteractionManager Inst { get { return Singleton<InteractionManager>.Inst; } }

    /// <summary>
    /// CreatAI adds every unit here regardless of side, and searches pick enemies by roleState ==
    /// deadman and HP &gt; 0. Entries leave only through DiePrefab or ExitGame's Clear.
    /// </summary>
    List<AIBase> playerObjsPool = new List<AIBase>();
    public List<AIBase> PlayerObjsPool { get { return playerObjsPool; } }

    public bool[] skillRolePos = new bool[4] { false, false, false, false};

    public bool isMove;

    /// <summary>
    /// 移动的预备。
    /// </summary>
    /// <param name="_isMove"></param>
    public void MoveTouch(bool _isMove) {
        // Requires follow to be set and its Effect to have a child named hintFoward, because
        // Transform.Find returns null otherwise.
        isMove = _isMove;
        follow.Effect.Find("hintFoward").gameObject.SetActive(_isMove);
    }

    /// <summary>
    /// The unit that input drives. CreatPlayer replaces it only while it is null or dead (HP &lt;=
    /// 0).
    /// </summary>
    public PlayerAI follow;
    /// <summary>
    /// 出生玩家AI
    /// </summary>
    /// <param name="_bornPos"></param>
    /// <param name="_willVeer"></param>
    /// <param name="_roleState"></param>
    /// <param name="_roleID"></param>
    /// <returns></returns>
    public PlayerAI CreatPlayer(Vector3 _bornPos, float _willVeer, roleEnum _roleState, int _roleID) {
        GameObject obj = ObjectPool.GetInstance().GetObj(objectResourcesEnum.Role.ToString(), RoleReader.Lookup(_roleID).demoID);
        PlayerAI ai = obj.AddComponent<PlayerAI>();

        // Only the first player, or a new one created after follow has died, takes control.
        // Players created while follow lives are only registered.
        if(follow == null || follow.HP <= 0) {
            follow = ai;
        }
        CreatAI(obj, _bornPos, _willVeer, ai, _roleState, _roleID);

        return ai;
    }
    /// <summary>
    /// 用于召唤其他的
    /// </summary>
    /// <param name="_lifeTime">持续时间</param>
    /// <returns></returns>
    public ClonedAI CreatCloned(float _lifeTime) {
        int roleID = ReadAndWriteFiles.Inst.RoleID;
        GameObject obj = ObjectPool.GetInstance().GetObj(objectResourcesEnum.Role.ToString(), RoleReader.Lookup(roleID).demoID);
        // The pooled object's child named collider gets the tag "clone", which the other creation
        // methods never set.
        obj.transform.Find("collider").tag = "clone";

        ClonedAI ai = obj.AddComponent<ClonedAI>();
        // The lifetime is set before CreatAI calls Born and activates the object.
        ai.LifeTime(_lifeTime);
        // Spawns at follow's body position with yaw 0 as roleEnum.summon, so follow must exist.
        CreatAI(obj, follow.body.position, 0, ai, roleEnum.summon, roleID);
        return ai;
    }
    /// <summary>
    /// MonsterAI
    /// </summary>
    /// <param name="_bornPos"></param>
    /// <param name="_willVeer"></param>
    /// <param name="_roleState"></param>
    /// <param name="_roleID"></param>
    /// <returns></returns>
    public DeadmanAI CreatMonster(Vector3 _bornPos, float _willVeer, roleEnum _roleState, int _roleID) {

        GameObject obj = ObjectPool.GetInstance().GetObj(objectResourcesEnum.Monster.ToString(), DeadmanReader.Lookup(_roleID).demoID);
        // The object stays inactive while GameProp supplies its AI, and CreatAI reactivates it
        // only after Born.
        obj.SetActive(false);
        DeadmanAI deadmanAI = GameProp.Inst.AgainDeadmanAI(_roleID, obj);
        CreatAI(obj, _bornPos, _willVeer, deadmanAI, _roleState, _roleID);

        return deadmanAI;
    }
    /// <summary>
    /// 出生单元
    /// </summary>
    /// <param name="_obj"></param>
    /// <param name="_bornPos"></param>
    /// <param name="_willVeer"></param>
    /// <param name="_ai"></param>
    void CreatAI(GameObject _obj, Vector3 _bornPos, float _willVeer, AIBase _ai, roleEnum _roleState, int _roleID) {
        // The spawn is offset 1.053383 along world +z. For example, a birth point of (0,0,5)
        // becomes (0,0,6.053383).
        _obj.transform.position = _bornPos + Vector3.forward * 1.053383f; //角色生成位置
        // Slerp with t = 1 returns the target rotation, so this just sets the yaw to _willVeer
        // degrees about Y.
        _obj.transform.rotation = Quaternion.Slerp(_obj.transform.rotation, Quaternion.Euler(0, _willVeer, 0), 1);//将角色放在一个位置 

        // Born runs while the object is still inactive and before the unit enters the pool.
        _ai.Born(_roleState, _roleID);

        //开启
        _obj.SetActive(true);
        //缓存池
        playerObjsPool.Add(_ai);
    }

    /// <summary>
    /// 相应的预制体死亡处理
    /// </summary>
    /// <param name="_ai"></param>
    public void DiePrefab(AIBase _ai) {
        // Removes the first matching reference. Until this runs, a dead unit stays in the pool,
        // and searches without an HP check still see it.
        PlayerObjsPool.Remove(_ai);
    }

    /// <summary>
    /// 控制角色行为
    /// </summary>
    /// <param name="_distanceVe"></param>
    /// <param name="_fx"></param>
    public void ControlRole(Vector2 _distanceVe, float _fx)
    {
        // Stick input is ignored while follow is rigid, spotting or isGen.
        if(follow.isRigidity|| follow.isSpotting || follow.isGen) { return; }

        int stationFx = 90;//定点

        // Vector2.Angle gives 0 to 180. The flip for negative y makes it a full counter-clockwise
        // angle, and 360 - ang turns that into Unity's clockwise yaw.
        float ang = Vector2.Angle(_distanceVe, Vector2.right);//计算两个向量之间的夹角  

        if (_distanceVe.y < 0) { ang = 360 - ang; }

        ang = 360 - ang;
        // The 90-degree offset maps stick-up to world forward. For example, (0,1) gives 90, then
        // 270, then 360 (facing +z); (1,0) gives 0, then 360, then 450, wrapped to 90 (+x).
        ang += stationFx;

        if (ang < 0) ang = 360 + ang;
        if (ang > 360) ang -= 360;
        // With t = 1 the turn is instant, and Move then advances in the new facing.
        follow.transform.rotation = Quaternion.Slerp(follow.transform.rotation, Quaternion.Euler(0, ang, 0), 1);  //将角色放在一个位置

        follow.Move();   
    }

    /// <summary>
    /// 控制角色动画
    /// </summary>
    /// <param name="_id"></param>
    /// <param name="_isSkill"></param>
    public void ControlRoleAnim(int _id, bool _isSkill = false)
    {
        // Ignored while follow is rigid or dead.
        if (follow.isRigidity || follow.HP <= 0) { return; }

        // Setting isSpotting also blocks ControlRole and keeps FixedUpdateSkill from breaking the
        // skill.
        follow.isSpotting = _isSkill;
        follow.anim.SetInteger("state", _id);
    }


    /// <summary>
    /// 技能显示状况
    /// </summary>
    /// <param name="_skill"></param>
    /// <param name="_id"></param>
    /// <returns></returns>
    public viewEnum AtkSkillRange(SkillBase _skill, int _id)
    {
        float range = _skill.range;

        // Only the basic attack (skillID 0) gets buff range. windsword adds a computed amount, and
        // challengeAtkRangeUp adds 2, so a range of 3 becomes 5.
        if (_skill.skillID == 0 && follow.bufferList.Contains(Buffer.windsword)) { 
            range += follow.RoleDamageCalculation(45, true);
        }
        if (_skill.skillID == 0 && follow.bufferList.Contains(Buffer.challengeAtkRangeUp))
        {
            range += 2;
        }

        // A skill that is not IsSpotting and has releseMode -1 is reported usable at once, without
        // looking for a target.
        if (!_skill.IsSpotting && RoleSkillReader.Lookup(_skill.skillID).releseMode == -1) { return viewEnum.canMutually; }

        // This call also stores the target in follow.targetAI, which the next line reads. It is
        // null when no living enemy lies within both 2 × range and view.
        if (GetAtkAI(range) == null) { return viewEnum.no; }

        float length = Vector3.Distance(follow.targetAI.body.position, follow.transform.position);
        // Example with range 5: a target at distance 4 gives canMutually. At distance 8 with _id 0
        // it gives look, turning toward the target if the skill spots and follow is not colliding.
        // At 11, or beyond 5 with any other _id, it gives canNo.
        if (length < range) { 
            return viewEnum.canMutually; 
        }
        else
        {
            if (_id == 0 && length < range * 2)
            {
                if(_skill.IsSpotting && follow.targetAI != null && !follow.Col.isCol)
                {
                    follow.LookTarget();
                }
                return viewEnum.look;
            }
        }
        return viewEnum.canNo;
    }

    /// <summary>
    /// 技能释放
    /// </summary>
    /// <param name="_skillID"></param>
    public void ControlRoleSkill(int _skillID)
    {
        // The skill is released before the lookup, and _skillID must be a valid index into
        // skillList.
        follow.ReleaseSkill(_skillID);
        SkillBase skillBs = follow.skillList[_skillID];
        if(skillBs.IsFace && follow.targetAI != null) {
            follow.LookTarget();
        }
        // Rigidity set here blocks ControlRole and ControlRoleAnim until other code clears it.
        if (skillBs.IsRigidity) { follow.isRigidity = true; }
    }


    /// <summary>
    /// 获取攻击状态的AI
    /// </summary>
    /// <returns></returns>
    public AIBase GetAtkAIShow()
    {
        // Finds the nearest living deadman to follow without writing follow.targetAI. Because the
        // comparison is strict, on equal distances the first scanned wins, which is the
        // latest-added unit.
        AIBase getAI = null;
        float tempLength = 0;

        for (int i = playerObjsPool.Count-1; i >=0 ; i--) {
            AIBase ai = playerObjsPool[i];
            float length = Vector3.Distance(follow.body.position, ai.body.position);
            if (ai.roleState == roleEnum.deadman && ai.HP > 0) { if(getAI == null || tempLength > length) {
                    getAI = ai;
                    tempLength = length;
                }
            }
        }
        return getAI;
    }

    /// <summary>
    /// 获取离某单位最近的敌人
    /// </summary>
    /// <param name="_myai"></param>
    /// <returns></returns>
    public AIBase GetAtkAIMe(AIBase _myai)
    {
        // Same nearest-living-deadman search, but measured from _myai and skipping null entries.
        AIBase getAI = null;
        float tempLength = 0;

        for (int i = playerObjsPool.Count - 1; i >= 0; i--)
        {
            AIBase ai = playerObjsPool[i];
            if(ai != null)
            {
                float length = Vector3.Distance(_myai.body.position, ai.body.position);
                if (ai.roleState == roleEnum.deadman && ai.HP > 0)
                {
                    if (getAI == null || tempLength > length)
                    {
                        getAI = ai;
                        tempLength = length;
                    }
                }
            }
        }
        return getAI;
    }

    /// <summary>
    /// 我的敌人（可能你要普攻单个）
    /// </summary>
    /// <param name="skillrange"></param>
    /// <returns></returns>
    public AIBase GetAtkAI(float skillrange = 999)
    {
        AIBase getAI = null;
        float tempLength = 0;
        // Holds the best HP so far for the hpMax and hpMin modes.
        float hp = 0;
        for (int i = playerObjsPool.Count - 1; i >= 0; i--)
        {
            AIBase ai = playerObjsPool[i];
            if(ai == null) { continue; }
            float length = Vector3.Distance(follow.body.position, ai.body.position);
            // Units farther than 2 × skillrange are skipped unless skillrange is 0, which removes
            // the cap. For example, skillrange 3 allows up to 6, and the default 999 allows up to
            // 1998.
            if (length > skillrange * 2 && skillrange != 0) { continue; }

            if (ai.roleState == roleEnum.deadman && length < MainGameProp.Inst.view && ai.HP > 0)
            {
                // hpMax picks the highest HP, hpMin the lowest, and lengthMin the nearest. Ties
                // keep the first scanned unit, and a mode with no case selects nothing.
                switch (ReadAndWriteFiles.Inst.AtkFunction)
                {
                    case AtkFunction.hpMax:
                        if (getAI == null || ai.HP > hp)
                        {
                            getAI = ai;
                            tempLength = length;
                            hp = ai.HP;
                        }
                        break;
                    case AtkFunction.hpMin:
                        if (getAI == null || ai.HP < hp)
                        {
                            getAI = ai;
                            tempLength = length;
                            hp = ai.HP;
                        }
                        break;
                    case AtkFunction.lengthMin:
                        if (getAI == null || tempLength > length)
                        {
                            getAI = ai;
                            tempLength = length;
                        }
                        break;
                }
            }
        }

        // Written even when null, so a failed search clears follow's previous target.
        follow.targetAI = getAI;

        return getAI;
    }
    /// <summary>
    /// 获取范围内 某一个特定的目标
    /// </summary>
    /// <param name="_aim"></param>
    /// <param name="range"></param>
    /// <returns></returns>
    public AIBase GetAtkAI(GameObject _aim, float range)
    {
        AIBase getAI = null;
        float tempLength = 0;

        for (int i = playerObjsPool.Count - 1; i >= 0; i--)
        {
            AIBase ai = playerObjsPool[i];
            Vector3 pos = _aim.transform.position;
            // Skips _aim's own object. A different unit at exactly zero distance is logged as an
            // error and skipped as well.
            if (_aim == ai.gameObject) { continue; }
            float length = Vector3.Distance(pos, ai.body.position);

            if (length == 0) { Debug.LogError("搜寻到自己。"); continue; }
            if (ai.roleState == roleEnum.deadman && length < range && ai.HP > 0)
            {
                if (getAI == null || tempLength > length)
                {
                    getAI = ai;
                    tempLength = length;
                }
            }

        }
        return getAI;
    }
    /// <summary>
    /// 获取指定范围内离自己最近的。
    /// </summary>
    /// <param name="range"></param>
    /// <param name="_ve"></param>
    /// <returns></returns>
    public AIBase GetAtkAI(float range, Vector3 _ve)
    {
        // Returns the first living deadman within range of _ve in scan order (newest first), not
        // necessarily the nearest one.
        for (int i = playerObjsPool.Count - 1; i >= 0; i--)
        {
            AIBase ai = playerObjsPool[i];

            if (ai.roleState == roleEnum.deadman && ai.HP > 0) {

                if(Vector3.Distance(_ve, ai.body.position) <= range)
                {
                    return ai;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// 获取指定范围内的所有敌人
    /// </summary>
    /// <param name="range"></param>
    /// <returns></returns>
    public List<AIBase> GetAtkAIs(float range)
    {
        List<AIBase> getAiList = new List<AIBase>();

        foreach (AIBase ai in playerObjsPool)
        {
            // Excludes every unit that shares follow's Name, follow included. There is no
            // roleState or HP filter, so other players, summons and dead units still in the pool
            // are returned too.
            if (ai.Name == follow.Name) { continue; }
            if (Vector3.Distance(follow.body.position, ai.body.position) <= range)
            {
                getAiList.Add(ai);
            }
        }

        return getAiList;
    }

    /// <summary>
    /// 获取扇形范围内的AIList
    /// </summary> 
    /// <param name="range"></param>
    /// <param name="angle"></param>
    /// <returns></returns>
    public List<AIBase> GetAtkAIs(float range, float angle, string shan)
    {
        List<AIBase> getAiList = new List<AIBase>();

          

        foreach (AIBase ai in playerObjsPool)
        {
            if (ai.Name == follow.Name) { continue; }
            float length = Vector3.Distance(follow.body.position, ai.body.position);
            // Vector3.Angle is already 0 to 180, measured from follow's facing to either side.
            var ang = Mathf.Abs(Vector3.Angle(follow.body.forward, ai.body.position - follow.body.position));
            if (length < range)
            {
                Debug.Log($"角度：{ang}:");
                // For angle <= 90 the result is a forward cone of half-width angle (45 keeps units
                // within 45° left or right). Above 90 it instead keeps units more than angle off
                // the facing, for example beyond 135°, which means behind.
                if(angle <= 90)
                {
                    if(ang < angle)
                    {
                        getAiList.Add(ai);
                    }
                }
                else
                {
                    if (ang > angle)
                    {
                        getAiList.Add(ai);
                    }
                }
            }
        }

        Debug.Log("自身范围内的敌人数量:" + getAiList.Count);

        return getAiList;
    }


    /// <summary>
    /// 获取圆形范围内有效敌人的数量
    /// </summary>
    /// <param name="range"></param>
    /// <param name="aimPos">自己的位置</param>
    /// <returns></returns>
    public List<AIBase> GetAtkAIs(float range, Vector3 aimPos)
    {
        List<AIBase> getAiList = new List<AIBase>();

        foreach (AIBase ai in playerObjsPool)
        {
            if (ai.Name == follow.Name) { continue; }
            // Heights are zeroed so only horizontal distance counts.
            aimPos.y = 0;
            Vector3 aiPos = ai.body.position;
            aiPos.y = 0;
            if (Vector3.Distance(aimPos, aiPos) <= range)
            {
                getAiList.Add(ai);
            }
        }
        return getAiList;
    }

    /// <summary>
    /// 获取矩形范围内的AIList
    /// </summary>
    /// <param name="height">宽度</param>
    /// <param name="length">长度</param>
    /// <returns></returns>
    public List<AIBase> GetAtkAIs(float height, float length)
    {
        List<AIBase> getAiList = new List<AIBase>();

        foreach (AIBase ai in PlayerObjsPool)
        {
            // Compares the Unity object name ai.name with follow.Name, unlike the Name-to-Name
            // checks in the other overloads.
            if (ai.name == follow.Name) { continue; }
            Vector3 distance = ai.body.position - follow.body.position;
            Debug.Log(Vector3.Dot(ai.body.forward,distance));
            // A box in front of the hero: height to each side of its facing, length along it.
            float front = Vector3.Dot(follow.body.forward, distance);
            // Example: follow at the origin facing +z, height 2, length 5. A unit at (1,0,3) has
            // lateral offset 1 < 2 and front 3 between 0 and 5, so it is included. Total width is
            // 2 × height.
            if (Mathf.Abs(Vector3.Dot(follow.body.right, distance)) < height && front > 0 && front < length)
            {
                getAiList.Add(ai);
            }
        }

        return getAiList;
    }

    /// <summary>
    /// 获取矩形范围内的AIList
    /// </summary>
    /// <param name="pos">起始位置</param>
    /// <param name="x">宽度</param>
    /// <param name="y">高度</param>
    /// <param name="z">长度</param>
    /// <returns></returns>
    public List<AIBase> GetAtkAIs(Vector3 pos, float x, float y, float z)
    {
        List<AIBase> getAiList = new List<AIBase>();

        foreach (AIBase ai in playerObjsPool)
        {
            if (ai.name == follow.name) { continue; }
            // This is an axis-aligned world box around pos with half-extents x and z, inclusive,
            // and height is ignored. For pos at the origin with x 2 and z 3, a unit at (-2,0,1) is
            // included.
            Vector3 distance = pos - ai.body.position;
            if (Mathf.Abs(distance.x) <= x && Mathf.Abs(distance.z) <= z)
            {
                getAiList.Add(ai);
            }
        }

        return getAiList;
    }

    //获取技能状态
    public skillStateEnum FixedUpdateSkill(SkillBase _skill) {
        // The skill breaks once follow stops spotting, loses its target, or collides.
        if(!follow.isSpotting || follow.targetAI == null || follow.Col.isCol) { return skillStateEnum.breakSkill; }

        float range = _skill.range;
        GeneralAttack generalSkill = _skill as GeneralAttack;
        // A GeneralAttack measures reach with AtkRange in place of the base range.
        if(generalSkill != null) { range = generalSkill.AtkRange; }
        if (Vector3.Distance(follow.targetAI.body.position, follow.transform.position) < range) {
            return skillStateEnum.conjure;
        } else {
            // When out of range, follow keeps moving in its current facing toward the target, and
            // the skill reports spotting.
            follow.Move();
            return skillStateEnum.spotting;
        }
    }

    //技能状态的循环
    public void UpdateSkill(SkillBase _skill) {
        _skill.Update();
    }

    /// <summary>
    /// 退出游戏，中断角色动作
    /// </summary>
    public void ExitGame() {
        // Each unit's ExitGame runs before the list is cleared. follow itself is left as it is.
        foreach (AIBase item in playerObjsPool)
        {
            item.ExitGame();
        }

        playerObjsPool.Clear();
    }

    /// <summary>
    /// 技能预备开始
    /// </summary>
    /// <param name="_skillPos"></param>
    /// <returns></returns>
    public bool ControlRoleSkillStart(int _skillPos)
    {
        // Returns whatever follow.SkillHintOpen reports for that slot.
        return follow.SkillHintOpen(_skillPos);
    }
    public Vector2 skillDistance = Vector2.zero;
    public float skillFx;
    /// <summary>
    /// 技能预备中。
    /// </summary>
    /// <param name="_distanceVe"></param>
    /// <param name="_fx"></param>
    /// <param name="_isStartSkill"></param>
    public void ControlRoleSkill(Vector2 _distanceVe, float _fx, bool _isStartSkill = true)
    {
        // Keeps the latest aim vector and _fx here for other code, then forwards them to follow's
        // hint.
        skillDistance = _distanceVe;
        skillFx = _fx;
        follow.SkillHintMove(_distanceVe, _fx, _isStartSkill);


    }
    /// <summary>
    /// 技能预备结束。
    /// </summary>
    public void ControlRoleSkillEnd()
    {
        follow.SkillHintEnd();
    }
}
