/*
 * Checks that GameManager's progress and settings start at their defaults, follow their
 * keep-the-best and limit rules, and come back unchanged after Restart and a fresh activation of
 * the persistent scene objects. Each test gets its GameManager from StartPersistentObjects and
 * fetches it again after every Restart, so the later assertions read the newly loaded instance.
 */
using UnityEngine;
using Xunit;

/// <summary>J1: progress and settings are kept (GameManager).</summary>
public class ProgressTests : EngineTest
{
    /// <summary>
    /// Activates the persistent scene objects and returns the GameManager singleton; call it again
    /// after each Restart to get the current instance.
    /// </summary>
    static GameManager StartPersistentObjects()
    {
        Engine.Activate(Scenes.Persistent(false).ToArray());
        return GameManager.instance;
    }

    [Fact]
    public void ProgressLoadsWithDefaultsKeepsTheBestAndComesBackAfterARestart()
    {
        GameManager game = StartPersistentObjects();
        Assert.Equal(1, game.levelsUnlocked);
        Assert.True(game.IsSoundEnabled);
        Assert.Equal(0, game.gemsOwned);
        Assert.Same(Object.FindObjectOfType<AdManager>(), game.adMan);

        // Stars keep the best result: 2 and then 1 for level 5 leaves 2. A write of 3 to level 61
        // is not kept, and level 0, never written, also reads 0.
        game.SetStarsLevel(5, 2);
        game.SetStarsLevel(5, 1);
        Assert.Equal(2, game.GetStarsLevel(5));
        game.SetStarsLevel(61, 3);
        Assert.Equal(0, game.GetStarsLevel(0));
        Assert.Equal(0, game.GetStarsLevel(61));

        // Gems stop at 999999999, so 999999990 plus 20 ends there. Reducing by more than is owned
        // ends at 0 rather than going negative.
        game.AddGem(999999990);
        game.AddGem(20);
        Assert.Equal(999999999, game.gemsOwned);
        game.ReduceGem(1000000000);
        Assert.Equal(0, game.gemsOwned);
        game.AddGem(7);

        Restart();
        game = StartPersistentObjects();
        Assert.Equal(2, game.GetStarsLevel(5));
        Assert.Equal(7, game.gemsOwned);
    }

    [Fact]
    public void SkinsSettingsAndUnlocksSurviveQuittingAndStartingAgain()
    {
        GameManager game = StartPersistentObjects();
        game.unlockPyjamas();
        game.unlockPirate();
        game.unlockBear();
        game.unlockGentleman();
        game.unlockNinja();
        game.SelectSkin(4);
        game.PlayerRates();
        game.DisAbleAds();
        game.PlayerToSuper();
        // Two UnlockLevel calls raise the default of 1 to 3, and TurnSound switches the default
        // enabled sound off. Both are expected back after the restart.
        game.UnlockLevel();
        game.UnlockLevel();
        game.TurnSound();
        Application.Quit();

        Restart();
        game = StartPersistentObjects();
        Assert.True(game.PyjamasUnlocked && game.PirateUnlocked && game.BearUnlocked && game.GentlemanUnlocked && game.NinjaUnlocked);
        Assert.Equal(4, game.skinSelected);
        Assert.True(game.playerRated);
        Assert.True(game.adsDisabled);
        Assert.True(game.superPlayer);
        Assert.Equal(3, game.levelsUnlocked);
        Assert.False(game.IsSoundEnabled);

        // Going back to normal must be kept as well: the super state set in the earlier run is
        // gone after another restart.
        game.PlayerToNormal();
        Restart();
        game = StartPersistentObjects();
        Assert.False(game.superPlayer);
    }
}
