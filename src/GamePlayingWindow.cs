/*
 * Drives the in-game HUD: the fever power gauge with its blinking countdown, the five tool buttons
 * with their package counts, purchase prompt and timed double and money bars, and the scripted
 * new-player tutorial. The tutorial coroutine advances on signals from other code: OnTouch counts
 * taps, OnMapEnter flags a new map, and OnFunButtonTouch releases a WaitTouch step. While it runs,
 * it adds this window to the player's touchLock and roLock sets to gate input and rotation, and it
 * changes Time.timeScale. Show resets the coroutines, tool timers, tutorial and counts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EvsaRia;
using UnityEngine.UI;
using TJ.DevKit;

public class GamePlayingWindow : GameWindowBase<GamePlayingWindow>
{
    #region Lock
    /// <summary>
    /// Holds one indicator per fever power level, and each point's first child is its lit state.
    /// </summary>
    [ArrayEx]
    public GameObject[] feverPowerPoints;
    public GameObject feverPowerRoot;
    /// <summary>
    /// Keeps the countdown handle so that a newly full gauge or FeverBreak can stop the previous
    /// countdown.
    /// </summary>
    Coroutine feverCoroutine;
    public Animator clearInfo;
    Coroutine newPlayerHelpC;
    /// <summary>
    /// These fields form the tutorial handshake. funButtonTouchFin and OnFunButtonTouchFunc link
    /// WaitTouch with OnFunButtonTouch. touchCount counts taps from OnTouch. enterMap is set by
    /// OnMapEnter and cleared by WaitPassMap.
    /// </summary>
    bool funButtonTouchFin;
    Action OnFunButtonTouchFunc;
    int touchCount;
    bool enterMap;
    #endregion
    [Header("NewPlayerHelp")]
    public Vector3 newPlayerHelpLockDir;
    public Text infoText;
    public GameObject skinArea;
    public RectTransform MaskImg;
    public Toggle packageToggle;
    public Button feverButton;
    public Button clearButton;
    public Button destroyButton;
    public Button doubleButton;
    public Button moneyButton;
    public GameObject Tap;


    [Header("GameToolItme")]
    [ArrayEx]
    public Button[] ToolItemButtons;
    public Coroutine ToolDoubleProcessIns;
    public Coroutine ToolMoneyProcessIns;
    public Image ToolDoubleTimeBar;
    public Image ToolMoneyTimeBar;
    public void GameOver()
    {
        SingleMono<GameManager>.Instance.LevelFail();
    }
    public void ToMenu()
    {
        SingleMono<GameManager>.Instance.ToMenu(0);

    }

    /// <summary>
    /// Subscribes to fever power changes, and OnDestroy unsubscribes from the same GameManager
    /// instance.
    /// </summary>
    private void Start()
    {
        SingleMono<GameManager>.Instance.FeverPowerAdded += Instance_FeverPowerAdded;
        InitToolItem();
        
    }

  

    /// <summary>
    /// result is the current power count. A value of 0 hides the gauge; otherwise points
    /// 0..result-1 light up and the rest go dark, so result 2 lights the first two. Reaching 3
    /// starts the blinking countdown and replaces any countdown already running.
    /// </summary>
    private void Instance_FeverPowerAdded(int result)
    {
        if (result == 0)
        {
            feverPowerRoot.SetActive(false);
            return;
        }

        feverPowerRoot.SetActive(true);
        for (int i = 0; i < feverPowerPoints.Length; i++)
        {
            if (i + 1 <= result)
            {
                feverPowerPoints[i].transform.GetChild(0).gameObject.SetActive(true);
            }
            else
            {
                feverPowerPoints[i].transform.GetChild(0).gameObject.SetActive(false);
            }
        }
        if (result==3)
        {
            if (feverCoroutine!=null)
            {
                StopCoroutine(feverCoroutine);
            }
            feverCoroutine = StartCoroutine(FeverCountDown());
        }
    }
    public void FeverBreak()
    {
        if (feverCoroutine!=null)
        {
            StopCoroutine(feverCoroutine);
        }
        feverPowerRoot.SetActive(false);
    }

    /// <summary>
    /// Stays lit until 3 s before FeverTimeDuring runs out, then blinks off and on every half
    /// second three times and hides. With a 10 s duration, for example, it waits 7 s, blinks from 7
    /// s to 10 s, then hides.
    /// </summary>
    IEnumerator FeverCountDown()
    {
        float during = SingletonConfigInResource<GameConfig>.Instance.FeverTimeDuring;
        float t = 3;
        yield return new WaitForSeconds(during-t);
        while (t>0)
        {
            t--;
            feverPowerRoot.SetActive(false);
            yield return new WaitForSeconds(0.5f);
            feverPowerRoot.SetActive(true);
            yield return new WaitForSeconds(0.5f);
        }
        feverPowerRoot.SetActive(false);
    }
    private void OnDestroy()
    {
        SingleMono<GameManager>.Instance.FeverPowerAdded -= Instance_FeverPowerAdded;
    }




    public void ShowClear()
    {
        clearInfo.Play("Process");
    }

    public override void Show(int effectIndex)
    {
        base.Show(effectIndex);
        // Stopping all coroutines also kills the fever and tool timers, so the tools end with them.
        StopAllCoroutines();
        ToolDoubleBreak();
        ToolMoneyBreak();
        // Each time the window opens, the tutorial restarts, but it returns at once when
        // newPlayerHelpFin is already set. Counts are redrawn from the save and every tool button
        // becomes interactable again.
        newPlayerHelpC=StartCoroutine(NewPlayerHelp());

        FreshToolItemCount();
        foreach (var item in ToolItemButtons)
        {
            item.interactable = true;
        }

    }

    /// <summary>
    /// Ends the tutorial early. It stops the coroutine, passes the level, grants one of each tool,
    /// releases both player locks, saves newPlayerHelpFin, and restores the UI. It also sets
    /// timeScale back to 1, because the tutorial stops time during its double and money steps.
    /// </summary>
    public void SkinNewPlayerHelp()
    {
        if (newPlayerHelpC!=null)
        {
            StopCoroutine(newPlayerHelpC);
        }
     
        SingleMono<GameManager>.Instance.LevelPass();
        CloseInfo();
        SaveData2 sd = SingleMono<GameManager>.Instance.saveData;
        Player player = SingleMono<Player>.Instance;
        int[] package = sd.ToolItemPackage;
        for (int i = 0; i < package.Length; i++)
        {
            package[i] = 1;
        }
        FreshToolItemCount();
        player.roLock.Remove(this);
        player.touchLock.Remove(this);

        sd.newPlayerHelpFin = true;
        sd.Save();
        Tap.SetActive(false);
        skinArea.SetActive(false);
        MaskImg.gameObject.SetActive(false);
        packageToggle.interactable = true;
        foreach (var item in ToolItemButtons)
        {
            item.targetGraphic.raycastTarget = true;
        }
        Time.timeScale = 1;
        OpenButtonEnabled();
        
    }
    private void OnDisable()
    {
        Debug.LogError("DD");
    }

    /// <summary>
    /// Button.onClick.Invoke still runs listeners while the Button component is disabled, and the
    /// tutorial steps depend on that to fire tools while the player cannot tap them.
    /// </summary>
    void CloseButtonEnabled()
    {
        feverButton.enabled = false;
        clearButton.enabled = false;
        destroyButton.enabled = false;
        doubleButton.enabled = false;
        moneyButton.enabled = false;
    }
    void OpenButtonEnabled()
    {
        feverButton.enabled = true;
        clearButton.enabled = true;
        destroyButton.enabled = true;
        doubleButton.enabled = true;
        moneyButton.enabled = true;
    }




    /// <summary>
    /// Runs the tutorial script. It resets its UI and returns at once if the help is done.
    /// Otherwise it locks touch, waits 2 s, and then checks the arm every frame, letting a tap
    /// through only while the arm is aligned, until two taps are counted. After that it walks
    /// through the tools with WaitTouch prompts between map passes, and finally grants one of each
    /// tool and saves newPlayerHelpFin.
    /// </summary>
    IEnumerator NewPlayerHelp()
    {
        skinArea.SetActive(false);
        Tap.SetActive(false); 
        infoText.enabled = false;
        
        MaskImg.gameObject.SetActive(false);
        SaveData2 sd= SingleMono<GameManager>.Instance.saveData;
        if (sd.newPlayerHelpFin)
        {
            yield break;
        }
        Tap.SetActive(false);
        // Invoking onValueChanged runs the toggle's listeners with false without changing its
        // isOn.
        packageToggle.onValueChanged.Invoke(false);
        skinArea.SetActive(true);
        packageToggle.interactable = false;
        foreach (var item in ToolItemButtons)
        {
            item.targetGraphic.raycastTarget = false;
        }

       
       
 
        Player player = SingleMono<Player>.Instance;

        player.touchLock.Add(this);

        yield return new WaitForSeconds(2);

        do
        {
            yield return null;
            
            // When the arm is aligned and fewer than 2 taps are counted, touch unlocks, rotation
            // locks once and Tap appears; OnTouch then counts the tap and drops the rotation lock,
            // so staying aligned re-arms it. When the arm is misaligned, touch is locked again.
            if (Vector3.Angle(PlayerDir(),newPlayerHelpLockDir)<5&&touchCount<2)
            {
                player.touchLock.Remove(this);
                if (!player.roLock.Contains(this))
                {
                    player.roLock.Add(this);
                    Tap.SetActive(true);
                }
            }
            else
            {
                if (!player.touchLock.Contains(this))
                {
                    player.touchLock.Add(this);
                }
            }


        } while (touchCount<2);
        yield return StartCoroutine(WaitPassMap());


        packageToggle.onValueChanged.Invoke(false);
        NewPlayerShowInfo("接下来，你将了解到道具的功能,点击打开背包");
        yield return StartCoroutine(WaitTouch(()=> {

            packageToggle.onValueChanged.Invoke(true);

        }, "toOpenPackage"));
        CloseInfo();
        // The tool buttons stay disabled from here to the end of the script, so tools fire only
        // from the scripted steps.
        CloseButtonEnabled();
        yield return new WaitForSeconds(1.5f);

        NewPlayerShowInfo("面对障碍，你可以使用破坏道具");
        yield return StartCoroutine(WaitTouch(() => {

            destroyButton.onClick.Invoke();

        }, "toTapDestroy"));
        CloseInfo();

        yield return new WaitForSeconds(0.5f);
        NewPlayerShowInfo("清除道具可以帮助你割除剩余的杂草");
        yield return StartCoroutine(WaitTouch(() => {

            clearButton.onClick.Invoke();
        }, "toTapClear"));
        CloseInfo();

        yield return StartCoroutine(WaitPassMap());

        NewPlayerShowInfo("强化道具会加强你的齿轮，它会变得更长更快，甚至可以破坏障碍;\r\n你也可以收集地图上的花来得到这个强化");
        yield return StartCoroutine(WaitTouch(() => {

            feverButton.onClick.Invoke();
        }, "toTapFever"));
        CloseInfo();
        yield return new WaitForSeconds(2f);

        // Time stops for the double and money steps. WaitTouch waits frame by frame, so it still
        // completes, and timeScale returns to 1 before the next timed wait.
        Time.timeScale = 0;
        NewPlayerShowInfo("双倍得分可以帮助你获得更高得分数");
        yield return StartCoroutine(WaitTouch(() => {

            doubleButton.onClick.Invoke();
        }, "toTapDouble", false));

        NewPlayerShowInfo("在合适得时机使用金币道具可以赚到更多得金币");
        yield return StartCoroutine(WaitTouch(() => {

            moneyButton.onClick.Invoke();
        }, "toTapMoney", false));

        NewPlayerShowInfo("现在,将剩余的草地全部清除把!\r\n点击继续游戏");
        yield return StartCoroutine(WaitTouch(() => {

        }, "toTapContiue", true));
        CloseInfo();

        player.roLock.Remove(this);
        player.touchLock.Remove(this);
        Time.timeScale = 1;
        // Passing true re-locks touch once the next map is entered, so the closing message is read
        // without play input.
        yield return StartCoroutine(WaitPassMap(true));

        NewPlayerShowInfo("我们会赠送你每种道具各1个，你也可以使用金币购买他们，接下来就继续你的割草作战把.\r\n点击继续游戏");

        OpenButtonEnabled();
        yield return StartCoroutine(WaitTouch(() => {

        }, "toTapContiue", true));

        CloseInfo();

        // Performs the same grant, unlock and save as SkinNewPlayerHelp.
        int[] package = sd.ToolItemPackage;
        for (int i = 0; i < package.Length; i++)
        {
            package[i] = 1;
        }
        FreshToolItemCount();
     
        player.roLock.Remove(this);
        player.touchLock.Remove(this);

        sd.newPlayerHelpFin = true;
        sd.Save();


        skinArea.SetActive(false);
  
        packageToggle.interactable = true;

        foreach (var item in ToolItemButtons)
        {
            item.targetGraphic.raycastTarget = true;
        }

 
    }
    /// <summary>
    /// Waits until OnMapEnter sets enterMap, then consumes the flag, resets touchCount, adds the
    /// touch lock a frame later if asked, and waits 2 s more. If enterMap was set before this wait
    /// began, it ends the loop at once.
    /// </summary>
    IEnumerator WaitPassMap(bool lockOnEnter=false)
    {
        while (!enterMap)
        {
            yield return null;
        }
        enterMap = false;
        touchCount = 0;
        yield return null;
        if (lockOnEnter)
        {
            Player player = SingleMono<Player>.Instance;
            if (!player.touchLock.Contains(this))
            {
                player.touchLock.Add(this);
            }
        }
        yield return new WaitForSeconds(2);
    }
    /// <summary>
    /// Shows the mask with the animator trigger aniPos and locks rotation. It then waits until
    /// OnFunButtonTouch runs TouchFinFunc and sets the flag, removes the rotation lock, and hides
    /// the mask only when closeMaskFin is true.
    /// </summary>
    IEnumerator WaitTouch(Action TouchFinFunc, string aniPos,bool closeMaskFin=true)
    {
        MaskImg.gameObject.SetActive(true);
        MaskImg.GetComponent<Animator>().SetTrigger(aniPos);
        Player player = SingleMono<Player>.Instance;
        if (!player.roLock.Contains(this))
        {
            player.roLock.Add(this);
        }
        OnFunButtonTouchFunc = TouchFinFunc;
        funButtonTouchFin = false;
        while (!funButtonTouchFin)
        {
            yield return null;
        }
        player.roLock.Remove(this);
        if (closeMaskFin)
        {
            MaskImg.gameObject.SetActive(false);
        }
      
      
    }
    /// <summary>
    /// Expects WaitTouch to have set OnFunButtonTouchFunc. The step's action runs before the flag
    /// releases WaitTouch, and if the delegate is null, Invoke throws a NullReferenceException.
    /// </summary>
    public void OnFunButtonTouch()
    {
        OnFunButtonTouchFunc.Invoke();
        funButtonTouchFin = true;
    }
    /// <summary>
    /// Counts a tap only while this window holds a rotation lock, which happens in the tutorial's
    /// aligned phase or inside WaitTouch, and then releases that lock.
    /// </summary>
    public void OnTouch()
    {
        if (!SingleMono<Player>.Instance.roLock.Contains(this))
        {
            return;
        }
        Tap.SetActive(false);
        
        touchCount++;
        SingleMono<Player>.Instance.roLock.Remove(this);
    }
    public void OnMapEnter()
    {
        enterMap = true;
    }
    [ContextMenu(nameof(NewPlayerShowInfo))]
    void NewPlayerShowInfo()
    {
        NewPlayerShowInfo("Test");
    }


    void NewPlayerShowInfo(string info)
    {
        infoText.enabled = true;
        infoText.text = info;
         
        infoText.GetComponent<Animator>().Play("Show");


    }
 
 
    [ContextMenu("NewPlayerCloseInfo")]
    void CloseInfo()
    {
        infoText.GetComponent<Animator>().Play("Close");
    }


    /// <summary>
    /// Returns the vector from the center end, which is A when aCenter is true and B otherwise, to
    /// the other end.
    /// </summary>
    public Vector3 PlayerDir()
    {
        Player player= SingleMono<Player>.Instance;
        Transform centerTr = player.aCenter ? player.A : player.B;
        return (player.aCenter ? player.B : player.A).position - centerTr.position ;
     }

    void  InitToolItem()
    {
        // The buttons follow ItemType's order, which is also the order of the ToolItemPackage
        // slots.
        ToolItemButtons[(int)ItemType.Fever].onClick.AddListener(ToolFever);
        ToolItemButtons[(int)ItemType.Clear].onClick.AddListener(ToolClear);
        ToolItemButtons[(int)ItemType.Destroy].onClick.AddListener(ToolDestroy);
        ToolItemButtons[(int)ItemType.Double].onClick.AddListener(ToolDouble);
        ToolItemButtons[(int)ItemType.Money].onClick.AddListener(ToolMoney);
        ToolDoubleTimeBar.fillAmount = ToolMoneyTimeBar.fillAmount = 0;
    }
    /// <summary>
    /// Writes each package count onto its button's child Text, so the save array needs at least as
    /// many slots as there are buttons.
    /// </summary>
    void FreshToolItemCount()
    {
        int[] count = SingleMono<GameManager>.Instance.saveData.ToolItemPackage;
        for (int i = 0; i < ToolItemButtons.Length; i++)
        {
            ToolItemButtons[i].GetComponentInChildren<Text>().text = string.Format("{0}", count[i]);
        }
    }

    /// <summary>
    /// Ends the fever gauge and both tool timers together.
    /// </summary>
    public void BreakProcessAll()
    {
        FeverBreak();
        ToolDoubleBreak();
        ToolMoneyBreak();
    }

    /// <summary>
    /// Returns whether the tool may take effect. Before the help is done it always succeeds and
    /// consumes nothing, so the tutorial's scripted clicks cost nothing. With none left, it opens
    /// BuySureUI at the item's unit price and returns false, and a purchase later adds the bought
    /// count to that slot and saves. Otherwise it takes one item, counts it toward the UseToolItem
    /// mission and logs a tool event.
    /// </summary>
    bool ToolItemUse(int itemIndexInPackage)
    {
      
        
        if (!SingleMono<GameManager>.Instance.saveData.newPlayerHelpFin)
        {
            return true;
        }

        SaveData2 sd = SingleMono<GameManager>.Instance.saveData;
        if (sd.ToolItemPackage[itemIndexInPackage] <= 0)
        {
            //数量不足 弹购买提示
            SingleMono<ShowInfo>.Instance.Show("道具不足,");
            // The price stays 999 only when the index matches no ItemType case below.
            int price = 999;
            Action<int> buyFin = (int count) =>
            {
                sd.ToolItemPackage[itemIndexInPackage] += count;
                sd.Save();
                FreshToolItemCount();
                TJGsa.Param p = new TJGsa.Param();
                p.id = "tool_buy";

                switch (itemIndexInPackage)
                {
                    case (int)ItemType.Fever:
                        p.dic["id"] = "strength";
                        break;
                    case (int)ItemType.Clear:
                        p.dic["id"] = "destory";
                        break;
                    case (int)ItemType.Destroy:
                        p.dic["id"] = "remove";
                        break;
                    case (int)ItemType.Double:
                        p.dic["id"] = "double";
                        break;
                    case (int)ItemType.Money:
                        p.dic["id"] = "coin";
                        break;
                    default:
                        break;
                }
                TJGsa.Event(p);

            };
            if (itemIndexInPackage == (int)ItemType.Fever)
            {
                price = 200;
            }
            else if (itemIndexInPackage == (int)ItemType.Clear)
            {
                 price = 250;
            }
                else if (itemIndexInPackage == (int)ItemType.Destroy)
            {
                    price = 100;               
            }
                else if (itemIndexInPackage == (int)ItemType.Double)
            {
                    price = 350;               
            } 
                else if (itemIndexInPackage == (int)ItemType.Money)
            {
                    price = 350;               
            }
            SingleMono<BuySureUI>.Instance.ShowSureUI(price, buyFin);
            return false;
        }
        else
        {
            //扣除道具
            sd.ToolItemPackage[itemIndexInPackage]--;
            FreshToolItemCount();

            SingleMono<GameMissionWindow>.Instance.AddMissionProcess(GameMissionWindow.GameMissionItem.CountType.UseToolItem, 1);
            TJGsa.Param p = new TJGsa.Param();
            p.id = "tool";
            switch (itemIndexInPackage)
            {
                case (int)ItemType.Fever:
                    p.dic["id"] = "strength";
                    break;
                case (int)ItemType.Clear:
                    p.dic["id"] = "destory";
                    break;
                case (int)ItemType.Destroy:
                    p.dic["id"] = "remove";
                    break;
                case (int)ItemType.Double:
                    p.dic["id"] = "double";
                    break;
                case (int)ItemType.Money:
                    p.dic["id"] = "coin";
                    break;
                default:
                    break;
            }
            TJGsa.Event(p);
        }
        return true;
    }

    public void ToolFever()
    {
        
        if (!ToolItemUse((int)ItemType.Fever))
        {
            return;
        }
       SingleMono<Player>.Instance.SwitchToFever();
    }
    public void ToolClear()
    {
        
        // Clear is refused while more than 30% of the current map remains (a LeftPercent of 0.35,
        // for example), but never during the tutorial. The check runs before any item is taken.
        if (SingleMono<MapLoader>.Instance.mapIns[SingleMono<GameManager>.Instance.mapIndexInLevel]
            .GetComponent<MapManager>().LeftPercent()>0.3f&&SingleMono<GameManager>.Instance.saveData.newPlayerHelpFin)
        {
            SingleMono<ShowInfo>.Instance.Show("剩余面积超过30%无法使用!");
            return;
        }
        if (!ToolItemUse((int)ItemType.Clear))
        {
            return;
        }

        GameManager g= SingleMono<GameManager>.Instance;
        SingleMono<MapLoader>.Instance.mapIns[g.mapIndexInLevel].GetComponent<MapManager>().ClearAllGrass();

    }

    public void ToolDestroy()
    {
        GameManager g = SingleMono<GameManager>.Instance;
        // Checks for destroyable stones before ToolItemUse, so no item is spent when there is
        // nothing to destroy.
        if (!SingleMono<MapLoader>.Instance.mapIns[g.mapIndexInLevel].GetComponent<MapManager>().CanDestroyStones())
        {
            SingleMono<ShowInfo>.Instance.Show("没有可摧毁障碍");
            return;
        }
        if (!ToolItemUse((int)ItemType.Destroy))
        {
            return;
        }
        SingleMono<MapLoader>.Instance.mapIns[g.mapIndexInLevel].GetComponent<MapManager>().DestroyStones();

    }


    public void ToolDoubleBreak()
    {
        if (ToolDoubleProcessIns!=null)
        {
            StopCoroutine(ToolDoubleProcessIns);
            ToolDoubleProcessIns = null;
        }
        ToolDoubleTimeBar.transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Using Double while it is active restarts its 15 s bar from full instead of adding time.
    /// </summary>
    public void ToolDouble()
    {
        if (!ToolItemUse((int)ItemType.Double)) return;
        
        if (ToolDoubleProcessIns!=null)
        {
            StopCoroutine(ToolDoubleProcessIns);

        }
        
        ToolDoubleProcessIns=StartCoroutine( ToolItemCountDown(ToolDoubleTimeBar, 15, () =>
        {
            ToolDoubleProcessIns = null;
            ToolDoubleTimeBar.transform.parent.gameObject.SetActive(false);
        }));
    }

    public void ToolMoneyBreak()
    {
        if (ToolMoneyProcessIns != null)
        {
            StopCoroutine(ToolMoneyProcessIns);
            ToolMoneyProcessIns = null;
        }
        ToolMoneyTimeBar.transform.parent.gameObject.SetActive(false);
    }
    public void ToolMoney()
    {
        if (!ToolItemUse((int)ItemType.Money)) return;

        if (ToolMoneyProcessIns != null)
        {
            StopCoroutine(ToolMoneyProcessIns);

        }

        ToolMoneyProcessIns = StartCoroutine(ToolItemCountDown(ToolMoneyTimeBar, 15, () =>
        {
            ToolMoneyProcessIns = null;
            ToolMoneyTimeBar.transform.parent.gameObject.SetActive(false);
        }));
    }
    /// <summary>
    /// Drains the bar from 1 toward 0 over during seconds of scaled time, then calls fin; with 15
    /// s, the fill is 0.5 at 7.5 s. Stopping the coroutine skips fin, so the Break methods clear
    /// the handle and hide the bar themselves.
    /// </summary>
    IEnumerator ToolItemCountDown(Image img, float during,Action fin)
    {

        
        img.transform.parent.gameObject.SetActive(true);
        for (float t = during; t>0;  t-= Time.deltaTime)
        {
            img.fillAmount = t / during;
            yield return null;
        }
        fin();


    }
}
