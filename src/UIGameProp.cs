using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 界面公共：hint messages, render textures for the preview cameras, click guards, and the events
/// the screens send one another.
/// </summary>
public class UIGameProp
{
    public static UIGameProp Inst { get { return Singleton<UIGameProp>.Inst; } }

    /// <summary>
    /// 主城刷新：state 0 hero, 1 menu buttons back, 2 talents, 3 everything, 9 log-off done.
    /// </summary>
    public class UpdateMessageCityEvent : EventsNotify
    {
        public static readonly string Name = "UpdateMessageCityEvent";
        public int state;

        public UpdateMessageCityEvent(int _state)
        {
            state = _state;
        }
    }

    /// <summary>
    /// 激励广告结束：isComplete is true when the ad was watched to the end.
    /// </summary>
    public class OnRewardAdOver : EventsNotify
    {
        public static readonly string Name = "OnRewardAdOver";
        public bool isComplete;

        public OnRewardAdOver(bool _isComplete)
        {
            isComplete = _isComplete;
        }
    }

    /// <summary>
    /// 提示消息：type 1 shows messageName as text, type 2 the icon UI/messageName with num.
    /// </summary>
    public class HintMessageEvent : EventsNotify
    {
        public static readonly string Name = "HintMessageEvent";
        public int type;
        public string messageName;
        public string num;

        public HintMessageEvent(int _type, string _messageName, string _num)
        {
            type = _type;
            messageName = _messageName;
            num = _num;
        }
    }

    /// <summary>
    /// 技能提示：a passive skill gained (id), or a demon contract (id 63, with the SpecialEvent ids
    /// of its two buffs).
    /// </summary>
    public class SkillIdMessageEvent : EventsNotify
    {
        public static readonly string Name = "SkillIdMessageEvent";
        public ClickTips tips;
        public int id;
        public int eventA;
        public int eventB;

        public SkillIdMessageEvent(ClickTips _tips, int _id, int _eventA = 0, int _eventB = 0)
        {
            tips = _tips;
            id = _id;
            eventA = _eventA;
            eventB = _eventB;
        }
    }

    /// <summary>
    /// 升级：level is the number of levels gained.
    /// </summary>
    public class UpgradeEvent : EventsNotify
    {
        public static readonly string Name = "UpgradeEvent";
        public int level;

        public UpgradeEvent(int _level)
        {
            level = _level;
        }
    }

    /// <summary>
    /// Shows a text pop-up through UIHintMessage.
    /// </summary>
    public void HintTextMessage(string _text)
    {
        NotifierDispense.Notify(HintMessageEvent.Name, new HintMessageEvent(1, _text, ""));
    }

    Dictionary<string, float> clickTimes = new Dictionary<string, float>();

    /// <summary>
    /// 防连点：true when at least 0.3 s (unscaled) passed since the last click with this key.
    /// </summary>
    public bool ClickInterval(string _key)
    {
        if (clickTimes.TryGetValue(_key, out float last) && Time.unscaledTime - last < 0.3f)
        {
            return false;
        }
        clickTimes[_key] = Time.unscaledTime;
        return true;
    }

    /// <summary>
    /// Renders the camera into a new texture the size of the raw image and shows it there; the
    /// texture the raw image showed before is released.
    /// </summary>
    public void CameraTexture(RawImage _rawImage, Camera _camera)
    {
        Vector2 size = _rawImage.GetComponent<RectTransform>().rect.size;
        if (_rawImage.texture is RenderTexture oldRt)
        {
            oldRt.Release();
        }
        RenderTexture rt = new RenderTexture((int)size.x, (int)size.y, 16);
        _rawImage.texture = rt;
        _camera.targetTexture = rt;
    }

    #region 一局：血条、飘字、主界面刷新、怪物提示（run side）

    /// <summary>
    /// 本局升级已加到力量、智力、敏捷上的点数（UIGameUpgrade 以此限制每项上限）。UIGame 开局时清零。
    /// </summary>
    public List<int> addNumList = new List<int> { 0, 0, 0 };

    /// <summary>
    /// 本局第一次选技能（UISkillChoose 选过后置假）。UIGame 开局时置真。
    /// </summary>
    public bool isFirstEnter = true;

    /// <summary>
    /// 开局的技能选择关闭时播放怪物出生提示音（UISkillChoose 播放后置假）。UIGame 开局时置真。
    /// </summary>
    public bool isBornEvent = true;

    /// <summary>
    /// 升级时置真（PlayerAI.ExpAdd）。
    /// </summary>
    public bool isCouldPlay;

    /// <summary>
    /// 主界面刷新：state 0 血蓝，1 属性，2 血蓝和属性（不带参数时），3 技能栏，4 左右提示，5 区域介绍。UIGame 收听。
    /// </summary>
    public class UpdateMessageEvent : EventsNotify
    {
        public static readonly string Name = "UpdateMessageEvent";
        public int state;

