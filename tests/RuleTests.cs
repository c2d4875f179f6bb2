/*
 * Tests the game's rules by building a Game, then either setting fields on the shared controller
 * or sending text commands through Do and Host.Execute. Each test checks printed lines, open
 * windows, labels, coins or saved PlayerPrefs. Every test builds a Game before it reads C. Game
 * time moves only through "wait" commands.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The rules, branches and error paths that the jobs rest on.
public class RuleTests
{
    /// <summary>
    /// Re-reads Game.Controller on every access rather than holding one controller across the new
    /// Game calls.
    /// </summary>
    static SlimeRoad_Controller C => Game.Controller;

    /// <summary>
    /// Reads the streak label of the last child under rewardsParent, taken here as the reward
    /// GenerateReward just made; it needs at least one child, since zero children would ask for
    /// index -1.
    /// </summary>
    static string NewestRewardText() =>
        C.rewardsParent.GetChild(C.rewardsParent.childCount - 1).GetComponent<SlimeRoad_Reward>().rewardLabel_streak.text;

    [Fact]
    public void StreakTier_IsTheHighestReached()
    {
        new Game();
        // The cases sit on the tier edges: 2 is still Good, 3 becomes Great!, and 6 and everything
        // above it, such as 40, is Excellent!.
        foreach (var (streak, text) in new[] { (0, "Good"), (2, "Good"), (3, "Great!"), (5, "Great!"), (6, "Excellent!"), (40, "Excellent!") })
        {
            C.currentStreak = streak;
            C.GenerateReward();
            Assert.Equal(text, NewestRewardText());
        }
    }

    [Fact]
    public void Interstitials_EveryTenthResetAndAfterOddWinsOrFromLevel101()
    {
        var g = new Game();
        // Nine resets show no interstitial, the tenth shows exactly one, and countLoses is back to
        // 0 afterwards.
        for (int i = 0; i < 9; i++) g.Do("send Controller BtnReset");
        Assert.DoesNotContain("ad: interstitial", g.Printed);
        g.Do("send Controller BtnReset");
        Assert.Single(g.Printed, "ad: interstitial");
        Assert.Equal(0, C.countLoses);

        // Below 101 only odd levels show an ad (3 yes, 2 and 4 no); from 101 on, both 101 and 102
        // show one.
        foreach (var (levelAfterWin, shown) in new[] { (2, false), (3, true), (4, false), (101, true), (102, true) })
        {
            // Cleared for each case so that Said sees only this win's output.
            g.Printed.Clear();
            C.currentLevel = levelAfterWin;
            g.Do("send Controller ResetGameAfterWin");
            Assert.Equal(shown, g.Said("ad: interstitial"));
        }
    }

    [Fact]
    public void TargetMoney_ComesFromRingsByDifficulty()
    {
        new Game();
        // With result 10, difficulties 0, 1 and 2 pay 15, 17 and 20 coins, while difficulty 3 pays
        // 4; the paid amount is the change in coins, so the starting balance does not matter.
        foreach (var (difficulty, paid) in new[] { (0, 15), (1, 17), (2, 20), (3, 4) })
        {
            int before = RewardedVideoController.Instance.coins;
            C.difficulty = difficulty;
            C.result = 10;
            C.GameOver_Target("Good", 4, Color.white);
            Assert.Equal(paid, RewardedVideoController.Instance.coins - before);
        }
    }

    [Fact]
    public void TargetReward_ByDistanceFromCentre_PastEveryThresholdGetsTheLast()
    {
        foreach (var (distance, text) in new[] { (0.02f, "Perfect!"), (0.1f, "Great!"), (0.3f, "Good"), (0.6f, "Close"), (1.2f, "Close") })
        {
            // A fresh Game for each case keeps one target's reward from leaking into the next.
            new Game();
            SlimeRoad_Target target = Object.Instantiate(SlimeRoad_RoadGenerator.Instance.targetPrefab).GetComponent<SlimeRoad_Target>();
            target.transform.position = new Vector3(0, 20, 0);
            Host.Execute("wait 0.02");
            target.tweenPos.enabled = false;
            GameObject ball = new GameObject("Probe");
            // A tiny probe collider sits the given horizontal distance from centerPoint; 1.2 is
            // past every threshold and still gets the last text, Close.
            ball.AddComponent<BoxCollider>().size = Vector3.one * 0.01f;
            ball.transform.position = target.centerPoint.position + new Vector3(distance, 0, 0);
            Host.Execute("wait 0.02");
            Assert.Equal(text, Game.Label("RewardAfterTargetStreak").text);
        }
    }

    [Fact]
    public void SecondChance_OnlyPast40PercentAndOnceARound()
    {
        new Game();
        // With the 52-long level from the Score test, 20 is about 38 percent and gets no window,
        // while 21 is about 40.4 percent and does.
        C.currentScore = 20;
        C.GameOver(false);
        Assert.False(Game.IsOpen("SecondChanceWindow"));

        C.ResetGame();
        C.currentScore = 21;
        C.GameOver(false);
        Assert.True(Game.IsOpen("SecondChanceWindow"));
        // Once the chance is used, a second GameOver in the same round does not reopen the window.
        C.ActivateSecondChance();
        C.GameOver(false);
        Assert.False(Game.IsOpen("SecondChanceWindow"));

        C.ResetGame();
        // With this component disabled, even a score of 30 gets no window.
        C.slimeRoadSecondChanceTBI.enabled = false;
        C.currentScore = 30;
        C.GameOver(false);
        Assert.False(Game.IsOpen("SecondChanceWindow"));
    }

    [Fact]
    public void Steering_ClampedAndOnlyOneFingerDrags()
    {
        // Two drags of 0.2 already pin rotation at 1, and a drag of -0.8 pins it at -1.
        var g = new Game().Do("send Controller GameTap").Drag(0.2f).Drag(0.2f);
        Assert.Equal(1f, C.currentRotationValue);
        g.Drag(-0.8f);
        Assert.Equal(-1f, C.currentRotationValue);

        g.Do("touch 0.5", "wait 0.05");
        // With two touches the pointer move is ignored; after dropping to one touch, oldPosX takes
        // the new 0.7 while rotation stays -1.
        Input.touches = new Touch[2];
        Input.mousePosition = new Vector3(0.7f * Screen.width, 0, 0);
        g.Do("wait 0.05");
        Assert.Equal((0f, -1f), (C.oldPosX, C.currentRotationValue));
        Input.touches = new Touch[1];
        g.Do("wait 0.02");
        Assert.Equal((0.7f, -1f), (C.oldPosX, C.currentRotationValue));
    }

    [Fact]
    public void Score_ClampedToTheLevelLength()
    {
        new Game();
        // The setter clamps to 0..52, so 100 reads back 52 and -3 reads back 0; after half a
        // second the progress bar is full.
        C.currentScore = 100;
        Assert.Equal(52, C.currentScore);
        Host.Execute("wait 0.5");
        Assert.Equal(1f, C.progressBar.fillAmount);
        C.currentScore = -3;
        Assert.Equal(0, C.currentScore);
    }

    [Fact]
    public void ChangeModel_PastTheModels_ShowsTheFirstAndKeepsTheSavedOne()
    {
        // Model index 2 is past the end, so an error is logged and Model0 is shown, while the
        // saved index stays 1.
        var g = new Game("SlimeRoad_Ball_LastModel 1");
        Assert.True(Game.IsOpen("Model1"));
        g.Do("send Ball ChangeModel 2");
        Assert.True(g.Said("error: _index >= models.Length"));
        Assert.True(Game.IsOpen("Model0") && !Game.IsOpen("Model1"));
        Assert.Equal(1, PlayerPrefs.GetInt("SlimeRoad_Ball_LastModel"));
    }

    [Fact]
    public void SetSettings_PastTheThemes_LogsAndPicksAValidOne()
    {
        // Theme 5 logs an error yet leaves a listed setting current; road 2 logs an error and the
        // saved road stays 0.
        var g = new Game().Do("send ColorSettings SetSettings 5");
        Assert.True(g.Said("error: Wrong Color Index"));
        Assert.Contains(SlimeRoad_ColorSettings.Instance.currentColorSettings, SlimeRoad_ColorSettings.Instance.colorSettings);
        g.Do("send ColorSettings ChangeRoad 2");
        Assert.True(g.Said("error: _roadNum >= roadMaterials.Length"));
        Assert.Equal(0, PlayerPrefs.GetInt("SlimeRoad_ColorSettings_CurrentRoad"));
    }

    [Fact]
    public void Reload_AskedDuringAReload_IsIgnored()
    {
        // The second request arrives 0.1 s into the first and names a missing scene; it is
        // dropped, so no error is printed and the reload ends on SlimeRoad.
        var g = new Game().Do("send SceneReloader ReloadScene SlimeRoad false", "wait 0.1", "send SceneReloader ReloadScene Missing false", "wait 1");
        Assert.Equal("SlimeRoad", SceneReloader.Instance.levelName);
        Assert.DoesNotContain(g.Printed, l => l.StartsWith("error"));
        Assert.NotNull(C);
        Assert.False(SceneReloader.Instance.isReloadNow);
    }
}
