/*
 * Drives the pre-battle screen, where the player cycles through pooled preview planes, picks
 * items, buys planes or gold, and starts a run. ChangePlane sorts the shown plane into planeState
 * 0 (owned), 1 (trial runs left), 2 (earlier planes still locked) or 3 (buyable), and GoGame acts
 * on that state. Item picks only add to PlayerData.spendMoney or spendGem and to the shared
 * useDaoju list; GoGame takes the pending totals off money and gem when it loads the game, and the
 * ClickDaoju methods hand them back. While PlayerData.guideNo is 3, a scripted dialog adds items
 * for free and item descriptions stay muted.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using PathologicalGames;

public class ReadyController : MonoBehaviour
{

    public GameObject panel_menu;
    public GameObject panel_ready;

    public UIScrollView daojuScrollView;
    /// <summary>
    /// Icons for the selected items, indexes 0-5. An active icon marks its item as already chosen.
    /// </summary>
    public GameObject daoju1, daoju2, daoju3, daoju4, daoju5, daoju6;
    public UIGrid gridDaoju;
    public BoxCollider leftScrollCollider;
    public BoxCollider rightScrollCollider;

    /// <summary>
    /// Two fill effects on the start button. When playFillSprite2 finishes filling, it triggers
    /// ShowStartBg.
    /// </summary>
    public PlayFillSprite playFillSprite1;
    public PlayFillSprite playFillSprite2;
    public GameObject startBg;

    public GameObject panel_dialog;
    /// <summary>
    /// Fetched from panel_dialog in Awake.
    /// </summary>
    private DialogController dialogController;

    public GameObject grayCover;
    public GameObject tipPanel;

    public UILabel moneyLabel;
    public UILabel gemLabel;

    public UISprite startBn;
    /// <summary>
    /// Shows the trial runs left; only the trial state makes it visible.
    /// </summary>
    public UILabel shiwanLabel;


    public UILabel djDesLabel;
    public GameObject djDesPanel;
    public TweenPosition djDesTweenPosition;//label上移
    public TweenAlpha djDesTweenAlpha;  //label淡出效果

    public UILabel buyTipLabel;
    public UISprite buyTipSprite;
    public GameObject buyTipPanel;

    /// <summary>
    /// 购买飞机相关
    /// </summary>
    public GameObject root3;

    //前置飞机未购买界面
    public GameObject notBuy2Panel;
    public UILabel planeName;
    public UILabel lastLabel;

    public GameObject notBuy2Text1;
    public GameObject notBuy2Text2;
    public UISprite text1TargetPlane;
    public UISprite text2PrePlane1;
    public UISprite text2PrePlane2;
    public UISprite text2TargetPlane;
    /// <summary>
    /// GoGame starts the run for states 0 and 1, and opens the unlock panel or the purchase panel
    /// for states 2 and 3.
    /// </summary>
    private int planeState;

    //飞机未购买界面
    public GameObject notBuy3Panel;
    public UILabel name1;
    public UILabel name2;
    public UILabel price;
    public UISprite notBuy3TargetPlane;
    public UISprite notBuy3Price;
    /// <summary>
    /// Trial runs left for the shown plane, read in ChangePlane.
    /// </summary>
    private int shiwanCount;


    //购买确认界面
    public GameObject buyConfirmPanel;
    public UILabel buyConfirmPrice;
    public UILabel buyConfirmGoods;
    public GameObject buyConfirmText1;
    public UISprite buyConfirmText1Price;
    public UISprite buyConfirmText1Goods;
    public GameObject buyConfirmText2;
    public UISprite buyConfirmText2Price;
    public UISprite buyConfirmText2Goods;

    //计费
    public BillingResult billing;

    /// <summary>
    /// Set by the caller before ShowBuyConfirm. When true, BuyYes sends a billing order; when
    /// false, it trades gems for gold.
    /// </summary>
    [HideInInspector]
    public bool rmb;//buyConfirmPanel界面使用的标记

    /// <summary>
    /// Picks one of the four offers in BuyYes. Any other value only refreshes the labels and closes
    /// the panel.
    /// </summary>
    [HideInInspector]
    public int index;//buyConfirmPanel界面使用的标记
    /// <summary>
    /// Used both as label text and as a sprite name in ShowBuyConfirm, so it must also name an
    /// existing sprite; the same holds for buyGoods.
    /// </summary>
    [HideInInspector]
    public string buyPrice;
    [HideInInspector]
    public string buyGoods;

    /// <summary>
    /// Scroll amount for each LeftDaoju or RightDaoju press; the sign sets the direction.
    /// </summary>
    public float daojuScrollDelta = 1f;

    /// <summary>
    /// 文案
    /// </summary>
    private string[] djDescriptions = new string[]{
    "增加恢复组件的掉落几率",
    "增加炸弹的掉落几率",
    "每隔4秒召唤一架碧绿僚机为你作战",
    "召唤一架海蓝僚机在战斗中守护你",
    "冲过前一部分敌人的封锁，并获得满级火力",
    "从最高分的一半开始战斗，并获得满级火力"
    };

    /// <summary>
    /// Index 0 is shown when gold runs short, index 1 when gems run short.
    /// </summary>
    private string[] buyTips = new string[] { "舰长，您的金币不足啦~", "舰长，您的宝石不足啦~" };


    //道具价格
    private int[] djPrices = new int[] { 5000, 5000, 15000, 22500, 25000, 100 };

    //飞机文案
    private string[] lastStrings = new string[]{
    "     使用风翼战机达到50W的分数可以解锁光翼战机哦舰长~",
    "     使用风翼战机达到50W的分数可以解锁剑翼战机哦舰长~",
    "     使用剑翼或光翼战机达到100W的分数可以解锁星翼战机哦舰长~",
    "     使用剑翼或光翼战机达到100W的分数可以解锁花翼战机哦舰长~",
    "     使用星翼或花翼战机达到100W的分数可以解锁幽翼战机哦舰长~"
    };

    //飞机价格
    private string[] plancePrices = new string[]{
    "4元",
    "200宝石",
    "18元",
    "1000宝石",
    "28元"
    };

    /// <summary>
    /// Spawn position for the preview plane.
    /// </summary>
    private Vector3 cachedPos = new Vector3(0, 10f, 0);

    /// <summary>
    /// 敌机的位置
    /// </summary>
    private Vector3 enemyPos = new Vector3(-8, 44f, 0);

    /// <summary>
    /// Prefab names in the Planes pool, indexed by PlayerData.Instance.curPlane.
    /// </summary>
    private string[] playerNames = new string[] { 
        "Player_Wind(Menu)", 
        "Player_Light(Menu)", 
        "Player_Knife(Menu)", 
        "Player_Star(Menu)", 
        "Player_Shadow(Menu)",
        "Player_Ghost(Menu)"
    };
    /// <summary>
    /// Extra prefab that is spawned together with plane 2 and despawned with it.
    /// </summary>
    private string enmeyType1Name = "EnemyType1(Menu)";


    PathologicalGames.SpawnPool playerPool;
    /// <summary>
    /// One slot per plane. Each slot holds the last spawned transform, so HidePlane can return it
    /// to the pool.
    /// </summary>
    private Transform[] planesTrans = new Transform[6];
    private Transform enemyTrans;



    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null while no ready screen exists.
    /// </summary>
    public static ReadyController Instance;

    void Awake()
    {
        Instance = this;

        // Removing the handler before adding it leaves exactly one ShowStartBg subscription, even
        // if one was already attached.
        playFillSprite2.onFillFinish -= ShowStartBg;
        playFillSprite2.onFillFinish += ShowStartBg;


        if (dialogController == null)
        {
            dialogController = panel_dialog.GetComponent<DialogController>();
        }


        Debug.Log("Ready Awake");
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Back();
        }
    }

    void OnDestroy()
    {
        TouchControl.DeleteEvent();

        // Unsubscribes so that playFillSprite2 stops calling into this destroyed controller.
        playFillSprite2.onFillFinish -= ShowStartBg;
        Instance = null;
    }

    void OnApplicationFocus(bool focusStatus)
    {
        // Logging only; it reports whether the current preview plane is still spawned.
        Debug.Log("OnApplicationFocus---" + focusStatus + "-showPlane=" + playerPool.IsSpawned(planesTrans[PlayerData.Instance.curPlane]));
    }

    void OnApplicationPause(bool pauseStatus)
    {
        Debug.Log("OnApplicationPause---" + pauseStatus + "-showPlane=" + playerPool.IsSpawned(planesTrans[PlayerData.Instance.curPlane]));
    }

    /// <summary>
    /// The backdrop stays up for 1.5 s, then HideStartBg resets both fills for the next 5 s cycle.
    /// </summary>
    void ShowStartBg()
    {
        startBg.SetActive(true);
        Invoke("HideStartBg", 1.5f);
    }

    void HideStartBg()
    {
        startBg.SetActive(false);
        playFillSprite1.Reset();
        playFillSprite2.Reset();
    }

    void PlayStartBnFX1()
    {
        playFillSprite1.Play();
    }

    void PlayStartBnFX2()
    {
        playFillSprite2.Play();
    }

    public void GoGame()
    {
        Debug.Log(planeState + "----GoGame");

        // The trial state uses up one trial run and then reaches the final else below, starting
        // the game the same way as an owned plane.
        if (planeState == 1)
        {
            PlayerData.Instance.SetCanGameCount( PlayerData.Instance.curPlane , PlayerData.Instance.GetCanGameCount(PlayerData.Instance.curPlane)-1);
        }
        // Planes 1 and 2 use the one-picture layout; planes 3-5 show two prerequisite plane
        // sprites next to the target.
        if (planeState == 2)
        {
            planeName.text = PlayerData.planeNames[PlayerData.Instance.curPlane];
            // lastStrings has no entry for plane 0, so plane n reads lastStrings[n-1].
            if ( PlayerData.Instance.curPlane != 0)
                lastLabel.text = lastStrings[PlayerData.Instance.curPlane-1];

            switch (PlayerData.Instance.curPlane)
            {
                case 1:
                    notBuy2Text1.SetActive(true);
                    notBuy2Text2.SetActive(false);
                    text1TargetPlane.spriteName = "plane1";
                    
                    break;
                case 2:
                    notBuy2Text1.SetActive(true);
                    notBuy2Text2.SetActive(false);
                    text1TargetPlane.spriteName = "plane2";
                    break;
                case 3:
                    notBuy2Text1.SetActive(false);
                    notBuy2Text2.SetActive(true);
                    text2PrePlane1.spriteName = "plane1";
                    text2PrePlane2.spriteName = "plane2";
                    text2TargetPlane.spriteName = "plane3";
                    break;
                case 4:
                    notBuy2Text1.SetActive(false);
                    notBuy2Text2.SetActive(true);
                    text2PrePlane1.spriteName = "plane1";
                    text2PrePlane2.spriteName = "plane2";
                    text2TargetPlane.spriteName = "plane4";
                    break;
                case 5:
                    notBuy2Text1.SetActive(false);
                    notBuy2Text2.SetActive(true);
                    text2PrePlane1.spriteName = "plane3";
                    text2PrePlane2.spriteName = "plane4";
                    text2TargetPlane.spriteName = "plane5";
                    break;
            }

            root3.SetActive(true);
            notBuy2Panel.SetActive(true);


        }
        else if (planeState == 3)
        {
            name1.text =  PlayerData.planeNames[PlayerData.Instance.curPlane];
            name2.text = PlayerData.planeNames[PlayerData.Instance.curPlane];
            // plancePrices begins at plane 1, so curPlane 3 reads plancePrices[2].
            price.text = plancePrices[PlayerData.Instance.curPlane-1];

            switch (PlayerData.Instance.curPlane)
            {
                case 1:
                    notBuy3TargetPlane.spriteName = "plane1";
                    notBuy3Price.spriteName = "planeprice1";
                    break;
                case 2:
                    notBuy3TargetPlane.spriteName = "plane2";
                    notBuy3Price.spriteName = "planeprice2";
                    break;
                case 3:
                    notBuy3TargetPlane.spriteName = "plane3";
                    notBuy3Price.spriteName = "planeprice3";
                    break;
                case 4:
                    notBuy3TargetPlane.spriteName = "plane4";
                    notBuy3Price.spriteName = "planeprice4";
                    break;
                case 5:
                    notBuy3TargetPlane.spriteName = "plane5";
                    notBuy3Price.spriteName = "planeprice5";
                    break;
            }


            notBuy3Price.MakePixelPerfect();//reset sprite size

            root3.SetActive(true);
            notBuy3Panel.SetActive(true);
          
        }
        else
        {
            // Each total is clamped at zero after the pending costs are taken off. The pending
            // counters are then reset so that the costs are not taken twice.
            PlayerData.money -= PlayerData.spendMoney;
            PlayerData.gem -= PlayerData.spendGem;

            PlayerData.money = PlayerData.money < 0 ? 0 : PlayerData.money;
            PlayerData.gem = PlayerData.gem < 0 ? 0 : PlayerData.gem;

            PlayerData.spendGem = 0;
            PlayerData.spendMoney = 0;

            SceneLoading.TargetSence = "Main";
            Application.LoadLevel("Load");

        }
    }

    public void BuyPlane()
    {
        bool succ = false;

        // Planes 1, 3 and 5 are paid through billing.SendOrder and leave succ false, so
        // BuyPlaneSucc is not called from here. Planes 2 and 4 cost 200 and 1000 gems, which are
        // checked and taken on the spot.
        switch (PlayerData.Instance.curPlane)
        {
            case 1:
                billing.payCode = "PAYCODE_PLACEHOLDER_01";
                billing.SendOrder();
                break;
            case 2:

                if (PlayerData.gem >= 200)
                {
                    PlayerData.Instance.SetPlane(PlayerData.Instance.curPlane);
                    PlayerData.gem -= 200;
                    succ = true;
                }
                else
                {
                    buyTipLabel.text = buyTips[1];
                    buyTipSprite.spriteName = "baoshi";
                    buyTipPanel.SetActive(true);
                }
                break;
            case 3:
                billing.payCode = "PAYCODE_PLACEHOLDER_02";
                billing.SendOrder();
                break;
            case 4:

                if (PlayerData.gem >= 1000)
                {
                    PlayerData.Instance.SetPlane(PlayerData.Instance.curPlane);
                    PlayerData.gem -= 1000;
                    succ = true;
                }
                else
                {
                    buyTipLabel.text = buyTips[1];
                    buyTipSprite.spriteName = "baoshi";
                    buyTipPanel.SetActive(true);
                }
                break;
            case 5:
                billing.payCode = "PAYCODE_PLACEHOLDER_03";
                billing.SendOrder();
                break;
        }

        // The purchase panel closes whatever the outcome, a gem shortfall included.
        notBuy3Panel.SetActive(false);

        if (succ)
        {
            BuyPlaneSucc();
        }
    }
    
    public void BuyPlaneSucc()
    {
        // Refreshes the currency labels and marks the shown plane as owned, so the start button
        // and GoGame treat it as playable.
        UpdateMoney();
        startBn.spriteName = "startbn";
        planeState = 0;
    }

    public void Back()
    {

        panel_ready.SetActive(false);
        panel_menu.SetActive(true);

        // The next opening of the ready screen starts from plane 0.
        PlayerData.Instance.curPlane = 0;
    }

    public void ShowBuyConfirm()
    {
        buyConfirmPrice.text = buyPrice;
        buyConfirmGoods.text = buyGoods;

        // rmb picks the second layout. Whichever layout is shown gets buyPrice and buyGoods as
        // sprite names, and MakePixelPerfect resizes them.
        if (rmb)
        {
            buyConfirmText1.SetActive(false);
            buyConfirmText2.SetActive(true);

            buyConfirmText2Price.spriteName = buyPrice;
            buyConfirmText2Price.MakePixelPerfect();//reset sprite size

            buyConfirmText2Goods.spriteName = buyGoods;
            buyConfirmText2Goods.MakePixelPerfect();//reset sprite size
        }
        else
        {
            buyConfirmText1.SetActive(true);
            buyConfirmText2.SetActive(false);
            buyConfirmText1Price.spriteName = buyPrice;
            buyConfirmText1Price.MakePixelPerfect();//reset sprite size

            buyConfirmText1Goods.spriteName = buyGoods;
            buyConfirmText1Goods.MakePixelPerfect();//reset sprite size
        }


        buyConfirmPanel.SetActive(true);
    }

    public void BuyYes()
    {
        // Each offer is either a billing order (rmb) or a direct trade of 25, 50, 250 or 500 gems
        // for 16500, 37500, 198000 or 412500 gold. A gem shortfall shows the gem tip and changes
        // nothing.
        switch (index)
        {
            case 0:
                if (rmb)
                {
                    billing.payCode = "PAYCODE_PLACEHOLDER_08";
                    billing.SendReOrder();

                }
                else
                {
                    if (PlayerData.gem >= 25)
                    {
                        PlayerData.money += 16500;
                        PlayerData.gem -= 25;
                    }
                    else
                    {
                        buyTipLabel.text = buyTips[1];
                        buyTipSprite.spriteName = "baoshi";
                        buyTipPanel.SetActive(true);
                    }
                }


                break;
            case 1:
                if (rmb)
                {
                    billing.payCode = "PAYCODE_PLACEHOLDER_09";
                    billing.SendReOrder();
                }
                else
                {
                    if (PlayerData.gem >= 50)
                    {
                        PlayerData.money += 37500;
                        PlayerData.gem -= 50;
                    }
                    else
                    {
                        buyTipLabel.text = buyTips[1];
                        buyTipSprite.spriteName = "baoshi";
                        buyTipPanel.SetActive(true);
                    }
                }

                break;
            case 2:
                if (rmb)
                {
                    billing.payCode = "PAYCODE_PLACEHOLDER_10";
                    billing.SendReOrder();
                }
                else
                {
                    if (PlayerData.gem >= 250)
                    {
                        PlayerData.money += 198000;
                        PlayerData.gem -= 250;
                    }
                    else
                    {
                        buyTipLabel.text = buyTips[1];
                        buyTipSprite.spriteName = "baoshi";
                        buyTipPanel.SetActive(true);
                    }
                }

                break;
            case 3:
                if (rmb)
                {

                    billing.payCode = "PAYCODE_PLACEHOLDER_11";
                    billing.SendReOrder();
                }
                else
                {
                    if (PlayerData.gem >= 500)
                    {
                        PlayerData.money += 412500;
                        PlayerData.gem -= 500;
                    }
                    else
                    {
                        buyTipLabel.text = buyTips[1];
                        buyTipSprite.spriteName = "baoshi";
                        buyTipPanel.SetActive(true);
                    }
                }

                break;


        }

        // Runs for every index, even when nothing was bought.
        UpdateMoney();
        buyConfirmPanel.SetActive(false);
    }

    public void LeftPlane()
    {

        if (PlayerData.Instance.curPlane > 0)
        {
            // The old plane is hidden before curPlane changes, because HidePlane looks its
            // transform up by index. From plane 0 the choice wraps to the last plane, so planeNum
            // 6 gives plane 5.
            HidePlane(PlayerData.Instance.curPlane);
            PlayerData.Instance.curPlane--;
            ShowPlane(PlayerData.Instance.curPlane);
        }
        else
        {
            HidePlane(PlayerData.Instance.curPlane);
            PlayerData.Instance.curPlane = PlayerData.Instance.planeNum - 1;
            ShowPlane(PlayerData.Instance.curPlane);
        }

    }

    private void ChangePlane()
    {
        // Hidden first, so that only the trial state shows the counter.
        shiwanLabel.gameObject.SetActive(false);
        // A GetPlane result of 1 means the plane is owned. Otherwise the trial runs left decide
        // between the trial, locked and buyable states.
        if (PlayerData.Instance.GetPlane(PlayerData.Instance.curPlane) == 1)
        {
            startBn.spriteName = "startbn";
            planeState = 0;
        }
        else
        {
            shiwanCount = PlayerData.Instance.GetCanGameCount(PlayerData.Instance.curPlane);
            if (shiwanCount > 0)
            {
                startBn.spriteName = "shiwwan";
                shiwanLabel.gameObject.SetActive(true);
                shiwanLabel.text = shiwanCount.ToString();
                planeState = 1;
            }
            else
            {
                startBn.spriteName = "buybn";
                // A GetCanBuyPlane result of 0 means the plane cannot be bought yet.
                if (PlayerData.Instance.GetCanBuyPlane(PlayerData.Instance.curPlane) == 0)
                    planeState = 2;//前置飞机界面
                else
                    planeState = 3;//飞机未购买界面
            }
        }
    }
    public void RightPlane()
    {
        if (PlayerData.Instance.curPlane < PlayerData.Instance.planeNum - 1)
        {
            HidePlane(PlayerData.Instance.curPlane);
            PlayerData.Instance.curPlane++;
            ShowPlane(PlayerData.Instance.curPlane);
        }
        else
        {
            // Past the last plane the choice wraps back to plane 0.
            HidePlane(PlayerData.Instance.curPlane);
            PlayerData.Instance.curPlane = 0;
            ShowPlane(PlayerData.Instance.curPlane);
        }
    }

    public void LeftDaoju()
    {
        daojuScrollView.Scroll(-daojuScrollDelta);
    }

    public void RightDaoju()
    {
        daojuScrollView.Scroll(daojuScrollDelta);
    }

    /// <summary>
    /// Each of the six icons follows whether its index is in useDaoju, so items chosen earlier show
    /// as selected again.
    /// </summary>
    void OnEnable()
    {
        //setting daoju
        if (PlayerData.Instance.useDaoju.Contains(0))
        {
            daoju1.SetActive(true);
        }
        else
        {
            daoju1.SetActive(false);
        }

        if (PlayerData.Instance.useDaoju.Contains(1))
        {
            daoju2.SetActive(true);
        }
        else
        {
            daoju2.SetActive(false);
        }

        if (PlayerData.Instance.useDaoju.Contains(2))
        {
            daoju3.SetActive(true);
        }
        else
        {
            daoju3.SetActive(false);
        }
        if (PlayerData.Instance.useDaoju.Contains(3))
        {
            daoju4.SetActive(true);
        }
        else
        {
            daoju4.SetActive(false);
        }
        if (PlayerData.Instance.useDaoju.Contains(4))
        {
            daoju5.SetActive(true);
        }
        else
        {
            daoju5.SetActive(false);
        }

        if (PlayerData.Instance.useDaoju.Contains(5))
        {
            daoju6.SetActive(true);
        }
        else
        {
            daoju6.SetActive(false);
        }

        // Lays the grid out again after the icons change visibility.
        gridDaoju.Reposition();

        //show plane
        ShowPlane(PlayerData.Instance.curPlane);


        //update start bn
        ChangePlane();

        // Guide step: with guideNo 3 and dialogNo 10 the dialog plays, and DialogFinish moves it
        // on.
        if (PlayerData.guideNo == 3 && PlayerData.Instance.dialogNo == 10)
        {
            panel_dialog.SetActive(true);
            dialogController.onFinish -= DialogFinish;
            dialogController.onFinish += DialogFinish;
            dialogController.Play();
        }


        // The two fill effects repeat every 5 s, with the second starting 0.5 s after the first.
        // IsInvoking keeps a second schedule from stacking on top.
        if (!IsInvoking("PlayStartBnFX1"))
            InvokeRepeating("PlayStartBnFX1", 0f, 5.0f);
        if (!IsInvoking("PlayStartBnFX2"))
            InvokeRepeating("PlayStartBnFX2", 0.5f, 5.0f);

        UpdateMoney();
        // Pending spend starts at zero on each visit.
        PlayerData.spendGem = 0;
        PlayerData.spendMoney = 0;

        root3.SetActive(true);

        Debug.Log("Ready--OnEnable");
    }

    void OnDisable()
    {
        // Sends the shown plane back to the pool while the screen is hidden.
        HidePlane(PlayerData.Instance.curPlane);

        if (IsInvoking("PlayStartBnFX1"))
            CancelInvoke("PlayStartBnFX1");
        if (IsInvoking("PlayStartBnFX2"))
            CancelInvoke("PlayStartBnFX2");

        // Leaving during the guide detaches the dialog handler and hides the tip overlay.
        if (PlayerData.guideNo == 3)
        {
            dialogController.onFinish -= DialogFinish;
            ShowTip(false);
        }

        // OnDisable also runs when the scene unloads, and by then these objects may already be
        // destroyed.
        if (djDesPanel != null)
        {
            djDesPanel.SetActive(false);
        }

        if (buyTipPanel != null)
        {
            buyTipPanel.SetActive(false);
        }

        if (root3 != null)
        {
            root3.SetActive(false);
        }

        if ( notBuy2Panel != null)
        {
            notBuy2Panel.SetActive(false);
        }

        if (notBuy3Panel != null)
        {
            notBuy3Panel.SetActive(false);
        }


        Debug.Log("Ready--OnDisable");
    }


    private void ShowTip(bool show)
    {
        grayCover.SetActive(show);
        tipPanel.SetActive(show);

        // Opening the tip during the guide adds items 1-5 for free, because Daoju1 to Daoju5 skip
        // both the price check and the charge while guideNo is 3.
        if (show)
        {
            Daoju1();
            Daoju2();
            Daoju3();
            Daoju4();
            Daoju5();
        }
    }

    public void HideTip()
    {
        ShowTip(false);
    }

    public void UpdateMoney()
    {
        // Shows the full totals; pending item spend is only taken off in GoGame.
        moneyLabel.text = PlayerData.money.ToString();
        gemLabel.text = PlayerData.gem.ToString();
    }

    private void DialogFinish()
    {
        // Counts finished dialogs. Reaching 11 in guide 3 grants plane 1 three trial runs,
        // refreshes the start button and opens the tip.
        PlayerData.Instance.dialogNo += 1;

        if (PlayerData.guideNo == 3 && PlayerData.Instance.dialogNo == 11)
        {
            PlayerData.Instance.SetCanGameCount(1, 3); 
            ChangePlane();
            ShowTip(true);
        }
    }

    private void ShowPlane(int index)
    {
        Debug.Log("ShowPlane--" + index);
        // The pool is looked up on first use.
        if (playerPool == null)
        {
            playerPool = PoolManager.Pools["Planes"];
        }

        // The transform is stored so HidePlane can find it by the same index.
        planesTrans[index] = playerPool.Spawn(playerPool.prefabs[playerNames[index]]);
        planesTrans[index].position = cachedPos;


        // The preview for plane 2 also needs an enemy prefab, which HidePlane removes again.
        if (index == 2)
        {
            enemyTrans = playerPool.Spawn(playerPool.prefabs[enmeyType1Name]);
        }
        // Every plane change refreshes planeState and the start button.
        ChangePlane();

    }

    private void HidePlane(int index)
    {
        Debug.Log("HidePlane--" + index);
        // IsSpawned keeps HidePlane from returning an instance that is not out of the pool.
        if (playerPool.IsSpawned(planesTrans[index]))
        {
            playerPool.Despawn(planesTrans[index]);
        }


        if (index == 2)
        {
            if (playerPool.IsSpawned(enemyTrans))
            {
                playerPool.Despawn(enemyTrans);
            }
        }

    }

    public void TipLabelPlayOver()
    {
        //when label tween over
        djDesPanel.SetActive(false);
    }

    private void PlayTipLabel()
    {
        //reset position and alpha.
        djDesPanel.SetActive(true);

        // Both tweens restart from their start values, so repeated taps play the rise and fade
        // again from the beginning.
        djDesTweenPosition.ResetToBeginning();
        djDesTweenPosition.Play();

        djDesTweenAlpha.ResetToBeginning();
        djDesTweenAlpha.Play();

    }

    public void Press1()
    {
        Debug.Log("Press1");

        // Item descriptions are off during guide 3.
        if (PlayerData.guideNo == 3)
        {
            return;
        }

        djDesLabel.text = djDescriptions[0];
        PlayTipLabel();


    }
    /// <summary>
    /// Works like Press1 for the second item; Press3 to Press6 do the same for indexes 2-5.
    /// </summary>
    public void Press2()
    {
        if (PlayerData.guideNo == 3)
        {
            return;
        }


        djDesLabel.text = djDescriptions[1];
        PlayTipLabel();
    }
    public void Press3()
    {
        if (PlayerData.guideNo == 3)
        {
            return;
        }



        djDesLabel.text = djDescriptions[2];
        PlayTipLabel();
    }
    public void Press4()
    {
        if (PlayerData.guideNo == 3)
        {
            return;
        }



        djDesLabel.text = djDescriptions[3];
        PlayTipLabel();
    }
    public void Press5()
    {
        if (PlayerData.guideNo == 3)
        {
            return;
        }



        djDesLabel.text = djDescriptions[4];
        PlayTipLabel();
    }
    public void Press6()
    {
        if (PlayerData.guideNo == 3)
        {
            return;
        }


        djDesLabel.text = djDescriptions[5];
        PlayTipLabel();
    }
    public void Daoju1()
    {
        if (PlayerData.guideNo != 3)
        {
            // Affordability counts the gold already pending. With money 9000 and 5000 pending,
            // 4000 is left, below the 5000 price, so the gold tip is shown and nothing is added.
            if (PlayerData.money - PlayerData.spendMoney < djPrices[0])
            {
                buyTipLabel.text = buyTips[0];
                buyTipSprite.spriteName = "jinbi";
                buyTipPanel.SetActive(true);
                return;
            }

        }

        // If the icon is already shown, the item is already chosen, so a repeat tap neither
        // charges again nor adds a second copy to useDaoju.
        if (daoju1.activeSelf == false)
        {
            // Free during the guide.
            PlayerData.spendMoney += PlayerData.guideNo != 3 ? djPrices[0] : 0;
            daoju1.SetActive(true);
            PlayerData.Instance.useDaoju.Add(0);
        }

        gridDaoju.Reposition();
    }

    /// <summary>
    /// Daoju2 to Daoju5 repeat Daoju1's flow for item indexes 1-4 and their prices.
    /// </summary>
    public void Daoju2()
    {
        if (PlayerData.guideNo != 3)
        {
            if (PlayerData.money - PlayerData.spendMoney < djPrices[1])
            {
                buyTipLabel.text = buyTips[0];
                buyTipSprite.spriteName = "jinbi";
                buyTipPanel.SetActive(true);
                return;
            }
        }

        if (daoju2.activeSelf == false)
        {
            PlayerData.spendMoney += PlayerData.guideNo != 3 ? djPrices[1] : 0;
            daoju2.SetActive(true);
            PlayerData.Instance.useDaoju.Add(1);
        }

        gridDaoju.Reposition();
    }

    public void Daoju3()
    {
        if (PlayerData.guideNo != 3)
        {
            if (PlayerData.money - PlayerData.spendMoney < djPrices[2])
            {
                buyTipLabel.text = buyTips[0];
                buyTipSprite.spriteName = "jinbi";
                buyTipPanel.SetActive(true);
                return;
            }
        }
        if (daoju3.activeSelf == false)
        {
            PlayerData.spendMoney += PlayerData.guideNo != 3 ? djPrices[2] : 0;
            daoju3.SetActive(true);
            PlayerData.Instance.useDaoju.Add(2);
        }

        gridDaoju.Reposition();
    }

    public void Daoju4()
    {
        if (PlayerData.guideNo != 3)
        {
            if (PlayerData.money - PlayerData.spendMoney < djPrices[3])
            {
                buyTipLabel.text = buyTips[0];
                buyTipSprite.spriteName = "jinbi";
                buyTipPanel.SetActive(true);
                return;
            }
        }
        if (daoju4.activeSelf == false)
        {
            PlayerData.spendMoney += PlayerData.guideNo != 3 ? djPrices[3] : 0;
            daoju4.SetActive(true);
            PlayerData.Instance.useDaoju.Add(3);
        }

        gridDaoju.Reposition();
    }

    public void Daoju5()
    {
        if (PlayerData.guideNo != 3)
        {
            if (PlayerData.money - PlayerData.spendMoney < djPrices[4])
            {
                buyTipLabel.text = buyTips[0];
                buyTipSprite.spriteName = "jinbi";
                buyTipPanel.SetActive(true);
                return;
            }
        }
        if (daoju5.activeSelf == false)
        {
            PlayerData.spendMoney += PlayerData.guideNo != 3 ? djPrices[4] : 0;
            daoju5.SetActive(true);
            PlayerData.Instance.useDaoju.Add(4);
        }


        gridDaoju.Reposition();
    }

    public void Daoju6()
    {
        if (PlayerData.guideNo != 3)
        {
            // The sixth item is priced in gems and checked against gem minus the pending spendGem.
            if (PlayerData.gem - PlayerData.spendGem < djPrices[5])
            {

                buyTipLabel.text = buyTips[1];
                buyTipSprite.spriteName = "baoshi";
                buyTipPanel.SetActive(true);
                return;
            }
        }
        if (daoju6.activeSelf == false)
        {
            PlayerData.spendGem += djPrices[5];
            daoju6.SetActive(true);
            PlayerData.Instance.useDaoju.Add(5);
        }


        gridDaoju.Reposition();
    }

    public void ClickDaoju1()
    {
        if (PlayerData.guideNo != 3)
        {

            // Refunds the pending charge added by Daoju1. During the guide nothing was charged, so
            // nothing is refunded.
            PlayerData.spendMoney -= djPrices[0];
        }


        daoju1.SetActive(false);
        PlayerData.Instance.useDaoju.Remove(0);

        gridDaoju.Reposition();
    }

    /// <summary>
    /// ClickDaoju2 to ClickDaoju6 undo the matching Daoju method in the same way; ClickDaoju6
    /// refunds gems instead of gold.
    /// </summary>
    public void ClickDaoju2()
    {
        if (PlayerData.guideNo != 3)
        {

            PlayerData.spendMoney -= djPrices[1];
        }

        daoju2.SetActive(false);
        PlayerData.Instance.useDaoju.Remove(1);

        gridDaoju.Reposition();
    }

    public void ClickDaoju3()
    {
        if (PlayerData.guideNo != 3)
        {

            PlayerData.spendMoney -= djPrices[2];
        }
        daoju3.SetActive(false);
        PlayerData.Instance.useDaoju.Remove(2);

        gridDaoju.Reposition();
    }

    public void ClickDaoju4()
    {
        if (PlayerData.guideNo != 3)
        {

            PlayerData.spendMoney -= djPrices[3];
        }
        daoju4.SetActive(false);
        PlayerData.Instance.useDaoju.Remove(3);

        gridDaoju.Reposition();
    }

    public void ClickDaoju5()
    {
        if (PlayerData.guideNo != 3)
        {

            PlayerData.spendMoney -= djPrices[4];
        }
        daoju5.SetActive(false);
        PlayerData.Instance.useDaoju.Remove(4);

        gridDaoju.Reposition();
    }

    public void ClickDaoju6()
    {
        if (PlayerData.guideNo != 3)
        {

            PlayerData.spendGem -= djPrices[5];
        }
        daoju6.SetActive(false);
        PlayerData.Instance.useDaoju.Remove(5);

        gridDaoju.Reposition();
    }


}
