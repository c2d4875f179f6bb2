/*
 * Plays each job of the game end to end through Game, whose constructor starts the host, seeds
 * Random with 0, sends Debug output to Printed and applies saved prefs before the scene shows.
 * Each test then drives play with typed commands such as send, wait, touch and release, and reads
 * the results from the Instance singletons, from objects found by name, from PlayerPrefs and from
 * the printed lines. Game sets global state and the assembly turns off parallel tests, so the
 * tests run one at a time. Some tests build a second Game partway through to start over with
 * different saved prefs.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// One test a job of ../shared/jobs.md, played through the start's scene and commands.
public class JobTests
{
    /// <summary>
    /// Expression-bodied, so each read fetches Controller.Instance again and follows whichever Game
    /// was built last.
    /// </summary>
    static SlimeRoad_Controller C => Game.Controller;

    [Fact]
    public void LevelStart_ReadsSavedLevelAndConfig_BuildsRoadAndPlacesBall()
    {
        // With no prefs given, the expected 1, 0, 0 are the start's defaults for level, config and
        // difficulty.
        new Game();
        Assert.Equal((1, 0, 0), (C.currentLevel, C.configNum, C.difficulty));

        // A second Game starts the host again, this time with level 4 and config 2 saved through
        // pref commands before the scene shows.
        new Game("SlimeRoad_CurrentLevel 4", "CurrentConfig 2");
        Assert.Equal((4, 2, 2), (C.currentLevel, C.configNum, C.difficulty));
        Assert.Equal("music2", C.musicSound.clip.name);
        Assert.Equal(52, C.scoreToEndLevel);
        Assert.Equal(20, C.totalResult);
        Assert.Equal(("4", "5"), (C.labelCurLevel.text, C.labelNextLevel.text));
        Assert.Same(SlimeRoad_ColorSettings.Instance.colorSettings[1], SlimeRoad_ColorSettings.Instance.currentColorSettings);
        Assert.Equal(18, SlimeRoad_RoadGenerator.Instance.parts.Count);
        Assert.Same(SlimeRoad_RoadGenerator.Instance.parts[0], Game.Ball.curPart);
        Assert.True(Game.IsOpen("TapToGo"));
        Assert.Equal(4, PlayerPrefs.GetInt("Achieve_SlimeRoad_LevelReached"));
    }

    [Fact]
    public void TapToGo_StartsJumpingAndResumesMusic()
    {
        new Game().Do("send Controller GameTap");
        Assert.Equal(SlimeRoad_Controller_State.S1_Jumping, C.state);
        Assert.False(Game.IsOpen("TapToGo"));
        Assert.True(C.musicSound.isPlaying);
    }

    [Fact]
    public void Bounce_ScoresFinishedPartsLeavesBlotsAndRemovesPartsBehind()
    {
        var g = new Game();
        // Parts missing from the generator's list are the ones already behind the ball. They are
        // captured now so the test can later check that they were destroyed.
        SlimeRoad_Part[] behind = Game.All<SlimeRoad_Part>().Where(p => !SlimeRoad_RoadGenerator.Instance.parts.Contains(p)).ToArray();
        Assert.Equal(2, behind.Length);
        g.Do("send Controller GameTap", "wait 2.5");
        // A range instead of a single score allows for one part more or less over the 2.5 s of
        // bouncing.
        Assert.InRange(C.currentScore, 11, 13);
        Assert.True(C.progressBar.fillAmount > 0.1f);
        // p == null goes through Object's overloaded operator, so a destroyed part counts as null
        // even though the array still holds it.
        Assert.All(behind, p => Assert.True(p == null));
        Assert.True(g.Said("sound: jump") && g.Said("vibrate: 30 ms"));
        // Take(1) means this passes when there are several blots and only requires at least one.
        // Single then returns that blot for the colour check.
        Blot blot = Assert.Single(Game.All<Blot>().Take(1));
        Assert.Equal(Game.Ball.mr.sharedMaterial.color, blot.mr.material.color);
    }

    [Fact]
    public void Steer_DragMovesTheBallSideways()
    {
        // Drag(0.1f) touches at 0.5 and then at 0.6 of the screen width before releasing, which
        // steers by one tenth of a width.
        var g = new Game().Do("send Controller GameTap").Drag(0.1f);
        // The third argument compares to 3 decimal places, which absorbs float error from the
        // touch positions.
        Assert.Equal(0.4f, C.currentRotationValue, 3);
        g.Do("wait 0.05");
        Assert.Equal(0.2f, Game.Ball.targetPosition.localPosition.x, 3);
    }

    [Fact]
    public void Rings_TakenGiveRewardCoinAndStreak_FarOnesAreLostAndBreak()
    {
        // One second of jumping reaches the first ring, and taking it must update result, coins
        // and streak together.
        var g = new Game().Do("send Controller GameTap", "wait 1");
        Assert.Equal((1, 1, 1), (C.result, RewardedVideoController.Instance.coins, C.currentStreak));
        Assert.Equal("Good", Game.Label("RewardStreak").text);
        Assert.Equal("+1", Game.Label("RewardValue").text);
        Assert.Equal(Game.Ball.mr.sharedMaterial.color, Game.Label("RewardValue").color);
        Assert.Single(Game.All<SlimeRoad_ParticleRingTake>());

        // The far ring is looked up before time passes, so the same object can be checked after it
        // is lost.
        SlimeRoad_Ring far = Game.All<SlimeRoad_Ring>().Single(r => r.gameObject.name == "Ring10");
        g.Do("wait 1");
        Assert.True(g.Said("sound: ringLost"));
        Assert.Equal(0, C.currentStreak);
        // A part that is no longer kinematic is moved every frame by Physics.Step, so this shows
        // that the ring came apart.
        Assert.False(far.parts[0].isKinematic);

        g.Do("wait 10.5");
        // Ring12 is sampled twice, 0.1 s apart. Any change in its local x shows that it moves,
        // without pinning down a speed.
        SlimeRoad_Ring moving = Game.All<SlimeRoad_Ring>().Single(r => r.gameObject.name == "Ring12");
        float x = moving.transform.localPosition.x;
        g.Do("wait 0.1");
        Assert.NotEqual(x, moving.transform.localPosition.x);
    }

    [Fact]
    public void Fly_JumperLaunchesTrailCrystalSlowsTimeAndEndBuildsRoadBelow()
    {
        var g = new Game().Do("send Controller GameTap", "wait 5");
        Assert.Equal(SlimeRoad_Controller_State.S3_Fly, C.state);
        Assert.True(g.Said("sound: startFly"));
        Assert.Contains(Game.All<Transform>(), t => t.gameObject.name == "TrailBit(Clone)" && t.position.y < 50);
        Assert.Contains(Game.All<SlimeRoad_Ring>(), r => r.type == SlimeRoad_Ring_Type.Crystal);
        // Every ring, the crystal included, must hang under a parent transform.
        Assert.All(Game.All<SlimeRoad_Ring>(), r => Assert.NotNull(r.transform.parent));

        // By 7.6 s in total the crystal must have been taken, giving one unit of custom currency
        // and its sound, and slowing time below scale 1.
        g.Do("wait 2.6");
        Assert.Equal(1, Pet.CustomCurrencyData.Instance.customCurrency);
        Assert.True(g.Said("sound: crystal"));
        Assert.True(Time.timeScale < 1f);

        // By 12.6 s in total the flight must be over, with the ball back on a road built low
        // enough to sit below height 1.
        g.Do("wait 5");
        Assert.Equal(SlimeRoad_Controller_State.S1_Jumping, C.state);
        Assert.Equal(3, SlimeRoad_RoadGenerator.Instance.howManyRoadsWasGenerated);
        Assert.True(Game.Ball.curPart.transform.position.y < 1f);
    }

    [Fact]
    public void Finish_TargetEndsLevelWithRewardWinWindowAndLevelUp()
    {
        // level1.txt is read from the test output directory, and each of its lines runs as one
        // command.
        var g = new Game().Script("level1.txt");
        Assert.True(g.Said("sound: win") && g.Said("sound: fireworks"));
        Assert.Equal("Level  1  Completed", Game.Label("WinLabel").text);
        Assert.Equal("Your result: 16/20", Game.Label("YourResultWin").text);
        Assert.Equal(2, PlayerPrefs.GetInt("SlimeRoad_CurrentLevel"));
        Assert.Equal(2, Pet.CustomCurrencyData.Instance.customCurrency);
        Assert.Equal(16 + 24, RewardedVideoController.Instance.coins);
        Assert.Equal(2, C.currentLevel);
    }

    [Fact]
    public void Lose_CrashShowsLoseWindowResultAndPercent()
    {
        // A drag of 0.125, a little more than the steering test's 0.1, must end the round within
        // one second.
        var g = new Game().Do("send Controller GameTap").Drag(0.125f).Do("wait 1");
        Assert.Equal(SlimeRoad_Controller_State.S6_End, C.state);
        Assert.True(Game.IsOpen("LoseWindow"));
        Assert.False(Game.IsOpen("SecondChanceWindow"));
        Assert.Equal("Your result: 0/20", Game.Label("YourResultLose").text);
        Assert.Equal("7% Completed", Game.Label("PercentLabel").text);
        Assert.NotNull(C.loseSpr[0].sprite2D);
        Assert.Contains(Game.All<SlimeRoad_ParticleRingTake>(), p => p.gameObject.name == "LoseParticle(Clone)");
        Assert.True(g.Said("sound: lose"));
    }

    /// <summary>
    /// 8.2 s lies between the 5 s at which the fly test already sees flight and the 12.6 s at which
    /// it sees jumping again, so this crash happens mid-flight.
    /// </summary>
    static Game CrashInFlight() => new Game().Do("send Controller GameTap", "wait 8.2").Drag(0.125f).Do("wait 1");

    [Fact]
    public void SecondChance_ResumesInFlightWithRingPutAway_OrCountdownCloses()
    {
        CrashInFlight();
        Assert.True(Game.IsOpen("SecondChanceWindow"));
        SlimeRoad_Ring ring = Game.Ball.curPart.ring;
        // The Game returned by CrashInFlight is discarded, so commands go straight to
        // Host.Execute.
        Host.Execute("send Controller ActivateSecondChance");
        Assert.False(Game.IsOpen("LoseWindow") || Game.IsOpen("SecondChanceWindow"));
        Assert.True(Game.IsOpen("TapToGo"));
        Assert.False(ring.gameObject.activeSelf);
        Host.Execute("send Controller GameTap");
        Assert.Equal(SlimeRoad_Controller_State.S3_Fly, C.state);

        // A fresh crash followed by 5.1 s with no input lets the second-chance window close by
        // itself and leave only the lose window.
        CrashInFlight().Do("wait 5.1");
        Assert.False(Game.IsOpen("SecondChanceWindow"));
        Assert.True(Game.IsOpen("LoseWindow"));
    }

    [Fact]
    public void Restart_ResetsTheRoundAndShowsAds()
    {
        var g = new Game().Do("send Controller GameTap", "wait 1", "send Controller BtnReset");
        Assert.Equal((SlimeRoad_Controller_State.S0_None, 0, 1), (C.state, C.currentScore, C.countLoses));
        Assert.True(Game.IsOpen("TapToGo"));
        g.Do("send Controller FastGameOver", "send Controller ShowIntBanner");
        Assert.Equal(2, C.countLoses);
        Assert.True(g.Said("ad: interstitial banner"));
        // currentLevel is set on the field only and not saved, so the label check after the reset
        // shows that the label follows the field.
        C.currentLevel = 3;
        g.Do("send Controller ResetGameAfterWin");
        Assert.True(g.Said("ad: interstitial"));
        Assert.Equal("3", C.labelCurLevel.text);
    }

    [Fact]
    public void Shop_SelectsBallAndRoad_LockedItemRefuses()
    {
        var g = new Game().Do("send Controller OpenShopBalls", "send BallItem1 SelectThis");
        // At level 1 item 1 turns grey and Model0 stays the shown ball, which is how the shop
        // refuses a locked item.
        Assert.Equal(new Color(0.3f, 0.3f, 0.3f), C.ballsInShop[1].spriteBall.color);
        Assert.True(Game.IsOpen("ShopBalls") && Game.IsOpen("Model0"));
        g.Do("send Controller OpenShopRoads", "send RoadItem1 SelectThis");
        Assert.False(Game.IsOpen("Shop"));
        Assert.Equal(1, PlayerPrefs.GetInt("SlimeRoad_ColorSettings_CurrentRoad"));
        Assert.Equal(SlimeRoad_ColorSettings.Instance.roadMaterialsNeon[1].materials[2].GetColor("_EmissionColor"),
            SlimeRoad_MaterialEmission.Instance.startColor[2]);

        // At saved level 2 the same item is no longer locked: it is shown, saved as the last
        // model, and the shop closes.
        new Game("SlimeRoad_CurrentLevel 2").Do("send Controller OpenShopBalls", "send BallItem1 SelectThis");
        Assert.True(Game.IsOpen("Model1") && !Game.IsOpen("Model0") && !Game.IsOpen("Shop"));
        Assert.Equal(1, PlayerPrefs.GetInt("SlimeRoad_Ball_LastModel"));
    }

    [Fact]
    public void Themes_CycleByLevel_BallTakesColour_EmissionPulses()
    {
        SlimeRoad_ColorSettings settings = null;
        foreach (int level in new[] { 1, 2, 3 })
        {
            new Game("SlimeRoad_CurrentLevel " + level);
            settings = SlimeRoad_ColorSettings.Instance;
            // Themes alternate, so levels 1, 2 and 3 map to colour settings 0, 1 and 0 through
            // (level - 1) % 2.
            Assert.Same(settings.colorSettings[(level - 1) % 2], settings.currentColorSettings);
            Assert.Equal(settings.currentColorSettings.ballColor, Game.Ball.mr.sharedMaterial.color);
            Assert.Equal(settings.currentColorSettings.ballColor, C.labelNextLevel.transform.parent.GetComponent<UI2DSprite>().color);
        }
        Material road = SlimeRoad_RoadGenerator.Instance.mats[0];
        SlimeRoad_MaterialEmission emission = SlimeRoad_MaterialEmission.Instance;
        Color before = road.GetColor("_EmissionColor");
        Host.Execute("wait 0.2");
        Color start = emission.startColor[0], now = road.GetColor("_EmissionColor");
        Assert.NotEqual(before, now);
        Assert.NotEqual(Color.black, start);
        // The blue channel gives the pulse factor. The next check then requires every channel to
        // equal the start colour times that same factor.
        float pulse = now.b / start.b;
        Assert.InRange(pulse, emission.minValue, emission.maxValue);
        Assert.Equal(start * pulse, now);
    }

    [Fact]
    public void Spin_CrystalTurnsUntilTheEnd()
    {
        var g = new Game().Do("send Controller GameTap", "wait 5");
        Rigidbody crystal = Game.All<SlimeRoad_RandomRotation>()[0].GetComponent<Rigidbody>();
        Assert.True(crystal.angularVelocity.magnitude > 0);
        // Ending the round as a loss must stop the crystal's spin within 0.1 s.
        g.Do("send Controller GameOver false", "wait 0.1");
        Assert.Equal(Vector3.zero, crystal.angularVelocity);
    }

    [Fact]
    public void EditorTools_RunByName()
    {
        var g = new Game("SlimeRoad_CurrentLevel 2");
        g.Do("send Controller ClearPlayerPrefs");
        Assert.False(PlayerPrefs.HasKey("SlimeRoad_CurrentLevel"));
        g.Do("send ColorSettings SetSettings");
        Assert.Same(SlimeRoad_ColorSettings.Instance.colorSettings[0], SlimeRoad_ColorSettings.Instance.currentColorSettings);
        // verticesInfo is emptied first, so only CalculateVertexInfo can bring it back to 4
        // entries.
        SlimeRoad_RoadGenerator.Instance.verticesInfo.Clear();
        g.Do("send RoadGenerator CalculateVertexInfo");
        Assert.Equal(4, SlimeRoad_RoadGenerator.Instance.verticesInfo.Count);
        SlimeRoad_Part part = SlimeRoad_RoadGenerator.Instance.partPrefab.GetComponent<SlimeRoad_Part>();
        part.verticesInfo.Clear();
        part.CalculateVertexInfo();
        Assert.Equal(new[] { 0, 1, 2, 3 }, part.verticesInfo.Select(v => v.vertexIndex));
        Material road = SlimeRoad_RoadGenerator.Instance.mats[1];
        g.Do("send MaterialEmission SetColorsFromMaterials");
        Assert.Equal(road.GetColor("_EmissionColor"), SlimeRoad_MaterialEmission.Instance.startColor[1]);
        SlimeRoad_Ring ring = Game.All<SlimeRoad_Ring>().First(r => r.gameObject.name == "Ring6");
        // The tween's target is zeroed first, so the rebuilt value of from * 6 can only come from
        // BreakRing3_ChangeTweens.
        ring.tweensPos_breakRing3[0].to = Vector3.zero;
        g.Do("send Ring6 BreakRing3_ChangeTweens");
        Assert.Equal(ring.tweensPos_breakRing3[0].from * 6, ring.tweensPos_breakRing3[0].to);
    }

    [Fact]
    public void HGShop_TabsOpenPages_SelectMarksItem_LockedRefuses()
    {
        var g = new Game().Do("send HGTab1 OnClick");
        Assert.True(Game.IsOpen("HGPage1") && !Game.IsOpen("HGPage0"));
        HG_Shop shop = HG_Shop.Instance;
        Assert.Equal(("TabOff", "TabOn"), (shop.tabs[0].GetComponent<UI2DSprite>().sprite2D.name, shop.tabs[1].GetComponent<UIButton>().normalSprite2D.name));
        g.Do("send HGItem3 SelectThis");
        Assert.Equal(1, PlayerPrefs.GetInt("SlimeRoad_ColorSettings_CurrentRoad"));
        Assert.True(Game.IsOpen("HGItem3Selected") && !Game.IsOpen("HGItem2Selected"));
        g.Do("send HGTab0 OnClick", "send HGItem1 SelectThis");
        Assert.True(Game.IsOpen("Model0") && Game.IsOpen("HGItem0Selected"));
    }

    [Fact]
    public void KnifeShop_MarksSavedKnifeAndMovesTheMark()
    {
        var g = new Game("PlayerKnife 1");
        Assert.True(Game.IsOpen("Knife1Icon"));
        g.Do("send Knife2 SetActiveKnife");
        Assert.True(Game.IsOpen("Knife2Icon") && !Game.IsOpen("Knife1Icon"));
        Assert.Equal(2, PlayerPrefs.GetInt("PlayerKnife"));
    }

    [Fact]
    public void Sounds_EachPlayPlaysItsClip_LoseAtHalfVolume()
    {
        var g = new Game().Do("send SoundManager PlayGetMoney", "send SoundManager PlayRingBrake", "send SoundManager PlayLoose");
        Assert.True(g.Said("sound: getMoney") && g.Said("sound: ringBrake"));
        Assert.True(g.Said("sound: knifeLose at volume 0.5"));
    }

    [Fact]
    public void MuteSound_TogglesSavesAndIsRestored()
    {
        // One click mutes the music, swaps the button's icons and saves 1, and a second click
        // undoes all three.
        var g = new Game().Do("send MuteButton OnClick");
        Assert.True(C.musicSound.mute);
        Assert.True(Game.IsOpen("SoundOff") && !Game.IsOpen("SoundOn"));
        Assert.Equal(1, PlayerPrefs.GetInt("MusicIsMuted"));
        g.Do("send MuteButton OnClick");
        Assert.False(C.musicSound.mute);
        Assert.Equal(0, PlayerPrefs.GetInt("MusicIsMuted"));

        // A new Game with MusicIsMuted 1 saved checks that the start restores the mute.
        new Game("MusicIsMuted 1");
        Assert.True(C.musicSound.mute);
        Assert.True(Game.IsOpen("SoundOff"));
    }

    [Fact]
    public void SceneReload_UnloadsAndLoadsWithLoadingLabel()
    {
        var g = new Game("SlimeRoad_CurrentLevel 2");
        SlimeRoad_Controller old = C;
        g.Do("send SceneReloader ReloadScene SlimeRoad false", "wait 0.1");
        // Compared with ==, so through Object's overloaded operator a destroyed controller counts
        // as null.
        Assert.True(old == null);
        Assert.Equal("Loading.", Game.Label("LoadingLabel").text);
        g.Do("wait 1");
        Assert.False(Game.IsOpen("LoadingLabel"));
        Assert.Equal(2, C.currentLevel);
        // Reloading must not leave a second SceneReloader behind.
        Assert.Single(Game.All<SceneReloader>());
    }

    [Fact]
    public void Texts_GiveWinAndLoseLabelsTheirWords()
    {
        new Game();
        // texts[0] and texts[2] are overwritten before GameOver is called directly, so the labels
        // show which entries they take their words from.
        LanguageTexts.Instance.texts[0].text = "Stage";
        LanguageTexts.Instance.texts[2].text = "done";
        C.GameOver(true);
        // Entry 0 comes first and then the level, with two spaces on each side.
        Assert.Equal("Stage  1  Completed", C.winLabel.text);
        C.GameOver(false);
        Assert.EndsWith("% done", C.percentLabel.text);
    }
}