        public UpdateMessageEvent(int _state)
        {
            state = _state;
        }
    }

    public void UpdateMessage(int _state = 2)
    {
        NotifierDispense.Notify(UpdateMessageEvent.Name, new UpdateMessageEvent(_state));
    }

    /// <summary>
    /// 血条预制体所在的对象池文件夹（Resources/Prefabs/UI）。
    /// </summary>
    const string vertexFolder = "UI";

    /// <summary>
    /// 主角血条（hp, mp, state, buffer/0..3），蓝条满。
    /// </summary>
    public Transform GetVertex()
    {
        Transform _vertex = GetVertex("vertex");
        _vertex.Find("mp").GetComponent<Image>().fillAmount = 1;
        return _vertex;
    }

    /// <summary>
    /// 分身血条（hp, state, buffer/0..3）。
    /// </summary>
    public Transform GetVertexSummon()
    {
        return GetVertex("vertexSummon");
    }

    /// <summary>
    /// 怪物血条（hp, state, buffer/0..3, amount/value 读条）：血量在第一次受击时才显示（OpenOrCloseHP），读条由 ReadingFinish 打开。
    /// </summary>
    public Transform GetVertexDeadman(Deadman _deadman)
    {
        Transform _vertex = GetVertex("vertexDeadman");
        OpenOrCloseHP(_vertex, false);
        _vertex.Find("amount").gameObject.SetActive(false);
        return _vertex;
    }

    /// <summary>
    /// 从对象池取血条，关掉上一个主人留下的状态图标。
    /// </summary>
    Transform GetVertex(string _name)
    {
        Transform _vertex = ObjectPool.GetInstance().GetObj(vertexFolder, _name).transform;
        foreach (Transform item in _vertex.Find("buffer"))
        {
            item.gameObject.SetActive(false);
        }
        return _vertex;
    }

    public void RecycleVertex(GameObject _vertex)
    {
        ObjectPool.GetInstance().RecycleObj(_vertex);
    }

    public void RecycleVertexSummon(GameObject _vertex)
    {
        ObjectPool.GetInstance().RecycleObj(_vertex);
    }

    public void RecycleVertexDeadman(Deadman _deadman, GameObject _vertex)
    {
        ObjectPool.GetInstance().RecycleObj(_vertex);
    }

    /// <summary>
    /// 显示或隐藏血条上的血量。
    /// </summary>
    public void OpenOrCloseHP(Transform _vertex, bool _isOpen)
    {
        _vertex.Find("hp").gameObject.SetActive(_isOpen);
    }

    /// <summary>
    /// 飘字：在 _parent 上显示一秒。_type "roleDodge" 显示闪避，其余显示带符号的 _num；_effectName 是飘字预制体
    /// （Resources/Prefabs/UI/Buffer/_effectName）。
    /// </summary>
    public void GetBufferEffect(roleEnum _roleState, Transform _parent, string _type, int _num, string _effectName)
    {
        GameObject _effect = ObjectPool.GetInstance().GetObj("UI/Buffer", _effectName);
        _effect.transform.SetParent(_parent, false);
        _effect.transform.localPosition = Vector3.zero;
        _effect.GetComponent<Text>().text = _type == "roleDodge" ? "闪避" : (_num > 0 ? "+" + _num : _num.ToString());
        DG.Tweening.DOTween.Sequence().AppendInterval(1f).AppendCallback(() =>
        {
            if (_effect != null)
            {
                ObjectPool.GetInstance().RecycleObj(_effect);
            }
        });
    }

    /// <summary>
    /// 需要朝向提示的怪物
    /// </summary>
    List<Transform> showHintList = new List<Transform>();

    public void EnjoinShowHint(Transform _tran)
    {
        if (!showHintList.Contains(_tran))
        {
            showHintList.Add(_tran);
        }
    }

    public void RemoveShowHint(Transform _tran)
    {
        showHintList.Remove(_tran);
    }

    /// <summary>
    /// 有怪物在屏幕内时为真（不需要朝向提示）。回收了的怪物移出列表。
    /// </summary>
    public bool UpdateTranList()
    {
        showHintList.RemoveAll(item => item == null || !item.gameObject.activeInHierarchy);
        Camera _camera = MainGameProp.Inst.cameras.GetCameraGame();
        foreach (Transform item in showHintList)
        {
            Vector3 _pos = _camera.WorldToScreenPoint(item.position);
            if (_pos.z > 0 && _pos.x >= 0 && _pos.x <= Screen.width && _pos.y >= 0 && _pos.y <= Screen.height)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 一局结束：主角死亡时打开 UIGameOverReturn（延时后进入结算）。
    /// </summary>
    public void ResetGame(mapState _state)
    {
        if (_state == mapState.dieOver)
        {
            UIManager.Show<UIGameOverReturn>();
        }
    }

    #endregion
}
