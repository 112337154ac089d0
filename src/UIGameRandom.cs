/*
 * Shows a modal panel in one of two modes and pauses the game while it is up: a random event
 * offering up to four answers, or a treasure-box pick. OnShow picks the mode from its first
 * argument, fills the texts, wires the answer buttons and attaches one ad-completion handler.
 * OnHide resumes the game, restores the buttons and detaches both handlers. In event mode
 * ClickChoice grants the chosen award and swaps to the award panel; when the award needs an ad,
 * RefreshClickChoice does that swap once the ad completes. In box mode ClickChoiceBox opens one
 * box per round, and AwardBoxGame unlocks one more round after a completed ad.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

public class UIGameRandom : UIBase
{
    /// <summary>
    /// Event shown in mode 0. ClickChoice reads it to pick texts and award keys, so it must be set
    /// before any answer is clicked.
    /// </summary>
    private RandomEvent _eventR;
    private AwardBox _eventB;
    /// <summary>
    /// One flag per box, set once that box is opened. The array length fixes the box count at
    /// three, and OnShow replaces it with a fresh array at the start of each box round.
    /// </summary>
    private bool[] isChooseAll = new bool[3];
    /// <summary>
    /// Set true after a box opens, which blocks further opens until AwardBoxGame clears it on a
    /// completed ad.
    /// </summary>
    private bool isBox;
    private Button awardBtn;
    private Button continueBtn;
    public override UILayer Layer => UILayer.Back;

    /// <summary>
    /// Every object in this list is hidden and the list is cleared in OnHide.
    /// </summary>
    List<GameObject> showRawObj = new List<GameObject>();
    protected override void OnLoad()
    {
        int i = 0;
        
        // Closing goes through UIManager, so OnHide does the unpausing and cleanup.
        GetComponent<Button>("randomAward/Button").onClick.AddListener(()=>{UIManager.Hide<UIGameRandom>();});

        i= 0;
        // Each box captures its sibling index in _num, so its lambda passes a fixed index rather
        // than the loop variable's final value.
        foreach (Transform tran in Find("treasureBox/box"))
        {
            int _num = i;
            tran.GetComponent<Button>().onClick.AddListener(() => { ClickChoiceBox(_num, tran); });
            i++;
        }

        // Both buttons are kept in fields because ShowAwardBtn and HideAwardBtn toggle and move
        // them on every box open.
        awardBtn = GetComponent<Button>("treasureBox/ed/ensureBtu");
        awardBtn.onClick.AddListener(AwardBoxGameAd);
        continueBtn = GetComponent<Button>("treasureBox/ed/cancelBtu");
        continueBtn.onClick.AddListener(() =>
        {
            UIManager.Hide<UIGameRandom>();
            MainGameProp.Inst.CreatAudio("2");
        });
    }

    protected override void OnShow(params object[] paramObjects)
    {
        GameProp.Inst.isUpdate = false;
        GameProp.Inst.OnPause(true);

        // The first argument selects the mode. 0 means a random event whose RandomEvent is the
        // second argument; any other int means treasure boxes. A missing or non-int first argument
        // throws here.
        switch ((int) paramObjects[0])
        {
            case 0:
                {
                    OpenRandom(true);
                    _eventR = paramObjects[1] as RandomEvent;
                    transform.Find("random/NameT").GetComponent<Text>().text = _eventR.name;
                    transform.Find("random/Text").GetComponent<Text>().text = _eventR.describe;
                    int i = 0;

                    // Event 16 draws its first three answers from goods rows chosen by
                    // GetDescribesGoods, one per option group. Its fourth answer comes from the
                    // event itself, and the gold counter is shown too.
                    if(_eventR.ID == 16)
                    {
                        ShowMoney(true);
                        int[] _describes = GetDescribesGoods();
                        string[] allAnswer = new []{GoodsReader.Lookup(_describes[0]).describe, GoodsReader.Lookup(_describes[1]).describe, GoodsReader.Lookup(_describes[2]).describe, _eventR.answer4};
                        foreach (Transform tran in Find("random/answer"))
                        {
                            // Texts that do not already contain "color" are wrapped in a white
                            // colour tag, and tagged texts keep their own colours. The loop
                            // indexes a four-entry array, so the answer container must hold four
                            // children.
                            if (allAnswer[i].IndexOf("color")==-1)
                            {
                                tran.Find("Text").GetComponent<Text>().text = "<color=#FFFFFF>" +allAnswer[i]+ "</color>";
                            }
                            else {tran.Find("Text").GetComponent<Text>().text = allAnswer[i];}
                            
                            i++;
                            tran.gameObject.SetActive(true);
                        }
                    }
                    else if(_eventR.name == "瓶中魔鬼")
                    {
                        string[] allAnswer = new []{_eventR.answer1, _eventR.answer2,_eventR.answer3,_eventR.answer4};
                        foreach (Transform tran in Find("random/answer"))
                        {
                            if (allAnswer[i].IndexOf("color")==-1)
                            {
                                tran.Find("Text").GetComponent<Text>().text = "<color=#FFFFFF>" +allAnswer[i]+ "</color>";
                            }
                            else {tran.Find("Text").GetComponent<Text>().text = allAnswer[i];}
                            // This event and event 26 offer only the middle two answers. The first
                            // and fourth buttons are hidden here, while the other branches
                            // reactivate all four.
                            if(i==0 || i==3){tran.gameObject.SetActive(false);}
                            i++;
                        }
                    }
                    else if(_eventR.ID == 26)
                    {
                        string[] allAnswer = new []{_eventR.answer1, _eventR.answer2,_eventR.answer3,_eventR.answer4};
                        foreach (Transform tran in Find("random/answer"))
                        {
                            if (allAnswer[i].IndexOf("color")==-1)
                            {
                                tran.Find("Text").GetComponent<Text>().text = "<color=#FFFFFF>" +allAnswer[i]+ "</color>";
                            }
                            else {tran.Find("Text").GetComponent<Text>().text = allAnswer[i];}
                            if(i==0 || i==3){tran.gameObject.SetActive(false);}
                            i++;
                        }
                    }
                    else
                    {
                        string[] allAnswer = new []{_eventR.answer1, _eventR.answer2,_eventR.answer3,_eventR.answer4};
                        foreach (Transform tran in Find("random/answer"))
                        {
                            if (allAnswer[i].IndexOf("color")==-1)
                            {
                                tran.Find("Text").GetComponent<Text>().text = "<color=#FFFFFF>" +allAnswer[i]+ "</color>";
                            }
                            else {tran.Find("Text").GetComponent<Text>().text = allAnswer[i];}

                            i++;
                            tran.gameObject.SetActive(true);
                        }
                    }

                    // The picture is loaded from Resources by the event's ImageId.
                    transform.Find("random/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/Random/"+_eventR.ImageId);
                    // This handler covers answers whose award is held back until an ad completes.
                    NotifierDispense.Attach(UIGameProp.OnRewardAdOver.Name, RefreshClickChoice);
                }
                break;
            default:
                {
                    // Starts a box round: no box chosen, opening allowed, and every box reset to
                    // its "open" child with empty hint texts.
                    isChooseAll = new bool[3];
                    isBox = false;
                    OpenRandom(false);
                    OpenBoxEd(false);
                    foreach (Transform tran in Find("treasureBox/box"))
                    {
                        BoxTShow(tran, false);
                        BoxAwardShow(tran, true);
                        tran.Find("hinT/TextAll").GetComponent<Text>().text = "<color=#F3C120>  </color>";
                        tran.Find("hinT/TextAll/Text").GetComponent<Text>().text = "";
                    }
                    // In box mode, a completed ad unlocks another box instead of swapping panels.
                    NotifierDispense.Attach(UIGameProp.OnRewardAdOver.Name, AwardBoxGame);
                }
                break;
        }

        // Answer listeners are added on every show. OnHide strips them all, so they do not pile up
        // across showings.
        AddClick();
    }

    /// <summary>
    /// 增加点击事件
    /// </summary>
    private void AddClick()
    {
        int i = 0;
        foreach (Transform tran in Find("random/answer"))
        {
            int _i = i;
            // The listener runs the choice and then strips only that button's listeners. The same
            // answer cannot fire twice, while the other buttons stay live.
            tran.GetComponent<Button>().onClick.AddListener(() =>
            {
                ClickChoice(_i);
                RemoveClick(_i);
            });
            i++;
        }
    }

    /// <summary>
    /// 移除点击事件
    /// </summary>
    private void RemoveClick(int i)
    {
        Find("random/answer").GetChild(i).GetComponent<Button>().onClick.RemoveAllListeners();
    }

    public void ReAddClick(){
        AddClick();
    }

    /// <summary>
    /// 移除所有点击事件
    /// </summary>
    private void RemoveAllClick()
    {
        int i = 0;
        // Clears every answer button; this pairs with AddClick in OnShow.
        foreach (object trans in Find("random/answer"))
        {
            ((Transform)trans).GetComponent<Button>().onClick.RemoveAllListeners();
            i++;
        }
    }
    private void ShowMoney(bool _isOpen)
    {
        transform.Find("moneyBtu").gameObject.SetActive(_isOpen);
        if(_isOpen)
        {
            // Shows the current gold count as plain text.
            transform.Find("moneyBtu/Text").GetComponent<Text>().text = ""+ReadAndWriteFiles.Inst.Gold;
        }
    }
    private void BoxAwardShow(Transform _tran,bool _isOpen)
    {
        _tran.Find("open").gameObject.SetActive(_isOpen);
        _tran.Find("close").gameObject.SetActive(!_isOpen);
    }
    private void OpenRandom(bool _isRan)
    {
        // randomAward always starts hidden, and random and treasureBox are never shown together.
        transform.Find("random").gameObject.SetActive(_isRan);
        transform.Find("randomAward").gameObject.SetActive(false);
        transform.Find("treasureBox").gameObject.SetActive(!_isRan);
    }
    private void OpenBoxEd(bool _isEd)
    {
        // The "ing" and "ed" groups swap, so exactly one of them is visible.
        Find("treasureBox/ing").gameObject.SetActive(!_isEd);
        Find("treasureBox/ed").gameObject.SetActive(_isEd);
    }

    /// <summary>
    /// 点击选项
    /// </summary>
    /// <param name="_choice"></param>
    private void ClickChoice(int _choice)
    {
        bool isAdvice = false;
        MainGameProp.Inst.CreatAudio("2");
        // Event 16 reuses the goods picked in OnShow through describesGoods, so the shown answer
        // and the granted award come from the same rows. The fourth choice passes the literal
        // "null" to GetAward.
        if(_eventR.ID == 16)
        {
            int[] _describes = describesGoods;
            string[] allTextR = new []{GoodsReader.Lookup(_describes[0]).award, GoodsReader.Lookup(_describes[1]).award, GoodsReader.Lookup(_describes[2]).award,_eventR.award4};
            string[] allAnswerR = new []{GoodsReader.Lookup(_describes[0]).getaward, GoodsReader.Lookup(_describes[1]).getaward, GoodsReader.Lookup(_describes[2]).getaward,"null"};
            GameProp.Inst.GetAward(allAnswerR[_choice]);
            // When isAdvice returns true, the answer panel stays up and the swap to the award
            // panel is left to RefreshClickChoice.
            isAdvice = GameProp.Inst.isAdvice(allAnswerR[_choice]);
            
            this.GetComponent<Text>("randomAward/Text").text = allTextR[_choice];
            ShowMoney(true);
        }
        else if(_eventR.name == "瓶中魔鬼")
        {
            string[] allTextR = new []{_eventR.award1, _eventR.award2,_eventR.award3, _eventR.award4};
            string[] allAnswerR = new []{_eventR.getaward1, _eventR.getaward2,_eventR.getaward3, _eventR.getaward4};
            Debug.LogError("选择了" + _choice + "获得奖励" + allTextR[_choice]+":"+_eventR.getaward4);
            GameProp.Inst.GetAward(allAnswerR[_choice]);
            isAdvice = GameProp.Inst.isAdvice(allAnswerR[_choice]);
            this.GetComponent<Text>("randomAward/Text").text = allTextR[_choice];
        }
        else if(_eventR.ID == 26)
        {
            string[] allTextR = new []{_eventR.award1,_eventR.award2, _eventR.award3, _eventR.award4};
            string[] allAnswerR = new []{_eventR.getaward1,_eventR.getaward2, _eventR.getaward3, _eventR.getaward4};
            this.GetComponent<Text>("randomAward/Text").text = allTextR[_choice];
            // Event 26 grants no award. Answer 1 starts a challenge whose type is a random int 0,
            // 1 or 2 cast to ChallengeType; every other answer hides the panel. isAdvice stays
            // false, so the award panel is still switched on below.
            if (_choice == 1)
            {
                int randomIndex = UnityEngine.Random.Range(0, 3);
                
                ChallengeManager.Inst.StartChallenge((ChallengeType)randomIndex);
            }
            else
            {
                Hide();
            }
        }
        else
        {
            string[] allTextR = new []{_eventR.award1,_eventR.award2, _eventR.award3, _eventR.award4};
            string[] allAnswerR = new []{_eventR.getaward1,_eventR.getaward2, _eventR.getaward3, _eventR.getaward4};
            GameProp.Inst.GetAward(allAnswerR[_choice]);
            isAdvice = GameProp.Inst.isAdvice(allAnswerR[_choice]);
            
            this.GetComponent<Text>("randomAward/Text").text = allTextR[_choice];
        }
        
        // Without an ad-gated award, the answer panel gives way at once to the award text set
        // above.
        if(!isAdvice)
        {
            Find("random").gameObject.SetActive(false);
            Find("randomAward").gameObject.SetActive(true);
        }

    }
    private void RefreshClickChoice(EventsNotify _event)
    {
        var rewardPopWin = _event as UIGameProp.OnRewardAdOver;
        // Only a completed ad swaps the panels and runs AwardMovie. An incomplete ad leaves the
        // answer panel up.
        if (rewardPopWin != null && rewardPopWin.isComplete)
        {
            Find("random").gameObject.SetActive(false);
            Find("randomAward").gameObject.SetActive(true);
            GameProp.Inst.AwardMovie();
        }
    }
    /// <summary>
    /// 点击宝箱
    /// </summary>
    /// <param name="_choice"></param>
    private void ClickChoiceBox(int _choice,Transform _tran)
    {
        MainGameProp.Inst.CreatAudio("56");
        // Ignores a box that is already open, and any click once a box has opened this round. The
        // sound still plays for ignored clicks.
        if(isChooseAll[_choice] || isBox)
        {
            return;
        }
        OpenBoxEd(true);
        // GetBox grants the award and sets the buttons before this box is flagged, and its open
        // count relies on that order.
        _eventB = GetBox();
        BoxAwardShow(_tran, false);

        isChooseAll[_choice] = true;
        // describe holds either a single text or parts split on ';'. With "addMoney" as the first
        // part, the second part goes to TextGod. Otherwise the first part goes to TextAll/Text and
        // the second to TextAll. Only the first two parts are used.
        string[] _allDescribe = _eventB.describe.Split(';');
        string _des = _eventB.describe;  

        if(_allDescribe.Length>1)
        {
            if(_allDescribe[0]== "addMoney")
            {
                BoxTShow(_tran, true);
                _tran.Find("hinT/TextGod").GetComponent<Text>().text = _allDescribe[1];
            }
            else
            {
                BoxTShow(_tran, false);
                _tran.Find("hinT/TextAll/Text").GetComponent<Text>().text = _allDescribe[0];
                _tran.Find("hinT/TextAll").GetComponent<Text>().text = _allDescribe[1];
            }
        }
        else
        {
            BoxTShow(_tran, false);
            _tran.Find("hinT/TextAll").GetComponent<Text>().text = _des;
        }

        isBox = true;
    }
    private void BoxTShow(Transform _tran,bool _isOpen)
    {
        _tran.Find("hinT/TextGod").gameObject.SetActive(_isOpen);
        _tran.Find("hinT/TextAll").gameObject.SetActive(!_isOpen);
    }
    /// <summary>
    /// 随机一个宝箱
    /// </summary>
    /// <returns></returns>
    private AwardBox GetBox()
    {
        AwardBox _awardBox =null;
        float maxRange = 0;
        // Rows are numbered from 1 through dataCount, and their ran weights add up to the range of
        // the draw.
        for (int i = 1; i <=AwardBoxReader.dataCount; i++)
        {
            maxRange += AwardBoxReader.Lookup(i).ran;
        }

        float _random = UnityEngine.Random.Range(0f,maxRange);
        float _weightSum = 0;
        // Weighted pick. With weights 2, 3 and 5, maxRange is 10; a draw of 4.1 passes the running
        // sum 2 and stops at 5, picking row 2. Each row wins with a chance in proportion to its
        // weight.
        for (int j = 1; j <= AwardBoxReader.dataCount; j++)
        {
            _weightSum += AwardBoxReader.Lookup(j).ran;
            if (_random<_weightSum)
            {
                _awardBox =AwardBoxReader.Lookup(j);
                break;
            }
        }
        Debug.LogError("获得奖励"+_awardBox.describe);
        // The award is granted here, at draw time, before the box text is shown.
        GameProp.Inst.GetAward(_awardBox.award);
        int openNum = 0;
        // The count runs before the caller sets isChooseAll, so it does not include the box being
        // opened. The ad button therefore stays up while fewer than two boxes were open before
        // this one, which allows at most three opens.
        foreach (var _isOpen in isChooseAll)
        {
            if(_isOpen)
            {
                openNum++;
            }
        }
        ShowAwardBtn(openNum);
        return _awardBox;
    }
    
    /// <summary>
    /// 宝箱广告 -- 看广告再开一个
    /// </summary>
    private void AwardBoxGameAd()
    {
        // The result arrives as an OnRewardAdOver notification, which AwardBoxGame handles.
        AdManager.Inst.action_ShowReward(AdType.BoxAwardAd);
        
    }
    /// <summary>
    /// An ad watched to the end lets one more box be opened.
    /// </summary>
    private void AwardBoxGame(EventsNotify _event)
    {
        // Only a completed ad reopens the round. The box just opened keeps its flag, so the player
        // must pick another box.
        if (_event is UIGameProp.OnRewardAdOver rewardPopWin && rewardPopWin.isComplete)
        {
            HideAwardBtn();
            MainGameProp.Inst.CreatAudio("2");
            Debug.Log("再开一个");
            isBox = false;
        }
    }
    /// <summary>
    /// Returns the box area to its "ing" state with both buttons hidden.
    /// </summary>
    private void HideAwardBtn()
    {
        awardBtn.gameObject.SetActive(false);
        continueBtn.gameObject.SetActive(false);
        Find("treasureBox/ing").gameObject.SetActive(true);
    }
    /// <summary>
    /// openNum counts the boxes opened before the current one. Below two, the ad button shows and
    /// the continue button sits left at x -237.7. At two or more, the ad button hides and the
    /// continue button moves to x 0.
    /// </summary>
    private void ShowAwardBtn(int openNum)
    {
        continueBtn.gameObject.SetActive(true);
        continueBtn.GetComponent<RectTransform>().anchoredPosition3D=new Vector3(-237.7f,-247f,0);
        if(openNum>=2)
        {
            awardBtn.gameObject.SetActive(false);
            continueBtn.GetComponent<RectTransform>().anchoredPosition3D=new Vector3(0f,-247f,0);
        }
        else
        {
            awardBtn.gameObject.SetActive(true);
        }
    }
    
    protected override void OnHide()
    {
        // Undoes OnShow: hides the gold counter, resumes updates, unpauses and puts the role
        // animation back to idle.
        ShowMoney(false);
        GameProp.Inst.isUpdate = true;
        GameProp.Inst.OnPause(false);
        InteractionManager.Inst.ControlRoleAnim((int)PlayerAnimNumber.Idle, false);
        foreach (GameObject obj in showRawObj)
        {
            obj.gameObject.SetActive(false);
        }
        showRawObj.Clear();
        // Restores the two-button layout, so the next box round starts with the ad button showing.
        ShowAwardBtn(0);
        RemoveAllClick();
        // Both handlers are detached whatever the mode, although only one was attached in OnShow.
        NotifierDispense.Detach(UIGameProp.OnRewardAdOver.Name, AwardBoxGame);
        NotifierDispense.Detach(UIGameProp.OnRewardAdOver.Name, RefreshClickChoice);

    }
    /// <summary>
    /// Weight totals per option group. They are summed from the goods table on the first call and
    /// reused after that, since the guard checks only the first total.
    /// </summary>
    float[] maxDescribeGoods = new float[3];
    /// <summary>
    /// The goods rows picked last; ClickChoice reads this for event 16.
    /// </summary>
    int[] describesGoods = new [] {1,2,3};
    /// <summary>
    /// 四选三 随机物品2  获得概率
    /// </summary>
    /// <returns></returns>
    private int[] GetDescribesGoods()
    {
        
        // A zero entry marks a group that has not been picked yet.
        describesGoods = new int[3];

        if (maxDescribeGoods[0] <= 0)
        {
            // Every goods row's option must be 1, 2 or 3, because it indexes this three-entry
            // array.
            for (int i = 1; i <= GoodsReader.dataCount; i++)
            {
                Goods goods = GoodsReader.Lookup(i);
                maxDescribeGoods[goods.option - 1] += goods.ran;
            }
        }
        float[] _random = {UnityEngine.Random.Range(0f, maxDescribeGoods[0]), UnityEngine.Random.Range(0f, maxDescribeGoods[1]), UnityEngine.Random.Range(0f, maxDescribeGoods[2])};
        float _weightSum = 0;
        // One pass picks a row for each option group, each against its own draw. For example, rows
        // 1 and 2 of option 1 with weights 1 and 3 give a total of 4. A draw of 2.5 skips row 1
        // (sum 1) and takes row 2 (sum 4). Rows of a group after its pick are skipped.
        for (int j = 1; j <= GoodsReader.dataCount; j++)
        {
            Goods goods = GoodsReader.Lookup(j);
            if (goods.option == 1 && describesGoods[0] == 0)
            {
                _weightSum += goods.ran;
                // The test uses >=, so a draw equal to the running sum picks this row.
                if (_weightSum >= _random[0])
                {
                    describesGoods[0] = j;
                    Debug.LogError(j);
                    _weightSum = 0;
                }
            }
            else if (goods.option == 2 && describesGoods[1] == 0)
            {
                _weightSum += goods.ran;
                if (_weightSum >= _random[1])
                {
                    describesGoods[1] = j;
                    _weightSum = 0;
                }
            }
            else if (goods.option == 3 && describesGoods[2] == 0)
            {
                _weightSum += goods.ran;
                if (_weightSum >= _random[2])
                {
                    describesGoods[2] = j;
                    _weightSum = 0;
                }
            }
        }

        return describesGoods;
    }
}
