/*
 * Drives levels with the host's commands and checks the ready screen and clock, the hurry-up
 * flash, pausing, the pause panel's buttons, game over, the won panel and when ads show. Each test
 * begins from EngineTest's fresh start of the program, then loads or plays a level, moves time on
 * with Wait, presses keys, and calls the game's methods by name with Run. It reads the game's
 * objects directly and counts what the ad code printed. RunOutOfTime and WalkToFlagAt take a level
 * to its two endings. Where an ad depends on chance, Random is seeded first so that the draws
 * repeat.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using States = LevelManager.GameStates;

/// <summary>J4 a level's start and clock, J5 pause and the panel's buttons, J6 game over, J7 level won, J17 ads.</summary>
public class LevelTests : EngineTest
{
    /// <summary>
    /// The line is read as a regular expression, and it is matched against everything printed since
    /// the test began. The counts therefore add up over the whole test, as in "banner hidden"
    /// reaching 2 and then 3.
    /// </summary>
    int Printed(string line) => Regex.Matches(printed.ToString(), line).Count;

    static AudioSource Music => GameMusicManager.instance.audioSource;

    /// <summary>
    /// This reads the child's own active flag, so it reports true even when a parent of the child
    /// is inactive.
    /// </summary>
    static bool Shown(GameObject panel, string child) => panel.transform.Find(child).gameObject.activeSelf;

    /// <summary>Lets the level's clock run out: the player dies and the game-over panel fades in.</summary>
    static void RunOutOfTime()
    {
        // Setting the clock to zero leaves the countdown itself to bring on the death. The two
        // seconds cover the dying and the panel's fade before callers read the state.
        Find<LevelManager>().GameSecLeft = 0;
        Wait(2);
    }

    /// <summary>Walks the player into the level's flag, put just ahead of it, and lets the won panel run.</summary>
    static void WalkToFlagAt(float x)
    {
        // The flag is moved right in front of the player, so the walk is short wherever the level
        // puts the flag. The four seconds then cover the walk and the won panel.
        Find<WinningFlag>().transform.position = new Vector3(x, -2, 0);
        Run("LevelManager SetPlayerIsMoveRight");
        Wait(4);
    }

    [Fact]
    public void ALevelShowsItsReadyScreenThenRunsItsClockWithItsMusicAndTheMonstersOnScreen()
    {
        Load("3");
        // The near monster is taken before any time passes, so the same object is checked while it
        // is frozen and again after play begins.
        Monster near = GameObject.Find("NearMonsterBody").GetComponent<Monster>();
        Wait(1);
        LevelManager level = Find<LevelManager>();
        Assert.Equal(States.GettingReady, level.gameState);
        Assert.True(level.readyCanvas.activeSelf);
        Assert.Equal("Level 3", level.levelNoText.text);
        Assert.False(level.gameUICanvas.activeSelf);
        Assert.True(near.frozen);
        Assert.False(Music.isPlaying);

        // One second plus 1.5 gives the 2.5 that Play waits. Play therefore starts somewhere after
        // the first second and by the 2.5-second mark.
        Wait(1.5f);
        Assert.Equal(States.InGame, level.gameState);
        Assert.False(level.readyCanvas.activeSelf);
        Assert.True(level.gameUICanvas.activeSelf);
        Assert.Equal("MainTheme", Music.clip.name);
        Assert.True(Music.isPlaying);
        Assert.False(near.frozen);
        Assert.True(GameObject.Find("MonsterBody").GetComponent<Monster>().frozen);
        // The clock shows three digits with leading zeros, so one second after 100 it reads "099".
        Assert.Equal("100", level.GameSecLeftText.text);
        Wait(1);
        Assert.Equal("099", level.GameSecLeftText.text);
    }

    [Fact]
    public void TheHurryUpFlashesOnceAt49WithItsTickAndHoldsStillWhilePaused()
    {
        LevelManager level = Play(1);
        // Here 50.1 s minus 0.05 is 50.05 and there is no flash yet. After another 0.1 the clock
        // is at 49.95, where the flash shows and the tick plays once.
        level.GameSecLeft = 50.1f;
        Wait(0.05f);
        Assert.False(level.HurryUpObject.activeSelf);
        Wait(0.1f);
        Assert.True(level.HurryUpObject.activeSelf);
        Assert.Single(AudioSource.oneShots, s => s.clip.name == "clockTicking");

        // Three seconds of pause keep the flash on. After the resume it ends within 2.5 s, and the
        // three seconds after that bring no second tick.
        Key("Escape");
        Wait(3);
        Assert.True(level.HurryUpObject.activeSelf);
        Key("Escape");
        Wait(2.5f);
        Assert.False(level.HurryUpObject.activeSelf);
        Assert.False(level.HurryUpFlashing);
        Wait(3);
        Assert.Single(AudioSource.oneShots, s => s.clip.name == "clockTicking");
    }

    [Fact]
    public void EscapePausesAndResumesAndThePanelsButtonsTurnTheSoundRestartAndLeave()
    {
        LevelManager level = Play(1);
        // The state is read right after the key, with no Wait between them.
        Key("Escape");
        Assert.Equal(States.PausedScreen, level.gameState);
        Assert.True(level.pausedPanel.activeSelf);
        Assert.Equal(1, Printed("banner shown"));
        Assert.False(Music.isPlaying);
        Assert.False(level.gameSoundManager.audioSource.isPlaying);
        Assert.Equal(0, level.player.GetComponent<Animator>().speed);
        Assert.True(level.winningFlag.frozen);
        float clock = level.GameSecLeft;
        Wait(2);
        Assert.Equal(clock, level.GameSecLeft);

        // Sound starts enabled with a fresh preferences file, so the first SetSound mutes and the
        // second one unmutes.
        Run("LevelManager SetSound");
        Assert.False(GameManager.instance.IsSoundEnabled);
        Assert.Equal("muted", level.soundButton.image.sprite.name);
        Assert.Equal(0, Music.volume);
        Run("LevelManager SetSound");
        Assert.Equal("unmuted", level.soundButton.image.sprite.name);
        Assert.Equal(1, Music.volume);

        Key("Escape");
        Wait(0.5f);
        Assert.Equal(States.InGame, level.gameState);
        Assert.False(level.pausedPanel.activeSelf);
        // Because the count adds up over the test, this resume brings it to 2 on top of a hide
        // printed earlier.
        Assert.Equal(2, Printed("banner hidden"));
        Assert.True(Music.isPlaying);
        Assert.Equal(1, level.player.GetComponent<Animator>().speed);
        Assert.False(level.winningFlag.frozen);
        Assert.True(level.GameSecLeft < clock);

        // At 0.3 s the scene has not reloaded and the old LevelManager is still found. By 0.7 s a
        // new one from scene "1" is back on its ready screen.
        Run("LevelManager StartRestart");
        Wait(0.3f);
        Assert.Same(level, Find<LevelManager>());
        Wait(0.4f);
        Assert.Equal(3, Printed("banner hidden"));
        Assert.NotSame(level, Find<LevelManager>());
        Assert.Equal("1", SceneManager.GetActiveScene().name);
        Assert.Equal(States.GettingReady, Find<LevelManager>().gameState);

        Run("LevelManager StartLoadMenu");
        Wait(1);
        Assert.Equal("0B", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void PauseComesOnlyInPlayAndAlsoWhenTheAppLosesFocus()
    {
        // One second in, the level is still on its ready screen, so PauseGame, Escape and the
        // focus loss are all ignored.
        Load("1");
        Wait(1);
        LevelManager level = Find<LevelManager>();
        Run("LevelManager PauseGame");
        Key("Escape");
        Run("LevelManager OnApplicationPause");
        Assert.Equal(States.GettingReady, level.gameState);
        Assert.False(level.pausedPanel.activeSelf);

        Wait(1.5f);
        Run("LevelManager OnApplicationPause");
        Assert.Equal(States.PausedScreen, level.gameState);
        // After a pause from focus loss, the first Escape leaves the game paused, and only the
        // second one resumes it.
        Key("Escape");
        Wait(1);
        Assert.Equal(States.PausedScreen, level.gameState);
        Key("Escape");
        Wait(0.5f);
        Assert.Equal(States.InGame, level.gameState);

        // Once the clock has run out, neither PauseGame nor Escape moves the game out of Dying.
        RunOutOfTime();
        Run("LevelManager PauseGame");
        Key("Escape");
        Assert.Equal(States.Dying, level.gameState);
        Assert.False(level.pausedPanel.activeSelf);
    }

    [Fact]
    public void EscapeClosesTheTopmostDialogBeforeItResumes()
    {
        LevelManager level = Play(1);
        OtherDialogsManager dialogs = level.otherDialogsManager;
        // This opens the add-on panel with the game paused, then the gems panel on top of it. Each
        // Escape closes only the topmost layer, and the third Escape resumes play.
        Run("LevelManager AddOnWithPause");
        Wait(0.5f);
        Run("OtherDialogsManager GemsButtonClicked");
        Wait(0.5f);
        Key("Escape");
        Wait(0.5f);
        Assert.False(dialogs.isGemsPanelActive);
        Assert.True(dialogs.isAddOnPanelActive);
        Key("Escape");
        Wait(0.5f);
        Assert.False(dialogs.isAddOnPanelActive);
        Assert.Equal(States.PausedScreen, level.gameState);
        Key("Escape");
        Wait(0.5f);
        Assert.Equal(States.InGame, level.gameState);
    }

    [Fact]
    public void GameOverFreezesTheWorldGivesUpTheSuperFormFadesTheMusicAndShowsItsAds()
    {
        LevelManager level = Play(1);
        GameManager.instance.PlayerToSuper();
        // Seeding makes the draw that decides the interstitial repeatable.
        Random.InitState(0);
        // 0.5 s of clock plus about a second of dying falls inside the 1.6 s wait. The ads come
        // only during the following second.
        level.GameSecLeft = 0.5f;
        Wait(1.6f);
        Assert.Equal(States.Dying, level.gameState);
        Assert.True(level.gameOverPanel.activeSelf);
        Assert.True(level.winningFlag.frozen);
        Assert.False(GameManager.instance.superPlayer);
        Assert.Equal(1, GameManager.instance.gamesPlayedSession);
        Assert.Equal(2, GameMusicManager.instance.state);
        Assert.Equal(0, Printed("banner shown"));
        Assert.Equal(0, Printed("interstitial shown"));

        Wait(1);
        Assert.Equal(1, Printed("banner shown"));
        Assert.Equal(1, Printed("interstitial shown"));
        Assert.Equal(0, Music.volume);
        Assert.Equal(0, GameMusicManager.instance.state);
        // Restart clears memory but keeps the preferences file. A 0 under the default of 1 shows
        // that losing the super form was saved.
        Restart();
        Assert.Equal(0, PlayerPrefs.GetInt("superPlayer", 1));
    }

    [Fact]
    public void AWinShowsTheCoinsScoreStarsAndGemsUnlocksTheNextLevelAndGoesOnToIt()
    {
        LevelManager level = Play(1);
        WalkToFlagAt(4);
        Assert.Equal(States.Winning, level.gameState);
        // Level 1 gives 3 of its 6 coins, a score of 300 and two stars. The gems text pads the two
        // gems to four digits.
        Assert.Equal("3", level.wonCoinsObtainedText.text);
        Assert.Equal("6", level.wonCoinsAvailableText.text);
        Assert.Equal("300", level.wonScoreText.text);
        Assert.Equal(2, level.starsEarned);
        Assert.True(Shown(level.gameWonPanel, "Star2"));
        Assert.False(Shown(level.gameWonPanel, "Star3"));
        Assert.True(Shown(level.gameWonPanel, "WonButtons"));
        Assert.Equal("0002", level.wonGemsText.text);
        Assert.Equal(2, GameManager.instance.gemsOwned);
        Assert.Equal(2, GameManager.instance.levelsUnlocked);
        Assert.Equal(2, GameManager.instance.GetStarsLevel(1));
        Assert.Equal(1, Printed("banner shown"));

        Run("LevelManager StartNextLevel");
        Wait(1);
        Assert.Equal("2", SceneManager.GetActiveScene().name);
        Assert.Equal(2, Printed("banner hidden"));
    }

    [Fact]
    public void AllCoinsGiveThreeStarsAndAReplayedLevelUnlocksNothing()
    {
        // With five levels already unlocked, winning level 3 leaves the count at 5. Six coins earn
        // three stars and three gems.
        LevelManager level = Play(3);
        GameManager.instance.levelsUnlocked = 5;
        level.coinsObtainedThisLevel = 6;
        WalkToFlagAt(-4);
        Assert.Equal(3, level.starsEarned);
        Assert.True(Shown(level.gameWonPanel, "Star3"));
        Assert.Equal(3, GameManager.instance.gemsOwned);
        Assert.Equal(3, GameManager.instance.GetStarsLevel(3));
        Assert.Equal(5, GameManager.instance.levelsUnlocked);
    }

    [Fact]
    public void FewCoinsGiveOneStarAndLevel60EndsWithTheAllLevelsWonPanel()
    {
        // Putting the flag at -4 ends level 60 with few coins, giving one star and one gem.
        LevelManager level = Play(60);
        WalkToFlagAt(-4);
        Assert.Equal(1, level.starsEarned);
        Assert.False(Shown(level.gameWonPanel, "Star2"));
        Assert.True(Shown(level.gameWonPanel, "WonButtons"));
        Assert.Equal(1, GameManager.instance.gemsOwned);

        // On the last level, StartNextLevel shows the all-levels-won child and stays on scene "60"
        // instead of loading another scene.
        Run("LevelManager StartNextLevel");
        Wait(1);
        Assert.True(Shown(level.gameWonPanel, "AllLevelsWon"));
        Assert.Equal("60", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheInterstitialFollowsItsRuleOverTheSessionsGameOvers()
    {
        Play(1);
        // The 0, 1, 1 pattern rests on the draws from seed 14 as well as on the session's count of
        // games. Drawing more or fewer random numbers before these game overs would change it.
        Random.InitState(14);
        RunOutOfTime();
        Assert.Equal(0, Printed("interstitial shown"));

        Run("LevelManager StartRestart");
        // The 3.5 s cover the reload and the 2.5 s ready screen, so the clock is zeroed in play.
        Wait(3.5f);
        RunOutOfTime();
        Assert.Equal(1, Printed("interstitial shown"));

        Run("LevelManager StartRestart");
        Wait(3.5f);
        RunOutOfTime();
        Assert.Equal(1, Printed("interstitial shown"));
        Assert.Equal(3, GameManager.instance.gamesPlayedSession);
    }

    [Fact]
    public void ALaterInterstitialWaitsFor73AndAHalfSecondsAndIsReloadedEachTime()
    {
        LevelManager level = Play(1);
        GameManager game = GameManager.instance;
        (game.gamesPlayedSession, game.interstitialBefore, game.secSinceLastInterstitial) = (2, true, 73.4);
        level.CheckInterstitial();
        Assert.Equal(0, Printed("interstitial shown"));
        game.secSinceLastInterstitial = 73.5;
        level.CheckInterstitial();
        Assert.Equal(0, game.secSinceLastInterstitial);
        game.secSinceLastInterstitial = 80;
        level.CheckInterstitial();
        Assert.Equal(2, Printed("interstitial shown"));
    }

    [Fact]
    public void NoAdIsShownWithAdsRemoved()
    {
        Play(1);
        // The pause and the game over after this would otherwise print a banner and, with seed 0,
        // an interstitial.
        GameManager.instance.DisAbleAds();
        Key("Escape");
        Wait(0.5f);
        Key("Escape");
        Wait(0.5f);
        Random.InitState(0);
        RunOutOfTime();
        Assert.Equal(0, Printed("banner shown"));
        Assert.Equal(0, Printed("interstitial shown"));
    }
}
