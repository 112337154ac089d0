using DG.Tweening;
using UnityEngine;

/// <summary>
/// 游戏入口：the component on the first scene's root object. It starts the city and the login
/// screen, ticks the shown screens each frame, and makes the effects and sounds of the game.
/// </summary>
public class MainGameProp : MonoBehaviour
{
    public static MainGameProp Inst;

    public Cameras cameras;
    /// <summary>
    /// Screen pixels to canvas units (no canvas scaling here).
    /// </summary>
    public Vector2 screenToCanvas = Vector2.one;
    /// <summary>
    /// How far away a monster can still be targeted.
    /// </summary>
    public float view = 15f;
    /// <summary>
    /// World root for effects that stay where they were made.
    /// </summary>
    public GameObject effect;
    public bool isTest;

    void Awake()
    {
        Inst = this;
        cameras = new Cameras(transform);
        effect = new GameObject("Effect");
    }

    void Start()
    {
        Main.SceneManager.ChangeCity();
        UIManager.Show<UILogin>();
    }

    void Update()
    {
        UIManager.OnFixedUpdate();
    }

    /// <summary>
    /// Loads every table, since callers loop up to a reader's dataCount before any Lookup.
    /// </summary>
    public void ReadTable()
    {
        RoleReader.Load();
        BasicsSkillReader.Load();
        RoleSkillReader.Load();
        RoleTalentReader.Load();
        SpecialEventReader.Load();
        TipsReader.Load();
        LevelSettingReader.Load();
        MonsterSkillReader.Load();
        RandomEventReader.Load();
        MapLightsReader.Load();
        ShakeFunctionReader.Load();
        TestReader.Load();
        AwardBoxReader.Load();
        DeadmanReader.Load();
        GodStatueReader.Load();
        GoodsReader.Load();
        LevelReader.Load();
    }

    /// <summary>
    /// Plays the sound Audio/_name: _life 0 is looping music (stopped by AudioManager.Recycle),
    /// otherwise a sound effect pooled again after _life seconds.
    /// </summary>
    public void CreatAudio(string _name, float _life = 1f)
    {
        AudioSource source = AudioManager.Inst.Play(_name, _life == 0);
        if (_life > 0)
        {
            DOTween.Sequence().AppendInterval(_life).AppendCallback(() => AudioManager.Inst.Recycle(source));
        }
    }

    public void CreateAudioDelay(float _delay, string _name, float _life = 1f)
    {
        DOTween.Sequence().AppendInterval(_delay).AppendCallback(() => CreatAudio(_name, _life));
    }

    /// <summary>
    /// Puts the effect _name (named so) on _parent; after _life seconds it goes back to the pool,
    /// and _life 0 keeps it until its user recycles it.
    /// </summary>
    public GameObject CreatEffect(string _name, Transform _parent, float _life = 2f)
    {
        GameObject obj = GetEffect("Effect", _name, _life);
        obj.transform.SetParent(_parent, false);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localRotation = Quaternion.identity;
        return obj;
    }

    /// <summary>
    /// Puts the effect _name at a world position, under the effect root.
    /// </summary>
    public GameObject CreatEffect(string _name, Vector3 _pos, float _life = 2f)
    {
        return PlaceEffect(GetEffect("Effect", _name, _life), _pos);
    }

    /// <summary>
    /// As CreatEffect on _parent, but an active effect of that name already there is given
    /// instead of a second one.
    /// </summary>
    public GameObject CreatEffectOnly(string _name, Transform _parent, float _life = 0)
    {
        Transform old = _parent.Find(_name);
        if (old != null && old.gameObject.activeSelf)
        {
            return old.gameObject;
        }
        return CreatEffect(_name, _parent, _life);
    }

    /// <summary>
    /// The effect _name at a world position; with _isRecycle it goes back to the pool after _life
    /// seconds.
    /// </summary>
    public GameObject CreatEffectPos(string _name, Vector3 _pos, float _life, bool _isRecycle)
    {
        return PlaceEffect(GetEffect("Effect", _name, _isRecycle ? _life : 0), _pos);
    }

    /// <summary>
    /// A monster effect (folder MonsterEffect) at a world position.
    /// </summary>
    public GameObject CreatEffectMonster(string _name, Vector3 _pos, float _life)
    {
        return PlaceEffect(GetEffect("MonsterEffect", _name, _life), _pos);
    }

    GameObject PlaceEffect(GameObject _obj, Vector3 _pos)
    {
        _obj.transform.SetParent(effect.transform, false);
        _obj.transform.position = _pos;
        return _obj;
    }

    GameObject GetEffect(string _folder, string _name, float _life)
    {
        GameObject obj = ObjectPool.GetInstance().GetObj(_folder, _name);
        if (_life > 0)
        {
            DOTween.Sequence().AppendInterval(_life).AppendCallback(() =>
            {
                if (obj != null)
                {
                    ObjectPool.GetInstance().RecycleObj(obj);
                }
            });
        }
        return obj;
    }
}
