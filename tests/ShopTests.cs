/*
 * Drives the skin shop, the in-level add-on panel, the gem store and rewarded videos through named
 * button handlers. The tests check gems, unlock flags, button sprites and the printed analytics
 * and purchase lines. Run invokes a handler by name, and Wait gives panel fades time to finish
 * before GameObject.Find looks for a panel. UnityPurchasing.pays and Advertisement.nextResult
 * decide whether a purchase or a video succeeds, and the printed text records each purchase
 * attempt with its outcome.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>J13 skin shop, J14 in-level add-ons, J15 gem packs and remove-ads, J16 rewarded video.</summary>
public class ShopTests : EngineTest
{
    /// <summary>
    /// GameObject.Find returns null for a missing or inactive object, so this throws when the named
    /// object is not active.
    /// </summary>
    static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();

    /// <summary>
    /// Button states such as locked, unlocked, selected and taken are told apart by the name of the
    /// sprite shown.
    /// </summary>
    static string Sprite(string name) => Get<UnityEngine.UI.Image>(name).sprite.name;

    [Fact]
    public void SkinShopOpensWithTheGemCountShowsPricesSellsEachSkinAndOpensTheGemShopWhenShort()
    {
        // 99 gems is one short of the cheapest skin's price of 100, so pressing that skin must
        // open the gem shop and change nothing.
        Load("0B");
        GameManager game = GameManager.instance;
        game.AddGem(99);
        Run("LevelSelectionManager SkinButtonPressed");
        Wait(0.5f);
        // Gem counts are shown padded to four digits, so 99 reads 0099.
        Assert.Equal("0099", Get<UnityEngine.UI.Text>("GemsCount").text);
        SkinOption pyjamas = Get<SkinOption>("Skin_1");
        Assert.True(pyjamas.priceText.enabled && pyjamas.lockedImage.enabled && pyjamas.gemImage.enabled);
        Assert.Equal("100", pyjamas.priceText.text);
        Assert.False(pyjamas.radiation.activeSelf);

        Run("Skin_1 ButtonPressed");
        Wait(0.5f);
        Assert.NotNull(GameObject.Find("GemsPanel"));
        Assert.False(game.PyjamasUnlocked);
        Assert.Equal(99, game.gemsOwned);
        Assert.DoesNotContain("SkinUnlocked", printed.ToString());
        Run("OtherDialogsManager GemsPanelFadeOut");
        Wait(0.5f);

        // Topping up to 1000 covers all five prices, 100+150+200+250+300 = 1000, so the loop ends
        // at 0 gems. prices[0] only pads the array so that the indices match the button numbers.
        game.AddGem(901);
        int[] prices = { 0, 100, 150, 200, 250, 300 };
        int left = 1000;
        for (int i = 1; i <= 5; i++)
        {
            Run("Skin_" + i + " ButtonPressed");
            left -= prices[i];
            Assert.Contains("analytics SkinUnlocked skin_no=" + i, printed.ToString());
            Assert.Equal(left, game.gemsOwned);
            Assert.Equal(left.ToString("0000"), Get<UnityEngine.UI.Text>("GemsCount").text);
            SkinOption skin = Get<SkinOption>("Skin_" + i);
            Assert.False(skin.priceText.enabled || skin.lockedImage.enabled || skin.gemImage.enabled);
            Assert.Equal("skin_unlocked", skin.buttonImage.sprite.name);
        }
        // Buying a skin does not select it: the selection stays at skin 0, and no gem shop is left
        // open.
        Assert.Equal(0, game.skinSelected);
        Assert.Null(GameObject.Find("GemsPanel"));
    }

    [Fact]
    public void ChoosingAnOwnedSkinRefreshesEveryButtonAndDressesThePlayerAndItsFireballs()
    {
        Load("0B");
        GameManager game = GameManager.instance;
        game.unlockPyjamas(); game.unlockPirate(); game.unlockBear(); game.unlockGentleman(); game.unlockNinja();
        Run("LevelSelectionManager SkinButtonPressed");
        Wait(0.5f);
        Assert.Equal("skin_selected", Sprite("Skin_0"));
        // Selecting from 5 down to 0 checks that each press gives exactly one button the selected
        // sprite and resets every other button to unlocked.
        for (int i = 5; i >= 0; i--)
        {
            Run("Skin_" + i + " ButtonPressed");
            Assert.Equal(i, game.skinSelected);
            for (int j = 0; j <= 5; j++)
            {
                Assert.Equal(i == j ? "skin_selected" : "skin_unlocked", Sprite("Skin_" + j));
            }
        }
        // Skin 4 is chosen last so that the player's and the fireball's animator states can be
        // matched against the gentleman state names.
        Run("Skin_4 ButtonPressed");

        Play(1);
        Assert.True(Find<PlayerController>().anim.GetCurrentAnimatorStateInfo(0).IsName("player_gentleman_normal_resting"));
        // The resting animator state reflects both the skin and the super state, so the level is
        // played again after PlayerToSuper.
        game.PlayerToSuper();
        Play(1);
        Assert.True(Find<PlayerController>().anim.GetCurrentAnimatorStateInfo(0).IsName("player_gentleman_super_resting"));
        Run("LevelManager SetPlayerShootButtonDown");
        Assert.True(Find<Player_Projectile>().anim.GetCurrentAnimatorStateInfo(0).IsName("player_fireball_gentleman"));
    }

    [Fact]
    public void AddOnsBoughtInThePausedPanelWaitForTheResumeButTimeFreezesAtOnce()
    {
        LevelManager level = Play(1);
        GameManager game = GameManager.instance;
        game.AddGem(100);
        // Starting from 100 gems, add-ons 2, 3 and 4 leave 10, so together they cost 90.
        Run("LevelManager AddOnWithPause");
        Wait(0.5f);
        Assert.Equal(LevelManager.GameStates.PausedScreen, level.gameState);
        Assert.NotNull(GameObject.Find("AddOnPanel"));
        Assert.Equal("0100", Get<UnityEngine.UI.Text>("GemsCount").text);

        Run("AddOn_2 ButtonPressed");
        Run("AddOn_3 ButtonPressed");
        Run("AddOn_4 ButtonPressed");
        Assert.Equal(10, game.gemsOwned);
        Assert.Equal("0010", Get<UnityEngine.UI.Text>("GemsCount").text);
        // Time freezes as soon as the add-on is bought, while the super and invincible effects
        // wait for play to resume. Pressing a taken add-on again charges nothing.
        Assert.True(level.isTimeFrozen);
        Assert.Equal(PlayerController.PlayerStates.Normal, level.player.playerState);
        Assert.False(level.player.isInvincible);
        for (int i = 2; i <= 4; i++)
        {
            AddOnOption addOn = Get<AddOnOption>("AddOn_" + i);
            Assert.Equal("addon_taken", addOn.buttonImage.sprite.name);
            Assert.False(addOn.priceText.enabled || addOn.gemImage.enabled);
            Run("AddOn_" + i + " ButtonPressed");
        }
        Assert.Equal(10, game.gemsOwned);

        Run("OtherDialogsManager AddOnPanelFadeOut");
        Wait(0.5f);
        // Escape resumes play. The pending effects then apply, and GameSecLeft stays still because
        // time is frozen.
        Key("Escape");
        Wait(1);
        Assert.Equal(LevelManager.GameStates.InGame, level.gameState);
        Assert.NotEqual(PlayerController.PlayerStates.Normal, level.player.playerState);
        Assert.True(level.player.isInvincible);
        float secondsLeft = level.GameSecLeft;
        Wait(2);
        Assert.Equal(secondsLeft, level.GameSecLeft);
    }

    [Fact]
    public void AddOnsWithoutPauseKeepThePlayGoingAndOpenTheGemShopWhenShortAndRemoveAdsStartsItsPurchase()
    {
        LevelManager level = Play(1);
        GameManager game = GameManager.instance;
        // 39 gems: add-on 4 costs 20 and leaves 19. That is too few for add-ons 2 and 3, which
        // cost 70 together, so each of them opens the gem shop instead.
        game.AddGem(39);
        Run("LevelManager AddOnWithoutPause");
        Wait(0.5f);
        Assert.Equal(LevelManager.GameStates.InGame, level.gameState);
        Assert.NotNull(GameObject.Find("AddOnPanel"));

        Run("AddOn_4 ButtonPressed");
        // Without a pause the time freeze still applies at once, as the unchanged GameSecLeft
        // shows.
        float secondsLeft = level.GameSecLeft;
        Wait(1);
        Assert.Equal(secondsLeft, level.GameSecLeft);
        Assert.Equal(19, game.gemsOwned);

        foreach (int i in new[] { 2, 3 })
        {
            Run("AddOn_" + i + " ButtonPressed");
            Wait(0.5f);
            Assert.NotNull(GameObject.Find("GemsPanel"));
            Run("OtherDialogsManager GemsPanelFadeOut");
            Wait(0.5f);
            Assert.Null(GameObject.Find("GemsPanel"));
        }
        Assert.Equal(19, game.gemsOwned);
        // Failed buys leave no pending effect, and add-on 2 keeps its unbought sprite.
        Assert.False(level.toSuperPending || level.invinciblePending);
        Assert.Equal("addon_2", Sprite("AddOn_2"));

        // Add-on 1 is remove-ads, a store purchase rather than a gem price. With pays not set in
        // this test, the store declines it.
        Run("AddOn_1 ButtonPressed");
        Assert.Contains("purchase disable_ads: declined", printed.ToString());
        Assert.False(game.adsDisabled);
    }

    [Fact]
    public void EveryProductOfTheStoreStartsItsPurchaseAndUnpaidNothingChanges()
    {
        Load("0B");
        Run("LevelSelectionManager SkinButtonPressed");
        Wait(0.5f);
        Run("OtherDialogsManager GemsButtonClicked");
        Wait(0.5f);
        // Product ids line up with pack buttons 1 to 6; index 0 is not used.
        string[] products = { "", "100gems", "228gems", "588gems", "1338gems", "2888gems", "8688gems" };
        for (int i = 1; i <= 6; i++)
        {
            Run("GemPack_" + i + " ButtonPressed");
            Assert.Contains("purchase " + products[i] + ": declined", printed.ToString());
        }
        Run("OtherDialogsManager AddOnPanelFadeIn");
        Wait(0.5f);
        Run("AddOn_1 ButtonPressed");
        Assert.Contains("purchase disable_ads: declined", printed.ToString());
        // Declined purchases leave the gems, the ads flag, the reward panel and the remove-ads
        // sprite untouched.
        Assert.Equal(0, GameManager.instance.gemsOwned);
        Assert.False(GameManager.instance.adsDisabled);
        Assert.False(Find<OtherDialogsManager>().gemsUnlockedObject.activeSelf);
        Assert.Equal("addon_1", Sprite("AddOn_1"));
    }

    [Fact]
    public void PaidPacksAddTheirGemsWithTheImageForTheAmountAndRemoveAdsTurnsAdsOff()
    {
        Play(1);
        // Every store purchase succeeds for the rest of this test.
        UnityPurchasing.pays = true;
        Run("LevelManager AddOnWithPause");
        Wait(0.5f);
        Run("OtherDialogsManager GemsButtonClicked");
        Wait(0.5f);
        // Totals add up: after pack 2 there are 100 + 228 = 328 gems, shown as 0328. The reward
        // panel shows the amount of the pack just bought and the image gems1 to gems6 by pack
        // number.
        int[] amounts = { 0, 100, 228, 588, 1338, 2888, 8688 };
        int total = 0;
        OtherDialogsManager dialogs = Find<OtherDialogsManager>();
        for (int i = 1; i <= 6; i++)
        {
            Run("GemPack_" + i + " ButtonPressed");
            total += amounts[i];
            Assert.Equal(total, GameManager.instance.gemsOwned);
            Assert.Equal(total.ToString("0000"), Get<UnityEngine.UI.Text>("GemsCount").text);
            Wait(0.5f);
            Assert.True(dialogs.gemsUnlockedObject.activeSelf);
            Assert.Equal(amounts[i].ToString(), dialogs.gemsUnlockedPanel.gemsText.text);
            Assert.Equal("gems" + i, dialogs.gemsUnlockedPanel.gemsImage.sprite.name);
        }

        Run("AddOn_1 ButtonPressed");
        Assert.True(GameManager.instance.adsDisabled);
        Assert.Equal("addon_taken", Sprite("AddOn_1"));
        Assert.False(Get<AddOnOption>("AddOn_1").priceText.enabled);
        // A second press on the taken remove-ads button must not start another purchase, so the
        // log holds a single attempt.
        Run("AddOn_1 ButtonPressed");
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(printed.ToString(), "purchase disable_ads"));
    }

    [Fact]
    public void RewardedVideoInLevelSelectionGivesFiveGemsAndThePanelThatTheCloseButtonOrEscapeCloses()
    {
        Load("0B");
        OtherDialogsManager dialogs = Find<OtherDialogsManager>();
        // A finished video pays 5 gems and opens the reward panel with the gems1 image.
        Run("LevelSelectionManager ViewAdPressed");
        Assert.Contains("rewarded video shown", printed.ToString());
        Assert.Equal(5, GameManager.instance.gemsOwned);
        Wait(0.5f);
        Assert.True(dialogs.gemsUnlockedObject.activeSelf);
        Assert.Equal("5", dialogs.gemsUnlockedPanel.gemsText.text);
        Assert.Equal("gems1", dialogs.gemsUnlockedPanel.gemsImage.sprite.name);

        Run("GemsUnlockedPanel CloseButtonPressed");
        Wait(0.5f);
        Assert.False(dialogs.gemsUnlockedObject.activeSelf);
        Assert.False(dialogs.isGemsUnlockedActive);

        // The second video raises the gems to 10, and Escape closes its panel just as the close
        // button did.
        Run("LevelSelectionManager ViewAdPressed");
        Wait(0.5f);
        Key("Escape");
        Wait(0.5f);
        Assert.False(dialogs.gemsUnlockedObject.activeSelf);
        Assert.Equal(10, GameManager.instance.gemsOwned);
    }

    [Fact]
    public void RewardedVideoFromALevelAndTheDialogsPaysOnlyWhenFinished()
    {
        LevelManager level = Play(1);
        OtherDialogsManager dialogs = Find<OtherDialogsManager>();
        // Skipped and failed videos are tried in turn; neither pays nor shows the panel.
        foreach (ShowResult result in new[] { ShowResult.Skipped, ShowResult.Failed })
        {
            Advertisement.nextResult = result;
            Run("LevelManager ViewAdPressed");
            Wait(0.5f);
            Assert.Equal(0, GameManager.instance.gemsOwned);
            Assert.False(dialogs.gemsUnlockedObject.activeSelf);
        }

        Advertisement.nextResult = ShowResult.Finished;
        Run("LevelManager ViewAdPressed");
        Assert.Equal(5, GameManager.instance.gemsOwned);
        // The panel from a video watched in the level is seen once PauseGame runs. Escape then
        // closes only the panel, and the level stays paused.
        Run("LevelManager PauseGame");
        Wait(0.5f);
        Assert.True(dialogs.gemsUnlockedObject.activeSelf);
        Key("Escape");
        Wait(0.5f);
        Assert.False(dialogs.gemsUnlockedObject.activeSelf);
        Assert.Equal(LevelManager.GameStates.PausedScreen, level.gameState);

        // The dialogs' own video button pays another 5, reaching 10, and shows the panel again.
        Run("OtherDialogsManager ViewAdPressed");
        Wait(0.5f);
        Assert.Equal(10, GameManager.instance.gemsOwned);
        Assert.True(dialogs.gemsUnlockedObject.activeSelf);
    }
}
