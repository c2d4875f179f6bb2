/*
 * Runs one round of a ball-and-road game. PreInit loads the saved level and chosen config from
 * PlayerPrefs, and Init builds the road through the road generator and resets per-round counters.
 * Ball and road parts then drive a small state machine by calling ChangeState, BallNeedNextPart,
 * RingTake, MissRing and GameOver. Each finished platform raises currentScore, which retargets the
 * progress-bar tween, while result counts rings taken with a reward. Each frame, a one-finger drag
 * adjusts currentRotationValue within -1..1. Every restart goes back through Init, so any
 * per-round field must be reset there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 0109
#pragma warning disable 0219
#pragma warning disable 0618

/// <summary>
/// One tier of the streak table. GetStreak returns the last entry whose minValue the current streak
/// reaches, so entries must be listed in ascending minValue.
/// </summary>
[System.Serializable]
class SlimeRoad_Streak { //[SlimeRoad_Controller]
  /// <summary>
  /// Lowest currentStreak at which this tier applies.
  /// </summary>
  public int minValue;         //SlimeRoad_Controller::1
  /// <summary>
  /// Text passed to the reward popup by GenerateReward.
  /// </summary>
  public string textStreak = string.Empty; //SlimeRoad_Controller::2
  public float multiplier = 1.0f; //SlimeRoad_Controller::3
}

public class SlimeRoad_Controller : MonoBehaviour 
{
  #region Variables
  /// <summary>
  /// Assigned in Awake; road parts and other objects reach the controller only through this static.
  /// </summary>
  public static SlimeRoad_Controller Instance; //SlimeRoad_Controller::4

  [Header("GameState")]
  public AudioSource musicSound;               //SlimeRoad_Controller::5
  public AudioClip[] musics;                   //SlimeRoad_Controller::6
  /// <summary>
  /// Current phase of the round. It changes only through ChangeState, which also runs that phase's
  /// entry actions.
  /// </summary>
  public SlimeRoad_Controller_State state;     //SlimeRoad_Controller::7

  [Header("Level")]
  public int configNum;                         //SlimeRoad_Controller::8
  /// <summary>
  /// Indexed by configNum. musics is indexed the same way, so both arrays need an entry for every
  /// stored config number.
  /// </summary>
  public SlimeConfig[] configs;                 //SlimeRoad_Controller::9
  /// <summary>
  /// 1-based level, read from PlayerPrefs in PreInit and saved again by LevelUp.
  /// </summary>
  public int currentLevel;                      //SlimeRoad_Controller::10
  public float levelProgress;                   //SlimeRoad_Controller::11

  [Header("Level Settings")]
  public int scoreToEndLevel;                   //SlimeRoad_Controller::12
  [HideInInspector] public bool isLastBasicRoad; //SlimeRoad_Controller::13

  private int __currentScore;                   //SlimeRoad_Controller::14

  public AudioSource soundRingLost;             //SlimeRoad_Controller::15

  [Header("Particles")]
  public ParticleSystem[] fireworksParticles;   //SlimeRoad_Controller::16
  public AudioSource fireworksSound;            //SlimeRoad_Controller::17

  public GameObject particleRingTakePrefab;          //SlimeRoad_Controller::18
  public GameObject particleRingTakePrefab_Crystal;  //SlimeRoad_Controller::19

  [Header("Second Chance")]
  public SlimeRoadSecondChanceTBI slimeRoadSecondChanceTBI; //SlimeRoad_Controller::20
  public GameObject secondChanceWindow;                     //SlimeRoad_Controller::21
  public TweenFill tweenFill;                               //SlimeRoad_Controller::22
  /// <summary>
  /// Limits the second-chance offer to once per round. Set when the offer opens and cleared by
  /// Init.
  /// </summary>
  public bool isWasSecondChanceShowAtThisRound;             //SlimeRoad_Controller::23

  [Header("Level UI")]
  public UI2DSprite progressBar;       //SlimeRoad_Controller::24
  public UISlider progressSlider;      //SlimeRoad_Controller::25
  /// <summary>
  /// Fetched from progressBar in Start. Its to value is the last progress target, and
  /// IsNeedShowSecondChanceWindow also reads it.
  /// </summary>
  private TweenFill tweenFill_progressBar; //SlimeRoad_Controller::26
  /// <summary>
  /// Last fraction (0..1) passed to SetProgressBarValue. The lose screen shows it as a percentage.
  /// </summary>
  private float progressBarValue;      //SlimeRoad_Controller::27
  public UILabel labelCurLevel;        //SlimeRoad_Controller::28
  public UILabel labelNextLevel;       //SlimeRoad_Controller::29

  [Header("GameOver")]
  public GameObject gameOverWindowLose; //SlimeRoad_Controller::30
  public GameObject gameOverWindowWin;  //SlimeRoad_Controller::31
  public UILabel percentLabel;          //SlimeRoad_Controller::32
  /// <summary>
  /// Rings taken with a reward this round; RingTake raises it and Init zeroes it.
  /// </summary>
  public int result;                    //SlimeRoad_Controller::33
  /// <summary>
  /// Number of platforms flagged as coin or ring, used as the denominator of the shown result.
  /// </summary>
  public int totalResult;               //SlimeRoad_Controller::34
  public UILabel yourResult;            //SlimeRoad_Controller::35
  public UILabel yourResult2;           //SlimeRoad_Controller::36
  public UILabel winLabel;              //SlimeRoad_Controller::37
  public TweenPosition winTweenPos;     //SlimeRoad_Controller::38
  public TweenAlpha winTweenAlpha;      //SlimeRoad_Controller::39

  [Header("Side Move")]
  public float currentRotationValue;  //SlimeRoad_Controller::40

  /// <summary>
  /// Normalized x (0..1) of the previous touch sample. Zero means there is no previous sample, so
  /// the next frame only records a position.
  /// </summary>
  public float oldPosX;               //SlimeRoad_Controller::41
  public float mousePosX;             //SlimeRoad_Controller::42
  /// <summary>
  /// Gain from the per-frame finger movement to the steering step.
  /// </summary>
  public float rotateSpeed;           //SlimeRoad_Controller::43
  /// <summary>
  /// Per-second cap on the steering step. It is scaled by the frame time before clamping.
  /// </summary>
  public float maxRotateSpeed;        //SlimeRoad_Controller::44

  private SlimeRoad_RoadGenerator roadGenerator; //SlimeRoad_Controller::45
  private SlimeRoad_ColorSettings colorSettings; //SlimeRoad_Controller::46
  private SlimeRoad_Ball ball;                 //SlimeRoad_Controller::47
  private float sideStep;                      //SlimeRoad_Controller::48

  [Header("Sounds")]
  public AudioSource soundWin;                 //SlimeRoad_Controller::49

  [Header("UI")]
  public GameObject tapToGoWindow;             //SlimeRoad_Controller::50

  [Header("Reward")]
  public GameObject rewardPrefab;              //SlimeRoad_Controller::51
  public Transform rewardsParent;              //SlimeRoad_Controller::52

  [Header("Reward After Target")]
  public GameObject rewardAfterTargetPrefab;   //SlimeRoad_Controller::53

  [Header("Lose")]
  public GameObject loseParticlePrefab;        //SlimeRoad_Controller::54
  public UI2DSprite[] loseSpr;                 //SlimeRoad_Controller::55
  public Sprite[] loseSprites;                 //SlimeRoad_Controller::56

  [Header("Sounds")]
  public AudioSource soundTake;                //SlimeRoad_Controller::57
  public AudioSource soundLose;                //SlimeRoad_Controller::58
  public AudioSource soundStartFly;            //SlimeRoad_Controller::59

  /// <summary>
  /// Counts resets made through BtnReset. Every tenth one shows an interstitial ad.
  /// </summary>
  [HideInInspector] public int countLoses;     //SlimeRoad_Controller::60
  
  [Header("Shop")]
  public SlimeRoad_SelectItem[] ballsInShop;   //SlimeRoad_Controller::61
  public SlimeRoad_SelectItem[] roadsInShop;   //SlimeRoad_Controller::62
  public SlimeRoad_SelectItem currentSelectItem_Ball; //SlimeRoad_Controller::63
  public SlimeRoad_SelectItem currentSelectItem_Road; //SlimeRoad_Controller::64

  /// <summary>
  /// Set to 1 or 2 in PreInit for certain configs and otherwise left at its serialized value.
  /// GameOver_Target uses it to choose the payout multiplier.
  /// </summary>
  public int difficulty;            //SlimeRoad_Controller::65
 
  /// <summary>
  /// Records that the loss happened in S3_Fly, so a tap after a second chance resumes flight
  /// instead of jumping.
  /// </summary>
  private bool isFly;               //SlimeRoad_Controller::66

  [Header("Streak")]
  public int currentStreak;                             //SlimeRoad_Controller::67
  /// <summary>
  /// Read by GetStreak against currentStreak, the count of consecutive rings taken that MissRing
  /// resets to zero.
  /// </summary>
  [SerializeField]private SlimeRoad_Streak[] streakInfo;//SlimeRoad_Controller::68

  [Header("Select")]
  public GameObject buttonsContainer;           //SlimeRoad_Controller::69
  public GameObject selectBallsAndRoads;        //SlimeRoad_Controller::70
  public GameObject selectBalls;                //SlimeRoad_Controller::71
  public GameObject selectRoads;                //SlimeRoad_Controller::72
  public UIScrollView selectSV;                 //SlimeRoad_Controller::73

  #endregion

  #region Properties
  /// <summary>
  /// Score in finished platforms. Writing it also animates the progress bar toward score /
  /// scoreToEndLevel.
  /// </summary>
  public int currentScore                       //SlimeRoad_Controller::74
  {
    get {return __currentScore;}                //SlimeRoad_Controller::75
    set                                         //SlimeRoad_Controller::76
    {
      __currentScore = value;                   //SlimeRoad_Controller::77
      // Parts keep incrementing through EndPart, so the clamp stops the bar from passing full. For
      // example, with 30 platforms, a 31st increment stays at 30.
      __currentScore = Mathf.Clamp(__currentScore, 0, scoreToEndLevel); //SlimeRoad_Controller::78
      // The cast makes the division floating-point. With 12 of 30 platforms the target is 0.4;
      // integer division would give 0.
      SetProgressBarValue((float)__currentScore / scoreToEndLevel);  //SlimeRoad_Controller::79
    }
  }
  #endregion

  #region Line
  /// Start
  void Awake()                                  //SlimeRoad_Controller::82
  {
    // Awake runs before any Start, so other objects can read Instance in their own Start.
    Instance = this;                            //SlimeRoad_Controller::83
  }

  void Start()                                  //SlimeRoad_Controller::84
  {
    // The generator, colour settings and ball singletons must already exist when this Start runs,
    // because Init uses them at once.
    roadGenerator = SlimeRoad_RoadGenerator.Instance; //SlimeRoad_Controller::85
    colorSettings = SlimeRoad_ColorSettings.Instance; //SlimeRoad_Controller::86
    ball = SlimeRoad_Ball.Instance;             //SlimeRoad_Controller::87

    // Stops the rate dialog from appearing during play whenever that dialog exists.
    if(RateDialog.Instance != null){RateDialog.Instance.canShowInRuntime = false;} //SlimeRoad_Controller::88
    tweenFill_progressBar = progressBar.GetComponent<TweenFill>(); //SlimeRoad_Controller::89

    // PreInit must run first, because Init reads configs[configNum] and the generator's
    // levelConfig, which PreInit assigns.
    PreInit();                                  //SlimeRoad_Controller::90
    Init();                                     //SlimeRoad_Controller::91
  }

  /// Update
  void Update()                                 //SlimeRoad_Controller::92
  {
    // Steering is read every frame, whatever the state. The slider then copies the bar's fill so
    // it follows the running tween.
    UpdateRotation();                           //SlimeRoad_Controller::93

    if(progressSlider != null)
      {progressSlider.Set(progressBar.fillAmount);}
  }
  #endregion

  #region SideMove
  void UpdateRotation()          //SlimeRoad_Controller::94
  {
    // With no touch, or with two or more, the sample is dropped, so the next single touch starts
    // fresh rather than jumping from an old position. The position is read from
    // Input.mousePosition, not from the touch itself.
    if(Input.touches.Length != 1) //SlimeRoad_Controller::95
    {
      oldPosX = 0; //SlimeRoad_Controller::96
      return; //SlimeRoad_Controller::97
    }

    // Dividing by screen width makes the steering independent of resolution.
    mousePosX = Input.mousePosition.x / Screen.width; //SlimeRoad_Controller::98

    if(oldPosX != 0) //SlimeRoad_Controller::99
    {
      // Example: the finger moves 0.1 of the screen width, rotateSpeed is 50 and the frame takes
      // 0.02 s, giving 0.1. With maxRotateSpeed 3 the cap is 0.06, so the step becomes 0.06.
      // Unscaled time keeps steering independent of Time.timeScale.
      sideStep = (mousePosX - oldPosX) * rotateSpeed * Time.unscaledDeltaTime; //SlimeRoad_Controller::100
      sideStep = Mathf.Clamp(sideStep, -maxRotateSpeed * Time.unscaledDeltaTime, maxRotateSpeed* Time.unscaledDeltaTime); //SlimeRoad_Controller::101
      SideMove(sideStep); //SlimeRoad_Controller::102
    }
    oldPosX = mousePosX; //SlimeRoad_Controller::103
  }

  /// <summary>
  /// Accumulates a steering step and keeps the total within -1..1. It is public, so other code can
  /// steer too.
  /// </summary>
  public void SideMove(float value) //SlimeRoad_Controller::104
  {
    currentRotationValue += value; //SlimeRoad_Controller::105
    currentRotationValue = Mathf.Clamp(currentRotationValue, -1, 1); //SlimeRoad_Controller::106
  }
  #endregion

  #region Init
  private void PreInit()                        //SlimeRoad_Controller::107
  {
    // Missing keys fall back to level 1 and config 0.
    currentLevel = PlayerPrefs.GetInt("SlimeRoad_CurrentLevel", 1); //SlimeRoad_Controller::108
    configNum = PlayerPrefs.GetInt("CurrentConfig", 0); //SlimeRoad_Controller::109

    // Configs 1, 4, 5 and 6 map to difficulty 1, and 2 and 7 to difficulty 2. Any other config
    // leaves difficulty as it was.
    if(configNum == 1 || configNum == 4 || configNum == 5 || configNum == 6)
      {difficulty = 1;}
    if(configNum == 2 || configNum == 7)
      {difficulty = 2;}

    // Hands the chosen config to the generator and loads the matching music clip.
    roadGenerator.levelConfig = configs[configNum]; //SlimeRoad_Controller::110
    musicSound.clip = musics[configNum]; //SlimeRoad_Controller::111
  }

  private void Init()                            //SlimeRoad_Controller::114
  {
    // Resets all per-round state. Start calls it for the first round, and ResetGame calls it for
    // every restart.
    result = 0;                                  //SlimeRoad_Controller::115
    totalResult = 0;                             //SlimeRoad_Controller::116

    // Play then Pause leaves the clip loaded and paused at time 0, so GameTap's UnPause starts the
    // music from the beginning.
    musicSound.time = 0f;                        //SlimeRoad_Controller::117
    musicSound.Play();                           //SlimeRoad_Controller::118
    musicSound.Pause();                          //SlimeRoad_Controller::119
    progressBar.fillAmount = 0;                  //SlimeRoad_Controller::120

    // The total must be computed before currentScore is zeroed, because the setter clamps to it
    // and divides by it. Example: roads of 10 and 15 platforms give 25.
    scoreToEndLevel = 0;                         //SlimeRoad_Controller::121
    for(int a = 0;a < configs[configNum].roads.Length; a++) //SlimeRoad_Controller::122
      {scoreToEndLevel += configs[configNum].roads[a].platforms.Length;} //SlimeRoad_Controller::123
    currentScore = 0;                            //SlimeRoad_Controller::124
    labelCurLevel.text = string.Empty + currentLevel; //SlimeRoad_Controller::125
    labelNextLevel.text = string.Empty + (currentLevel+1); //SlimeRoad_Controller::126
    isFly = false;                               //SlimeRoad_Controller::127

    ball.PreInit();                              //SlimeRoad_Controller::128
    // Colour sets cycle with the level. With 5 sets, level 1 uses set 0 and level 6 uses set 0
    // again.
    colorSettings.SetSettings((currentLevel-1) % colorSettings.colorSettings.Length); //SlimeRoad_Controller::129
    roadGenerator.Init();                        //SlimeRoad_Controller::130
    // A platform flagged as both coin and ring still counts once.
    for(int a1 = 0;a1 < roadGenerator.levelConfig.roads.Length; a1++) //SlimeRoad_Controller::131
    {
      for(int a = 0; a < roadGenerator.levelConfig.roads[a1].platforms.Length; a++) //SlimeRoad_Controller::132
      {
        if(roadGenerator.levelConfig.roads[a1].platforms[a].isCoin || roadGenerator.levelConfig.roads[a1].platforms[a].isRing) //SlimeRoad_Controller::133
          {totalResult++;}                       //SlimeRoad_Controller::134
      }
    }
    // The first basic parts are placed just below and behind the ball. Setting S0_None afterwards
    // turns the fly particles off and leaves the round waiting for GameTap.
    roadGenerator.Generate(SlimeRoad_RoadGenerator_Type.BasicParts, ball.transform.position+new Vector3(0, -0.1f, -0.4f)); //SlimeRoad_Controller::135
    ChangeState(SlimeRoad_Controller_State.S0_None); //SlimeRoad_Controller::136
    ball.Init();                                 //SlimeRoad_Controller::137

    tapToGoWindow.SetActive(true);               //SlimeRoad_Controller::138
    ButtonsContainerSetActive(true);             //SlimeRoad_Controller::139

    // Re-arms the second-chance offer for the new round.
    isWasSecondChanceShowAtThisRound = false;    //SlimeRoad_Controller::140
    secondChanceWindow.SetActive(false);         //SlimeRoad_Controller::141
    currentRotationValue = 0.0f;                 //SlimeRoad_Controller::142

    if(AchieveManager.Instance != null)          //SlimeRoad_Controller::143
    {
      AchieveManager.Instance.SetLevel(AchieveManager.TypeAchive.SlimeRoad_LevelReached, currentLevel); //SlimeRoad_Controller::144
    }

    // Clears fireworks left over from a previous win.
    HideFireworks();
  }

  public SlimeRoad_Part BallNeedNextPart(SlimeRoad_Part oldPart) //SlimeRoad_Controller::145
  {
    // The generator's parts list is used as a queue in road order: the finished part is removed
    // and the new head returned. A null oldPart just peeks, and an empty list yields null.
    if(oldPart != null) //SlimeRoad_Controller::146
    {
      roadGenerator.parts.Remove(oldPart); //SlimeRoad_Controller::147
    }
    if(roadGenerator.parts.Count != 0) //SlimeRoad_Controller::149
    {
      return roadGenerator.parts[0]; //SlimeRoad_Controller::150
    }

    else
    {
      return null; //SlimeRoad_Controller::151
    }
  }
  #endregion

  #region State
  public void ChangeState(SlimeRoad_Controller_State _state) //SlimeRoad_Controller::152
  {
    // The state is stored before the entry actions run. S2_StartFly and S4_EndFly generate road
    // and then immediately call ChangeState again, so state never rests on them.
    state = _state; //SlimeRoad_Controller::153

    switch(_state) //SlimeRoad_Controller::154
    {
      case SlimeRoad_Controller_State.S0_None: //SlimeRoad_Controller::155
        ball.ParticleFlySetActive(false); //SlimeRoad_Controller::156
        break;

      case SlimeRoad_Controller_State.S1_Jumping: //SlimeRoad_Controller::157
        break;

      case SlimeRoad_Controller_State.S2_StartFly: //SlimeRoad_Controller::158
        ball.ParticleFlySetActive(true); //SlimeRoad_Controller::159
        // Flying parts start 2 units above the ball.
        roadGenerator.Generate(SlimeRoad_RoadGenerator_Type.FlyParts, ball.transform.position +new Vector3(0f, 2f, 0f)); //SlimeRoad_Controller::160
        soundStartFly.Play(); //SlimeRoad_Controller::161
        ChangeState(SlimeRoad_Controller_State.S3_Fly); //SlimeRoad_Controller::162
        break;

      case SlimeRoad_Controller_State.S3_Fly: //SlimeRoad_Controller::163
        break;

      case SlimeRoad_Controller_State.S4_EndFly: //SlimeRoad_Controller::164
        // Landing parts are generated 2 units below and 2 units ahead of the ball.
        roadGenerator.Generate(SlimeRoad_RoadGenerator_Type.BasicParts, ball.transform.position + new Vector3(0f, -2f, 2f)); //SlimeRoad_Controller::165
        ChangeState(SlimeRoad_Controller_State.S1_Jumping); //SlimeRoad_Controller::166
        break;

      case SlimeRoad_Controller_State.S5_JumpInTarget: //SlimeRoad_Controller::167
        ball.ParticleFlySetActive(true); //SlimeRoad_Controller::168
        soundStartFly.Play(); //SlimeRoad_Controller::169
        break;
      case SlimeRoad_Controller_State.S6_End: //SlimeRoad_Controller::170
        ball.ParticleFlySetActive(false); //SlimeRoad_Controller::171
        break;
    }
  }

  public void GameOver(bool isWin) //SlimeRoad_Controller::172
  {
    // Ends a round as a win or a loss, showing the matching window, effects and sounds.
    musicSound.Pause(); //SlimeRoad_Controller::173
    // This must run before ChangeState, which overwrites state with S6_End.
    isFly = state == SlimeRoad_Controller_State.S3_Fly; //SlimeRoad_Controller::174
    ChangeState(SlimeRoad_Controller_State.S6_End); //SlimeRoad_Controller::175

    if(isWin) //SlimeRoad_Controller::176
    {
      ShowFireworks();
      gameOverWindowWin.SetActive(true); //SlimeRoad_Controller::177
      if(LanguageTexts.Instance != null)
      {
          // Uses localized text when the language service exists and an English fallback
          // otherwise.
          winLabel.text = LanguageTexts.Instance.GetText("LevelPassed_01") + "  " + currentLevel + "  " + LanguageTexts.Instance.GetText("LevelPassed_02"); //SlimeRoad_Controller::178
      }
      else
      {
          winLabel.text = "Level   " + currentLevel + "   Completed";  
      }
      yourResult.text = "Your result: " + result + "/" + totalResult; //SlimeRoad_Controller::179
      winTweenPos.ResetToBeginning();             //SlimeRoad_Controller::180
      winTweenPos.PlayForward();                  //SlimeRoad_Controller::181
      winTweenAlpha.ResetToBeginning();           //SlimeRoad_Controller::182
      winTweenAlpha.PlayForward();                //SlimeRoad_Controller::183
      // Forces the bar to full on a win, whatever the score reached.
      SetProgressBarValue(1f);                    //SlimeRoad_Controller::184

      if(soundWin != null)                        //SlimeRoad_Controller::185
        {soundWin.Play();}                        //SlimeRoad_Controller::186
      // The label above used the level just passed. LevelUp then saves the next level immediately,
      // so the next Init starts there.
      LevelUp();                                  //SlimeRoad_Controller::188

      // When that currency instance exists, each win adds one unit.
      if(Pet.CustomCurrencyData.Instance)
          Pet.CustomCurrencyData.Instance.AddCustomCurrency(1, true);
    }
    else
    {
      gameOverWindowLose.SetActive(true); //SlimeRoad_Controller::190
      yourResult2.text = "Your result: " + result + "/" + totalResult; //SlimeRoad_Controller::191
      if(LanguageTexts.Instance != null)
      {
          // The percentage is truncated, not rounded: a progress of 0.476 shows 47%.
          percentLabel.text = ((int)(progressBarValue * 100)) + "% " + LanguageTexts.Instance.GetText("Completed");   //SlimeRoad_Controller::192
      }
      else
      {
          percentLabel.text = ((int)(progressBarValue * 100)) + "% Completed";      
      }
      // At most one offer per round, subject to the conditions in IsNeedShowSecondChanceWindow.
      if(IsNeedShowSecondChanceWindow())          //SlimeRoad_Controller::193
      {
        OpenSecondChanceWindow();                 //SlimeRoad_Controller::194
      }

      // The loss burst is placed at the ball, turned toward the ball camera and destroyed after 5
      // seconds.
      GameObject obj = Instantiate(loseParticlePrefab); //SlimeRoad_Controller::195
      obj.GetComponent<SlimeRoad_ParticleRingTake>().SetColor(colorSettings.currentColorSettings.takeRing); //SlimeRoad_Controller::196
      obj.transform.position = ball.transform.position; //SlimeRoad_Controller::197
      obj.transform.LookAt(ball.ballCamera.transform); //SlimeRoad_Controller::198
      Destroy(obj, 5); //SlimeRoad_Controller::199

      // Each loss sprite gets a random rotation, a colour from the takeRing palette and a random
      // sprite, then its scale tween restarts. The integer Random.Range excludes its upper bound,
      // so the indices stay within the arrays.
      for(int a = 0; a < loseSpr.Length; a++) //SlimeRoad_Controller::200
      {
        loseSpr[a].transform.Rotate(transform.forward, Random.Range(0f, 360f)); //SlimeRoad_Controller::201
        loseSpr[a].color = colorSettings.currentColorSettings.takeRing[Random.Range(0, colorSettings.currentColorSettings.takeRing.Length)]; //SlimeRoad_Controller::202
        loseSpr[a].sprite2D = loseSprites[Random.Range(0, loseSprites.Length)]; //SlimeRoad_Controller::203
        loseSpr[a].GetComponent<TweenScale>().ResetToBeginning(); //SlimeRoad_Controller::204
        loseSpr[a].GetComponent<TweenScale>().PlayForward(); //SlimeRoad_Controller::205
      }
      soundLose.Play(); //SlimeRoad_Controller::206
    }
  }

  /// <summary>
  /// Editor shortcut that ends the round and resets through BtnReset, so it also counts toward the
  /// interstitial counter.
  /// </summary>
  [ContextMenu("FastGameOver")]
  public void FastGameOver() //SlimeRoad_Controller::207
  {
    ChangeState(SlimeRoad_Controller_State.S6_End); //SlimeRoad_Controller::208
    BtnReset(); //SlimeRoad_Controller::209
  }
  #endregion

  #region TargetGameOver
  public void GameOver_Target(string _text, int _money, Color _clr) //SlimeRoad_Controller::210
  {
    // The payout passed in is replaced according to difficulty. Example with result 7: difficulty
    // 0 gives (int)10.5 = 10, difficulty 1 gives (int)12.25 = 12, and difficulty 2 gives 14. Any
    // other difficulty keeps the caller's amount.
    if (difficulty == 0)
    {
        _money = (int)(result * 1.5f);
    }
    if (difficulty == 1)
    {
        _money = (int)(result * 1.75f);
    }
    if (difficulty == 2)
    {
        _money = result * 2;
    }
    // Runs the normal win path first, then hides the ball model and shows the target reward popup.
    GameOver(true); //SlimeRoad_Controller::211
    ball.ModelSetActive(false); //SlimeRoad_Controller::212
    GameObject obj = Instantiate(rewardAfterTargetPrefab, rewardsParent); //SlimeRoad_Controller::213

    if(RewardedVideoController.Instance != null) //SlimeRoad_Controller::214
    {
      // The currency is credited only when the rewarded-video controller exists, but the popup
      // still shows the amount.
      RewardedVideoController.Instance.AddCurrency(_money, true); //SlimeRoad_Controller::215
    }

    obj.GetComponent<SlimeRoad_Reward>().ChangeText(_text, "+"+_money); //SlimeRoad_Controller::216
    obj.GetComponent<SlimeRoad_Reward>().ChangeColor(_clr); //SlimeRoad_Controller::217
    obj.GetComponent<SlimeRoad_ParticleRingTake>().SetColor(_clr); //SlimeRoad_Controller::218
    soundTake.Play(); //SlimeRoad_Controller::219
  }
  #endregion

  #region Buttons
  private void LevelUp()                         //SlimeRoad_Controller::220
  {
    // Saves right away, so the progress survives even if the player never presses a reset button.
    currentLevel++;                              //SlimeRoad_Controller::221
    PlayerPrefs.SetInt("SlimeRoad_CurrentLevel", currentLevel); //SlimeRoad_Controller::222
  }

  public void GameTap() //SlimeRoad_Controller::223
  {
    // Taps count only while waiting in S0_None, which is both the round's start and the wait after
    // a second chance.
    if(state == SlimeRoad_Controller_State.S0_None) //SlimeRoad_Controller::224
    {
      musicSound.UnPause(); //SlimeRoad_Controller::225
      tapToGoWindow.SetActive(false); //SlimeRoad_Controller::226

      if(isFly) //SlimeRoad_Controller::227
        {ChangeState(SlimeRoad_Controller_State.S3_Fly);} //SlimeRoad_Controller::228
      else //SlimeRoad_Controller::229
        {ChangeState(SlimeRoad_Controller_State.S1_Jumping);} //SlimeRoad_Controller::230

      // Cleared so the next round starts jumping even if a flight was resumed here.
      isFly = false;                             //SlimeRoad_Controller::231
    }
  }

  public void ResetGameAfterWin() //SlimeRoad_Controller::232
  {
      // After a win, an interstitial is shown when IsNeedShowIntBanner allows it and the ad
      // service exists.
      if (IsNeedShowIntBanner() && AdMob.Instance != null)
      {
          AdMob.Instance.ShowInterstitial();
      }
      ResetGame(); //SlimeRoad_Controller::234
  }

  public void ResetGame() //SlimeRoad_Controller::235
  {
    // Init rebuilds the round before both result windows are hidden.
    Init(); //SlimeRoad_Controller::236
    gameOverWindowLose.SetActive(false); //SlimeRoad_Controller::237
    gameOverWindowWin.SetActive(false); //SlimeRoad_Controller::238
  }

  public void BtnReset() //SlimeRoad_Controller::239
  {
    // On the tenth counted reset the counter restarts at zero and an interstitial is shown if the
    // ad service exists.
    countLoses++; //SlimeRoad_Controller::240
    if(countLoses >= 10) //SlimeRoad_Controller::241
    {
      countLoses = 0; //SlimeRoad_Controller::242
        if (AdMob.Instance != null)
        {
            AdMob.Instance.ShowInterstitial();
        }
    }
    ResetGame(); //SlimeRoad_Controller::244
  }
  #endregion

  #region Second Chance
  private void OpenSecondChanceWindow()                //SlimeRoad_Controller::245
  {
    // Marks the offer as used for this round, then restarts tweenFill from its beginning.
    isWasSecondChanceShowAtThisRound = true;          //SlimeRoad_Controller::246
    secondChanceWindow.SetActive(true);               //SlimeRoad_Controller::247
    tweenFill.ResetToBeginning();                     //SlimeRoad_Controller::248
    tweenFill.PlayForward();                          //SlimeRoad_Controller::249
  }

  public void ActivateSecondChance()                  //SlimeRoad_Controller::250
  {
    // Resumes a lost round: both windows close and state goes back to S0_None, so GameTap
    // continues it (in S3_Fly if isFly was recorded). Unlike Init, this hides the buttons
    // container.
    gameOverWindowLose.SetActive(false);              //SlimeRoad_Controller::251
    secondChanceWindow.SetActive(false);              //SlimeRoad_Controller::252

    ChangeState(SlimeRoad_Controller_State.S0_None);  //SlimeRoad_Controller::253
    tapToGoWindow.SetActive(true);                    //SlimeRoad_Controller::254
    ButtonsContainerSetActive(false);                 //SlimeRoad_Controller::255

    // Deactivates the ring on the part the ball currently stands on, if there is one.
    if(ball.curPart != null && ball.curPart.ring != null) //SlimeRoad_Controller::256
    {
      ball.curPart.ring.gameObject.SetActive(false);  //SlimeRoad_Controller::257
    }
  }

  private bool IsNeedShowSecondChanceWindow()            //SlimeRoad_Controller::258
  {
    // The indicator is refreshed before its available flag is read.
    slimeRoadSecondChanceTBI.UpdateIndicator();       //SlimeRoad_Controller::259
    if(isWasSecondChanceShowAtThisRound) {return false;} //SlimeRoad_Controller::260
    if(!slimeRoadSecondChanceTBI.available) {return false;} //SlimeRoad_Controller::261
    // Offered only when the progress target is at least 0.4. Example: 12 of 30 platforms (0.4)
    // qualifies; 11 of 30 (about 0.37) does not.
    if(tweenFill_progressBar.to >= 0.4f) {return true;} //SlimeRoad_Controller::262
    return false;                                     //SlimeRoad_Controller::263
  }

  public void SecondChanceDeclined()                  //SlimeRoad_Controller::264
  {
    // Hides only the offer; the lose window stays open.
    secondChanceWindow.SetActive(false);              //SlimeRoad_Controller::265
  }
  #endregion

  #region Particles
  public void ShowFireworks()
  {
    // Plays every fireworks system together with the fireworks sound.
    for(int a = 0; a < fireworksParticles.Length; a++)
    {
      fireworksParticles[a].Play();
    }
    fireworksSound.Play();
  }
  public void HideFireworks()
  {
    // Clear(true) also clears child systems, removing particles that are still alive.
    for (int a = 0; a < fireworksParticles.Length; a++)
    {
      fireworksParticles[a].Clear(true);
    }
  }
  #endregion

  #region Banners
  private bool IsNeedShowIntBanner()
  {
      // Called after LevelUp, so currentLevel - 1 is the level just passed. From level 100 on it
      // is always true; below that it is true for even levels, so passing level 4 shows an ad and
      // passing level 5 does not.
      if (currentLevel - 1 >= 100)
      {
          return true;
      }
      if ((currentLevel - 1) %2 == 0)
      {
          return true;
      }
    return false;
 }
  #endregion

  #region Ring

  public void RingTake(SlimeRoad_Ring _ring, bool _isGenerateReward)
  {
    GameObject obj = null;

    // Only Slime and Crystal rings create a particle. Any other type leaves obj null, and the
    // position line that follows dereferences it.
    if(_ring.type == SlimeRoad_Ring_Type.Slime) //SlimeRoad_Controller::304
    {
      obj = Instantiate(particleRingTakePrefab); //SlimeRoad_Controller::305
      soundTake.Play(); //SlimeRoad_Controller::306
    }

    if(_ring.type == SlimeRoad_Ring_Type.Crystal) //SlimeRoad_Controller::307
    {
      obj = Instantiate(particleRingTakePrefab_Crystal); //SlimeRoad_Controller::308
    }

    obj.transform.position = _ring.ringCenter.position; //SlimeRoad_Controller::309
    obj.transform.rotation = _ring.ringCenter.rotation; //SlimeRoad_Controller::310
    Destroy(obj, 5f); //SlimeRoad_Controller::311

    // Only rewarded takes raise result and spawn a popup; the streak grows either way.
    if(_isGenerateReward) //SlimeRoad_Controller::312
    {
      result++; //SlimeRoad_Controller::313
      GenerateReward(); //SlimeRoad_Controller::314
    }

    // The increment comes after GenerateReward, so a reward uses the streak as it was before this
    // take: the first ring of a run is judged at 0.
    currentStreak += 1; //SlimeRoad_Controller::315
  }

  public void MissRing()  //SlimeRoad_Controller::316
  {
    // Called by parts on any missed ring; it restarts tier selection from the lowest streak.
    currentStreak = 0;                              //SlimeRoad_Controller::317

  }
  #endregion

  #region IntBanner
  public void ShowIntBanner()                     //SlimeRoad_Controller::318
  {
    // Shows an interstitial banner only when the ad service instance exists.
    if(AdMob.Instance) {AdMob.Instance.ShowInterstitialBanner();} //SlimeRoad_Controller::319
  }
  #endregion

  #region PlayerPrefs
  [ContextMenu("ClearPlayerPrefs")]
  public void ClearPlayerPrefs()                    //SlimeRoad_Controller::320
  {
    // Editor tool. Deleting every key sends the next PreInit back to level 1 and config 0.
    PlayerPrefs.DeleteAll();                        //SlimeRoad_Controller::321
  }
  #endregion

  #region ProgressBar
  public void SetProgressBarValue(float _value)                      //SlimeRoad_Controller::322
  {
    // Each new target tweens from the bar's current fill, so retargeting mid-animation continues
    // without a jump.
    progressBarValue = _value;                      //SlimeRoad_Controller::323
    tweenFill_progressBar.from = progressBar.fillAmount; //SlimeRoad_Controller::324
    tweenFill_progressBar.to = progressBarValue;    //SlimeRoad_Controller::325
    tweenFill_progressBar.ResetToBeginning();       //SlimeRoad_Controller::326
    tweenFill_progressBar.PlayForward();            //SlimeRoad_Controller::327
  }
  #endregion

  #region Reward

  public void GenerateReward()                        //SlimeRoad_Controller::328
  {
    // Each rewarded ring pays one unit of currency. The streak tier changes only the popup text,
    // and the popup takes the ball material's colour.
    GameObject obj = Instantiate(rewardPrefab, rewardsParent); //SlimeRoad_Controller::329
    SlimeRoad_Streak streak = GetStreak();            //SlimeRoad_Controller::330
    int money = 1;                                    //SlimeRoad_Controller::331

    if(RewardedVideoController.Instance != null)      //SlimeRoad_Controller::332
    {
      RewardedVideoController.Instance.AddCurrency(money, true); //SlimeRoad_Controller::333
    }

    obj.GetComponent<SlimeRoad_Reward>().ChangeText(streak.textStreak, "+"+money); //SlimeRoad_Controller::334
    obj.GetComponent<SlimeRoad_Reward>().ChangeColor(ball.mr.sharedMaterial.color); //SlimeRoad_Controller::335
  }
  private SlimeRoad_Streak GetStreak()              //SlimeRoad_Controller::336
  {
    // Scans from the last entry down. Example: minValues 0, 3 and 6 with a streak of 4 return the
    // entry at index 1. If the streak is below every minValue, the first entry is returned.
    if(streakInfo.Length == 0) {return null;}       //SlimeRoad_Controller::337
    
    for(int a = streakInfo.Length - 1; a >= 0; a--) //SlimeRoad_Controller::338
    {
      if(currentStreak >= streakInfo[a].minValue)   //SlimeRoad_Controller::339
      {
        return streakInfo[a];                       //SlimeRoad_Controller::340
      }
    }
    return streakInfo[0];                           //SlimeRoad_Controller::341
  }
  #endregion

  #region ButtonsContainer
  public void ButtonsContainerSetActive(bool _active) //SlimeRoad_Controller::342
  {
    buttonsContainer.SetActive(_active); //SlimeRoad_Controller::343
  }
  #endregion

  #region Shop
  public void OpenShopBalls()
  {
    // Opens the shared select panel on the balls list. The scroll view is reset now and again at
    // the end of the frame through the coroutine.
    selectBallsAndRoads.SetActive(true);
    selectBalls.SetActive(true);
    selectRoads.SetActive(false);

    ResetScrollView();
    StartCoroutine(ResetScrollView_Cor());
  }
  private void ResetScrollView()
  {
    if(selectSV != null)
    {
      selectSV.ResetPosition();
    }
  }
  private IEnumerator ResetScrollView_Cor()
  {
    // Runs a second reset after the frame in which the panel was activated.
    yield return new WaitForEndOfFrame();
    ResetScrollView();
  }
  public void CloseShopBalls()
  {
    // Closing balls also hides the shared panel.
    selectBallsAndRoads.SetActive(false);
    selectBalls.SetActive(false);
  }

  public void OpenShopRoads()
  {
    // Roads counterpart of OpenShopBalls, with the same double scroll reset.
    selectBallsAndRoads.SetActive(true);
    selectBalls.SetActive(false);
    selectRoads.SetActive(true);

    ResetScrollView();
    StartCoroutine(ResetScrollView_Cor());
  }
  public void CloseShopRoads()
  {
    selectBallsAndRoads.SetActive(false);
    selectRoads.SetActive(false);
  }

  public void CloseShops()
  {
    // Closes both lists, hiding the shared panel on each call.
    CloseShopBalls();
    CloseShopRoads();
  }
  #endregion
}



/// <summary>
/// Phases of a round. S2_StartFly and S4_EndFly are passed through within ChangeState and never
/// held.
/// </summary>
public enum SlimeRoad_Controller_State  {S0_None, S1_Jumping, S2_StartFly, S3_Fly, S4_EndFly, S5_JumpInTarget, S6_End}
