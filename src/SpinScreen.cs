/*
 * Runs a prize wheel over the gameplay board. OnEnable picks the free (blue) or paid (pink) wheel
 * depending on whether PaidSpinEndTime is stored, draws the winning segment from a weighted table,
 * and starts the spin 0.5 s later. The wheel speeds up, then loops until a stop press sets
 * isSpinStop. The loop's per-frame update then waits for one of four angle windows and launches an
 * eased tween that lands on the drawn segment. When that tween ends, OpenRewardScreen spawns
 * Spin_Reward with the prize in its tag, and OnDisable later resumes play or returns to Rescue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LannoLin.Controllers;
using DG.Tweening;
using UnityEngine.UI;
using System;

public class SpinScreen : MonoBehaviour {

    public Transform MainSpin;
    public Transform CloseBtn;
    private Transform StopBtn;
    private Transform ActiveSpin;

    private float tempRotate;
    private float inRotate = -3;
    /// <summary>
    /// Set by an accepted stop press. The looping tween's update polls it and clears it as soon as
    /// the stopping tween is launched, so a press triggers at most one stop.
    /// </summary>
    private bool isSpinStop;
    private bool isSpinStart;
    /// <summary>
    /// Segment number drawn in ReadDailySpinData before the wheel moves. The final tween lands on
    /// it, and the child with this number supplies the reward label.
    /// </summary>
    private int ResultPower;
    /// <summary>
    /// Extra turn for the drawn segment, at 45 degrees per segment above 1. Segment 1 uses 360
    /// instead of 0, so segment 6 gives 225 and segment 1 a full turn.
    /// </summary>
    private float zvalue;
    /// <summary>
    /// Weighted pool holding one entry per unit of weight; it is filled and emptied inside
    /// ReadDailySpinData.
    /// </summary>
    private List<int> DailySpinPower_lst;
    /// <summary>
    /// Ease of the final stopping tween, assigned in the Inspector.
    /// </summary>
    public AnimationCurve SmoothSpinWheel;
    /// <summary>
    /// Coin price of a paid stop, overwritten from remote config on every enable.
    /// </summary>
    private int coinsforSpin = 10;
    private bool isFreeSpin;
    /// <summary>
    /// True once the reward screen has been spawned; OnDisable then resumes play instead of
    /// reopening Rescue.
    /// </summary>
    private bool isSpinRewardClamed;
    /// <summary>
    /// Extra seconds for the stopping tween. It starts at 4*zvalue/360, one second per 90 degrees
    /// of zvalue, and each stop window then shifts it.
    /// </summary>
    private float _time;
    private bool isOpenShopScreen;

    private void OnEnable()
    {
        FirebaseController.analytics.LogScreenName(ScreenName.spin_screen.ToString());
        coinsforSpin = FirebaseController.remoteConfig.spin_purchase_coin;
        // No stored cooldown end means the free spin is available: blue wheel and free stop
        // button. Otherwise the pink wheel and the paid stop button are shown, both labels
        // carrying coinsforSpin.
        if (PlayerPrefs.HasKey("PaidSpinEndTime") == false)
        {
            ActiveSpin = MainSpin.Find("BlueSpin");
            ActiveSpin.gameObject.SetActive(true);
            MainSpin.Find("PinkSpin").gameObject.SetActive(false);

            StopBtn = MainSpin.parent.Find("btn-FreeStop");
            StopBtn.gameObject.SetActive(true);
            MainSpin.parent.Find("btn-PaidStop").gameObject.SetActive(false);
            isFreeSpin = true;
        }
        else
        {
            ActiveSpin = MainSpin.Find("PinkSpin");
            ActiveSpin.gameObject.SetActive(true);
            MainSpin.Find("BlueSpin").gameObject.SetActive(false);

            StopBtn = MainSpin.parent.Find("btn-PaidStop");
            StopBtn.Find("Gray_Stop/Reward-Panel/Text").GetComponent<Text>().text = coinsforSpin.ToString();
            StopBtn.Find("Green-Stop/Reward-Panel/Text").GetComponent<Text>().text = coinsforSpin.ToString();
            StopBtn.gameObject.SetActive(true);
            MainSpin.parent.Find("btn-FreeStop").gameObject.SetActive(false);
            transform.Find("btn-gems").gameObject.SetActive(true);
            isFreeSpin = false;
        }

        DailySpinPower_lst = new List<int>();
        // Without FisrtSpin the table is "6-100", so the first spin always lands on segment 6.
        // Later tables have weights summing to 100; on the paid wheel, for example, segments 2 and
        // 8 each get 30.
        if (PlayerPrefs.HasKey("FisrtSpin") == false)
        {
            StartCoroutine(ReadDailySpinData("6-100"));
        }
        else
        {
            if (isFreeSpin)
            {
                StartCoroutine(ReadDailySpinData("1-12/2-13/3-13/4-10/5-12/6-15/7-13/8-12"));
           
            }
            else
            {
                StartCoroutine(ReadDailySpinData("1-2/2-30/3-1/4-10/5-1/6-25/7-1/8-30"));
            }
        }
       

        MainSpin.Find("Central/Spins_lights/move").gameObject.SetActive(false);
        MainSpin.Find("Central/Spins_lights/blink").gameObject.SetActive(true);
        if (GamePlay.instance != null)
        {
            // The board's block root stays hidden while the wheel is up and is shown again in
            // OnDisable.
            GamePlay.instance.transform.Find("Board/_BlockRoot").gameObject.SetActive(false);
        }

        // Stop stays gray until the loop phase finishes its first step. The draw has already
        // happened, since a coroutine runs up to its first yield inside StartCoroutine.
        SetStopButtonStatus(false);
        Invoke("OnStartSpin", 0.5f);
    }
    /// <summary>
    /// With a claimed reward, the game-over flags are reset and play resumes with the power panel.
    /// Otherwise, unless the shop took over, Rescue reopens with input blocked for 0.5 s.
    /// </summary>
    private void OnDisable()
    {
        GameUIController.instance.isSidePanelOpen = false;
        if (GamePlay.instance != null)
    {
            GamePlay.instance.transform.Find("Board/_BlockRoot").gameObject.SetActive(true);
        }
        if (isSpinRewardClamed)
        {
            GamePlayUI.instance.doShowTournamentRescue = true;
            GamePlayUI.instance.OnGameRescueFinished(true);
            GamePlay.instance.gameOver = false;
            GamePlay.instance.gameComplete=false;
            GamePlay.instance.askedOnce=false;
            GamePlay.instance.canBeSwiped = true;
            GamePlay.instance.sugerCrushComplete = false;
            GameProcess.instance.levelResultCalled = false;
            GamePlayUI.instance.isGamePaused = false;
            GamePlayUI.instance.ShowPowerPanel();
  
        }
        else
        {
            if (!isOpenShopScreen)
            {
                InputController.Instance.DisableInputForDelay(0.5f);
                GamePlayUI.instance.OpenRescueScreen();
            }
        }

    }
    /// <summary>
    /// Phase one turns the wheel to -90 degrees in 1.5 s with an accelerating ease. Phase two then
    /// loops forever, each 1 s incremental step turning it a further 180 degrees in the same
    /// direction.
    /// </summary>
    void OnStartSpin()
    {
        MainSpin.Find("Central/Spins_lights/move").gameObject.SetActive(true);
        MainSpin.Find("Central/Spins_lights/blink").gameObject.SetActive(false);
        // The physics step is 0.01 s while the wheel moves and goes back to 0.02 s when the
        // stopping tween completes.
        Time.fixedDeltaTime = 0.01f;
        int LoopCnt = 0;
        ActiveSpin.DORotate(new Vector3(0f, 0f, -90f), 1.5f, RotateMode.FastBeyond360).SetId("Spin1Rot").SetLoops(1, LoopType.Incremental).SetEase(Ease.InQuad).OnComplete(
        delegate ()
        {
            Vector3 v= ActiveSpin.eulerAngles;
            
            v = new Vector3(0f, 0f, v.z - 180f);
            DotsParticle(0.5f);
            ActiveSpin.DORotate(v, 1f, RotateMode.FastBeyond360).SetId("spin").SetId("Spin2Rot").SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear).OnUpdate(
            delegate ()
            {
                // The stop applies only while eulerAngles.z, reported in 0 to 360, is inside one
                // of four 20-degree windows a quarter turn apart. At 180 degrees per second the
                // next window comes within about half a second.
                if (isSpinStop)
                {
                    MainSpin.Find("Central/Spins_lights/move").gameObject.SetActive(false);
                    MainSpin.Find("Central/Spins_lights/blink").gameObject.SetActive(true);
                    InputController.Instance.DisableInput();
                    Vector3 rotationVector = ActiveSpin.eulerAngles;
                    // Each branch picks a target in (-15, 5) degrees modulo 360, then subtracts
                    // zvalue so the wheel ends on the drawn segment. For z = 10 the target is
                    // 10-375 = -365, and minus 225 for segment 6 it becomes -590.
                    if (rotationVector.z > 0 && rotationVector.z < 20)
                    {

                        isSpinStop = false;
                        float stopAngle = rotationVector.z - 180 - 15 - 180;
                        // Targets sit further back than the 180 window's z-195 by one second per
                        // 90 degrees: z-375 here adds 2, z-105 takes off 1 and z-285 adds 1.
                        _time +=2f;
                        rotationVector = new Vector3(0f, 0f, stopAngle-zvalue);
                        DotsParticle(1);
                        ActiveSpin.DORotate(rotationVector, 4f+_time, RotateMode.FastBeyond360).SetId("Spin3Rot").OnStart(delegate ()
                        {
                            DOTween.Kill("spin");
                    }).SetLoops(1, LoopType.Incremental).SetEase(SmoothSpinWheel).OnComplete(
                        delegate ()
                        {
                            Time.fixedDeltaTime = 0.02f;
                            // The reward screen opens only after the eased stop completes.
                            StartCoroutine(OpenRewardScreen());
                        });
                        
                    }
                    else if (rotationVector.z > 90 && rotationVector.z < 110 )
                    {
                        isSpinStop = false;
                        float stopAngle = rotationVector.z - 180 - 15 + 90;
                        _time -=1f;
                        rotationVector = new Vector3(0f, 0f, stopAngle-zvalue);
                        DotsParticle(1);
                        ActiveSpin.DORotate(rotationVector, 4f+_time, RotateMode.FastBeyond360).SetId("Spin3Rot").OnStart(delegate ()
                        {
                            DOTween.Kill("spin");
                    }).SetLoops(1, LoopType.Incremental).SetEase(SmoothSpinWheel).OnComplete(
                        delegate ()
                        {
                            Time.fixedDeltaTime = 0.02f;
                            StartCoroutine(OpenRewardScreen());
                        });
                        
                    }
                    else if (rotationVector.z > 180 && rotationVector.z < 200)
                    {
                        isSpinStop = false;
                        float stopAngle = rotationVector.z - 180 - 15;
                        rotationVector = new Vector3(0f, 0f, stopAngle-zvalue);
                        DotsParticle(1);
                        ActiveSpin.DORotate(rotationVector, 4f+_time, RotateMode.FastBeyond360).SetId("Spin3Rot").OnStart(delegate ()
                        {
                            DOTween.Kill("spin");
                    }).SetLoops(1, LoopType.Incremental).SetEase(SmoothSpinWheel).OnComplete(
                        delegate ()
                        {
                            Time.fixedDeltaTime = 0.02f;
                            StartCoroutine(OpenRewardScreen());
                        });
                        
                    }
                    else if (rotationVector.z > 270 && rotationVector.z < 290)
                    {
                        isSpinStop = false;
                        float stopAngle = rotationVector.z - 180 - 15 - 90;
                        _time +=1f;
                        rotationVector = new Vector3(0f, 0f, stopAngle-zvalue);
                        DotsParticle(1);
                        ActiveSpin.DORotate(rotationVector, 4f+_time, RotateMode.FastBeyond360).SetId("Spin3Rot").OnStart(delegate ()
                        {
                            DOTween.Kill("spin");
                    }).SetLoops(1, LoopType.Incremental).SetEase(SmoothSpinWheel).OnComplete(
                        delegate ()
                        {
                            Time.fixedDeltaTime = 0.02f;
                            StartCoroutine(OpenRewardScreen());
                        });

                    }

                }
            }
            ).OnStepComplete(
            delegate ()
            {
                // After the first full loop step the stop button turns green, and input is enabled
                // again if it was off.
                LoopCnt++;
                if (LoopCnt == 1)
                {
                    SetStopButtonStatus(true);
                }
                if (!InputController.canInput && LoopCnt == 1)
                {
                    InputController.Instance.EnableInput();

                }
            });
        });
    }

    /// <summary>
    /// Restarts the particle on the first child of Dots/1 through Dots/8 with the given duration:
    /// 0.5 when looping starts, 1 for the stop.
    /// </summary>
    void DotsParticle(float def= 1)
    {
        for (int i = 1; i < 9; i++)
        {
            ActiveSpin.Find("Dots/" + i).GetChild(0).gameObject.SetActive(false);
            ParticleSystem part = ActiveSpin.Find("Dots/" + i).GetChild(0).GetComponent<ParticleSystem>();
            part.Stop();
            var main = part.main;
            main.duration = def;
            part.Play();
            ActiveSpin.Find("Dots/" + i).GetChild(0).gameObject.SetActive(true);
        }

    }
    /// <summary>
    /// Kills all three spin tweens by id and spawns the reward screen. The prize is passed through
    /// the screen's tag as the segment's reward label minus its first character, which Spin_Reward
    /// adds as moves.
    /// </summary>
    IEnumerator OpenRewardScreen()
    {
        DOTween.Kill("Spin3Rot");
        DOTween.Kill("Spin2Rot");
        DOTween.Kill("Spin1Rot");
        InputController.Instance.EnableInput();
        GameObject Spin_Reward = StackManager.Instance.SpawnUIScreen("Spin_Reward",false);
        Spin_Reward.tag= ActiveSpin.Find(ResultPower.ToString() + "/Reward/Text").GetComponent<Text>().text.Remove(0,1);
        isSpinRewardClamed=true;
        // Marks the guaranteed first spin as used.
        if (PlayerPrefs.HasKey("FisrtSpin") == false)
        {
            PlayerPrefs.SetInt("FisrtSpin", 1);
        }
        // After a free spin, the cooldown end is saved as UTC now plus spin_timer hours, and
        // Spin_Timer counts the same span in seconds (spin_timer 24 gives 86400). While the key
        // exists, OnEnable shows the paid wheel.
        if (PlayerPrefs.HasKey("PaidSpinEndTime") == false&& isFreeSpin)
        {
            System.DateTime Now = UnbiasedTime.Instance.Now().ToUniversalTime();
            System.DateTime NextDay = Now;
            NextDay = NextDay.AddHours(FirebaseController.remoteConfig.spin_timer);
            PlayerPrefs.SetString("PaidSpinEndTime", NextDay.ToString());
            TimeSpan timeLeft = (NextDay - Now);
            Spin_Timer.Instance.SpinTimer = timeLeft.TotalSeconds;
            Spin_Timer.Instance.StartSpinTimer();
        }
        yield return null;
    }

    /// <summary>
    /// A free wheel stops at once and grays Close, while a paid wheel goes through
    /// CheckForCoinValue. Presses are ignored while input is blocked or a stop is pending.
    /// </summary>
    public void OnStopButtonPressed()
    {
        if (InputController.canInput && !isSpinStop)
        {
            InputController.Instance.DisableInputForDelay(0.5f);
            GameUIController.instance.OnButtonTap(null);
            GameUIController.instance.isSidePanelOpen = true;
            if (isFreeSpin)
            {
                isSpinStop = true;
                CloseBtn.GetComponent<Image>().enabled = false;
                CloseBtn.Find("Gray_Close").gameObject.SetActive(true);
                SetStopButtonStatus(false);
            }
            else
            {
                CheckForCoinValue();
            }

        }
    }

    /// <summary>
    /// Kills the spin tweens immediately but leaves through the screen stack 0.3 s later.
    /// </summary>
    public void OnCloseButtunPressed()
    {
        GameUIController.instance.OnButtonTap(null);
        DOTween.Kill("Spin3Rot");
        DOTween.Kill("Spin2Rot");
        DOTween.Kill("Spin1Rot");
        Invoke("OnClose", 0.3f);
    }

    public void OnPlayOnBtnPressed()
    {
        if(InputController.canInput){

            InputController.Instance.DisableInputForDelay(1f);
            Invoke("OnClose", 0.5f);}
    }
    void OnClose()
    {
        StackManager.Instance.OnBackButtonPressed(true);
    }
    /// <summary>
    /// Switches between the gray and green children of the current stop button.
    /// </summary>
    void SetStopButtonStatus(bool isActive)
    {
        if (isActive)
        {
            StopBtn.Find("Gray_Stop").gameObject.SetActive(false);
            StopBtn.Find("Green-Stop").gameObject.SetActive(true);
        }
        else
        {
            StopBtn.Find("Gray_Stop").gameObject.SetActive(true);
            StopBtn.Find("Green-Stop").gameObject.SetActive(false);

        }
    }
    /// <summary>
    /// Parses "segment-weight" pairs separated by '/' and adds each segment as many times as its
    /// weight, so "6-100" yields 100 entries of 6. It then shuffles the pool, draws ResultPower and
    /// derives zvalue and _time.
    /// </summary>
    IEnumerator ReadDailySpinData(string SpinData)
    {
        if (DailySpinPower_lst != null)
        {
            DailySpinPower_lst.Clear();
        }
        else
        {
            DailySpinPower_lst = new List<int>();
        }
        
            string[] str = SpinData.Split('/');
            for (int i = 0; i <str.Length; i++)
            {
                string[] str1 = str[i].Split('-');
                for (int j = 0; j < int.Parse(str1[1]); j++)
                {
                    DailySpinPower_lst.Add(int.Parse(str1[0]));
                }

            }
        
        ShuffleGenericList(DailySpinPower_lst);
        ResultPower = DailySpinPower_lst[UnityEngine.Random.Range(0, DailySpinPower_lst.Count - 1)];
        Debug.LogError("Here......Power Value : " + ResultPower);
        zvalue = (ResultPower-1) * 45;
        if (zvalue == 0)
        {
            zvalue = 360;
        }

        // Example: zvalue 225 gives _time 2.5, so a stop from the 180 window lasts 6.5 s.
        _time = 4 * zvalue / 360;

        yield return new WaitForSeconds(0.05f);
        // The pool is emptied after a short wait; only the drawn values are kept.
        DailySpinPower_lst.Clear();

    }

    /// <summary>
    /// In-place shuffle: n walks down from Count-1 to 0, and each position n is swapped with a
    /// random index from n to the end of the list.
    /// </summary>
    void ShuffleGenericList<MyList>(List<MyList> list)
    {
        System.Random rnd = new System.Random();
        int n = list.Count;
        MyList value;
        while (n >= 1)
        {
            n--;
            int k = rnd.Next(n, list.Count);
            value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }
    /// <summary>
    /// Turns off DataBaseManager's common sync and shows the common_msg_1 error message.
    /// </summary>
    void StartThresholdTimer()
    {
        Singleton<DataBaseManager>.Instance.DisableCommonSync(false);
        StackManager.Instance.ShowMessage("txt_error", "common_msg_1", false);
    }

    /// <summary>
    /// With enough coins, the price is deducted, saved and logged, and the wheel stops as on a free
    /// spin.
    /// </summary>
    void CheckForCoinValue()
    {
        if (UserProfile.CurrencyBalance >= coinsforSpin)
        {
            isSpinStop = true;
            UserProfile.DeductCurrency(coinsforSpin);
            UserProfile.UpdateCurrencyBalance();
            CloseBtn.GetComponent<Image>().enabled = false;
            CloseBtn.Find("Gray_Close").gameObject.SetActive(true);
            SetStopButtonStatus(false);
            FirebaseController.analytics.LogVirtualCurrencySpent(VirtualCurrency.Coin, VirtualItem.Spin, coinsforSpin);
        }
        else
        {
            // Without enough coins the spin screen is removed and the shop opens; isOpenShopScreen
            // keeps OnDisable from reopening Rescue, which the shop reopens when it closes.
            StackManager.Instance.PopScreeen();
            isOpenShopScreen = true;
            ShopScreen.lastScreen = "Rescue";
            StackManager.Instance.SpawnUIScreen("ShopScreen", false);
            Destroy(gameObject);
        }
    }

}
