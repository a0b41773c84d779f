/*
 * Drives the main menu scene 0A and the level selection scene 0B through named actions, Escape
 * presses and timed waits, then checks the result on the scene objects, the music and sound
 * sources and the printed log. The level selection tests set progress in PlayerPrefs before a
 * Restart, so the next load reads fresh values. The menu tests show that the mute setting survives
 * quitting and that the objects kept across scenes survive a scene change.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>J2: the main menu (MainMenuManager).</summary>
public class MainMenuTests : EngineTest
{
    [Fact]
    public void TheOpeningEndsInTheMenuThemeAndPlayLeadsToLevelSelectionWithTheSameKeptObjects()
    {
        // The menu needs about two seconds after loading to reach state 1. The Escape test shows
        // that a key pressed before then opens nothing.
        Load("0A");
        Wait(2);
        Assert.Equal(1, Find<MainMenuManager>().state);
        GameMusicManager music = GameMusicManager.instance;
        Assert.Equal("MainMenuTheme", music.audioSource.clip.name);
        Assert.True(music.audioSource.isPlaying);
        GameManager game = GameManager.instance;

        Run("MainMenuManager PlayButtonPressed");
        Wait(1);
        Assert.Equal("0B", SceneManager.GetActiveScene().name);
        // Assert.Single fails on zero or on two instances, so a new scene that adds its own
        // GameManager, music manager or AdManager next to the kept one breaks this test. Same also
        // demands the very object seen in 0A.
        Assert.Same(game, Assert.Single(Object.FindObjectsOfType<GameManager>()));
        Assert.Same(music, Assert.Single(Object.FindObjectsOfType<GameMusicManager>()));
        Assert.Single(Object.FindObjectsOfType<AdManager>());
        Assert.True(music.audioSource.isPlaying);
    }

    [Fact]
    public void TheSoundButtonFlipsTheIconMutesEverythingAndIsKeptAfterQuitting()
    {
        Load("0A");
        Wait(2);
        // TurnSound acts on both the music manager and the scene's GameSoundManager, so both
        // volumes are checked.
        Run("MainMenuManager TurnSound");
        Assert.Equal("sound_off", Find<MainMenuManager>().soundButton.image.sprite.name);
        Assert.Equal(0, GameMusicManager.instance.audioSource.volume);
        Assert.Equal(0, Find<GameSoundManager>().audioSource.volume);
        // YesPressed is the exit dialog's confirm, and the quit is seen only through the printed
        // log.
        Run("MainMenuManager YesPressed");
        Assert.Contains("quit", printed.ToString());

        // After a Restart and a fresh load of 0A the muted state must come back, so the setting is
        // kept outside the scene objects.
        Restart();
        Load("0A");
        Wait(2);
        Assert.Equal("sound_off", Find<MainMenuManager>().soundButton.image.sprite.name);
        Assert.Equal(0, GameMusicManager.instance.audioSource.volume);
        // The clip list is cleared first, so the single one-shot counted afterwards is the click
        // played by the unmuting press.
        AudioSource.oneShots.Clear();
        Run("MainMenuManager TurnSound");
        Assert.Equal("sound_on", Find<MainMenuManager>().soundButton.image.sprite.name);
        Assert.Equal(1, GameMusicManager.instance.audioSource.volume);
        Assert.Equal(1, Find<GameSoundManager>().audioSource.volume);
        Assert.Equal("buttonClicked", Assert.Single(AudioSource.oneShots).clip.name);
    }

    [Fact]
    public void EscapeOpensTheExitDialogAndClosesItOnlyOnceItIsIn()
    {
        Load("0A");
        MainMenuManager menu = Find<MainMenuManager>();
        // Pressed before the menu has settled, Escape opens nothing.
        Key("Escape");
        Assert.Null(GameObject.Find("ExitDialog"));
        Wait(2);
        // This press opens the dialog. The next press, sent at once, finds the menu in state 2 and
        // leaves the dialog open. Only after half a second does the menu reach state 3, where
        // Escape closes the dialog and the menu returns to state 1.
        Key("Escape");
        Assert.NotNull(GameObject.Find("ExitDialog"));
        Key("Escape");
        Assert.Equal(2, menu.state);
        Wait(0.5f);
        Assert.Equal(3, menu.state);
        Key("Escape");
        Wait(0.5f);
        Assert.Equal(1, menu.state);
        Assert.Null(GameObject.Find("ExitDialog"));

        // OpenLink takes the address from the action's argument, and the call is seen through the
        // printed log.
        Run("MainMenuManager OpenLink https://example.org");
        Assert.Contains("open URL https://example.org", printed.ToString());
    }
}

/// <summary>J3: level selection (LevelSelectionManager, Level_Button).</summary>
public class LevelSelectionTests : EngineTest
{
    /// <summary>
    /// Level buttons are found by the name Level_ followed by the level number, e.g. Level_41, and
    /// the script is read off that object.
    /// </summary>
    static Level_Button Button(int level) => GameObject.Find("Level_" + level).GetComponent<Level_Button>();

    /// <summary>
    /// Sets up progress for a test: levelsUnlocked and two stars for level 3 are written and saved
    /// before Restart, so the reload of 0B builds its buttons from them. With gamePlayed, one game
    /// is recorded and 0B is loaded a second time so the screen is built with that count. The short
    /// wait lets the scene's first frames run before any check.
    /// </summary>
    static void StartWith(int levelsUnlocked, bool gamePlayed = false)
    {
        PlayerPrefs.SetInt("levelsUnlocked", levelsUnlocked);
        PlayerPrefs.SetInt("starsLevel_3", 2);
        PlayerPrefs.Save();
        Restart();
        Load("0B");
        if (gamePlayed)
        {
            GameManager.instance.AddGame();
            Load("0B");
        }
        Wait(0.1f);
    }

    [Fact]
    public void AnUnlockedButtonLoadsItsLevelAndALockedOneShowsTheLock()
    {
        // With no progress set, only level 1 is open, with zero stars. Level 2 shows the lock
        // sprite and hides its stars.
        Load("0B");
        Wait(0.1f);
        Assert.True(GameMusicManager.instance.audioSource.isPlaying);
        Assert.Equal("MainMenuTheme", GameMusicManager.instance.audioSource.clip.name);
        Assert.True(Button(1).myButton.interactable);
        Assert.Equal("star_0", Button(1).star_image.sprite.name);
        Assert.False(Button(2).myButton.interactable);
        Assert.Equal("locked", Button(2).button_image.sprite.name);
        Assert.False(Button(2).star_object.activeSelf);

        Run("LevelSelectionManager GreenToIce");
        Assert.True(Find<LevelSelectionManager>().anim.GetCurrentAnimatorStateInfo(0).IsName("LevelSelection_GreenToIce"));
        // Pressing an open level first sets the music manager to state 2, and the level scene 1 is
        // active 0.6 seconds later.
        Run("Level_1 ButtonPressed");
        Assert.Equal(2, GameMusicManager.instance.state);
        Wait(0.6f);
        Assert.Equal("1", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ALockedButtonIsNotPressable()
    {
        Load("0B");
        // A locked button logs that it is not pressable. It neither changes the scene nor touches
        // the music state, even a second later.
        Run("Level_2 ButtonPressed");
        Wait(1);
        Assert.Contains("Level_2 is not pressable", printed.ToString());
        Assert.Equal("0B", SceneManager.GetActiveScene().name);
        Assert.NotEqual(2, GameMusicManager.instance.state);
    }

    [Fact]
    public void TheWorldTheLocksAndTheStarsFollowProgress()
    {
        // Each pair gives the unlocked count and the world view the screen must open on. 20 and 21
        // sit on each side of the green to ice limit, and 40 and 41 on each side of the ice to
        // desert limit.
        foreach ((int unlocked, string world) in new[] { (20, "ViewGreenWorld"), (21, "ViewIceWorld"), (40, "ViewIceWorld"), (41, "ViewDesert") })
        {
            StartWith(unlocked);
            Assert.True(Find<LevelSelectionManager>().anim.GetCurrentAnimatorStateInfo(0).IsName("LevelSelection_" + world));
        }
        // These checks run against the last setup, 41 levels: level 3 shows the two stars
        // StartWith saved, 41 is open, and 42, one past the count, is locked.
        Assert.Equal("star_2", Button(3).star_image.sprite.name);
        Assert.True(Button(41).myButton.interactable);
        Assert.Equal("locked", Button(42).button_image.sprite.name);

        // With one level open, the lock sprite depends on the world: levels 21 to 40 use
        // locked_snow, while 20 and 41 use locked.
        StartWith(1);
        Assert.Equal("locked", Button(20).button_image.sprite.name);
        Assert.Equal("locked_snow", Button(21).button_image.sprite.name);
        Assert.Equal("locked_snow", Button(40).button_image.sprite.name);
        Assert.Equal("locked", Button(41).button_image.sprite.name);

        Run("LevelSelectionManager ToMainMenUPressed");
        Wait(0.6f);
        Assert.Equal("0A", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheMenuThemeStartsOnlyWhenItIsNotAlreadyOn()
    {
        // Returning from level 1 to the menu must switch the music to the menu theme and state 1.
        Play(1);
        Run("LevelManager StartLoadMenu");
        Wait(1);
        Assert.Equal("0B", SceneManager.GetActiveScene().name);
        Assert.Equal("MainMenuTheme", GameMusicManager.instance.audioSource.clip.name);
        Assert.Equal(1, GameMusicManager.instance.state);

        // Forcing state 1 while the castle clip plays shows that level selection checks only the
        // state. It sees 1, takes the theme as already on and leaves CastleTheme playing.
        GameMusicManager.instance.Play(3);
        GameMusicManager.instance.state = 1;
        Load("0B");
        Wait(0.1f);
        Assert.Equal("CastleTheme", GameMusicManager.instance.audioSource.clip.name);
    }

    [Fact]
    public void AskToRateShowsOnceWhenNotRatedWithSeventeenLevelsAndAGamePlayed()
    {
        // The prompt needs both at least seventeen levels and a recorded game. With 16 levels and
        // a game, or 17 levels and no game, it stays hidden.
        StartWith(16, gamePlayed: true);
        Assert.False(Find<LevelSelectionManager>().askRateDisplaying);
        StartWith(17);
        Assert.False(Find<LevelSelectionManager>().askRateDisplaying);

        StartWith(17, gamePlayed: true);
        // GameObject's bool conversion is true only for a live object, so this checks that the
        // panel exists.
        Assert.True(GameObject.Find("AskRatePanel"));
        // Rating opens the store page and hides the panel, and the next load of 0B does not show
        // the panel again.
        Run("LevelSelectionManager AskRateYes");
        Assert.Contains("open URL https://play.google.com/store/apps/details?id=", printed.ToString());
        Assert.Null(GameObject.Find("AskRatePanel"));
        Load("0B");
        Wait(0.1f);
        Assert.False(Find<LevelSelectionManager>().askRateDisplaying);
    }

    [Fact]
    public void EscapeClosesTheTopmostDialogOnceItIsIn()
    {
        // The setup leaves the rate prompt open. Skins and then gems are opened while it shows,
        // the gems panel without a wait.
        StartWith(17, gamePlayed: true);
        Run("LevelSelectionManager SkinButtonPressed");
        Wait(0.5f);
        Run("OtherDialogsManager GemsButtonClicked");
        // The first Escape removes the rate panel at once. After the second press the gems panel
        // is still there. Each later press, given half a second to play out, removes one panel,
        // gems before skins.
        Key("Escape");
        Assert.Null(GameObject.Find("AskRatePanel"));
        Key("Escape");
        Wait(0.5f);
        Assert.True(GameObject.Find("GemsPanel"));
        Key("Escape");
        Wait(0.5f);
        Assert.Null(GameObject.Find("GemsPanel"));
        Assert.True(GameObject.Find("SkinsPanel"));
        Key("Escape");
        Wait(0.5f);
        Assert.Null(GameObject.Find("SkinsPanel"));
    }
}
