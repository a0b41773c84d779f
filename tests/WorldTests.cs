using System.Linq;
using UnityEngine;
using Xunit;
using States = PlayerController.PlayerStates;

/// <summary>J11 coins, boxes and food; J12 hazards, platforms and scenery.</summary>
public class WorldTests : EngineTest
{
    static PlayerController Player => Find<PlayerController>();

    static T Add<T>(GameObject root) where T : Component
    {
        root.SetActive(true);
        return root.GetComponentInChildren<T>();
    }

    static void Jump()
    {
        Run("LevelManager SetPlayerJumpButtonDown");
        Wait(0.4f);
        Run("LevelManager SetPlayerJumpButtonUp");
    }

    static void Walk(float seconds)
    {
        Run("LevelManager SetPlayerIsMoveRight");
        Wait(seconds);
        Run("LevelManager SetPlayerNotMoveRight");
    }

    static int Played(string clip) => AudioSource.oneShots.Count(s => s.clip.name == clip);

    static RewardBox Box(RewardBox.RewardType type, float x = -6, int appearance = 0)
    {
        GameObject group = Scenes.RewardBox("Box", x, Scenes.BoxY, type);
        group.transform.GetChild(0).GetChild(0).GetComponent<RewardBox>().appearance = appearance;
        return Add<RewardBox>(group);
    }

    static LevelManager PlaySuper()
    {
        PlayerPrefs.SetInt("superPlayer", 1);
        return Play(1);
    }

    [Fact]
    public void LevelOneCountsItsCoinsAndPaysForCoinsAndKnocks()
    {
        LevelManager level = Play(1);
        Assert.Equal("006", level.coinsAvailableText.text);
        Walk(1.3f);
        Wait(0.5f);
        Assert.Equal(2, level.coinsObtainedThisLevel);
        Walk(0.9f);
        Wait(0.5f);
        Jump();
        Jump();
        Assert.Equal("005", level.coinsObtainedText.text);
        Assert.Equal(700, level.scoreObtainedInLevel);
        Assert.Equal(2, Played("coinEarned"));
        Assert.Equal("006", Play(1).coinsAvailableText.text);
    }

    [Fact]
    public void ACoinPaysOnceAndGlittersWhileTheWorldRuns()
    {
        LevelManager level = Play(1);
        GameObject coin = Scenes.Coin(-6, -2.5f);
        Add<CollectableCoin>(coin);
        Assert.Equal(7, LevelManager.coinsThisLevel);
        Wait(0.1f);
        GameObject glitter = Find<Coin_Glitter>().gameObject;
        Assert.False(coin.activeSelf);
        Assert.Equal((1, 100, 1), (level.coinsObtainedThisLevel, level.scoreObtainedInLevel, Played("floatingCoinCollected")));
        Run("LevelManager PauseGame");
        Wait(1);
        Assert.True(glitter.activeSelf);
        Run("LevelManager UnPauseGame");
        Wait(0.6f);
        Assert.False(glitter.activeSelf);

        GameObject shredded = Scenes.Coin(-11.4f, 0);
        shredded.SetActive(true);
        Wait(0.1f);
        Assert.False(shredded.activeSelf);
        Assert.Equal(1, level.coinsObtainedThisLevel);
    }

    [Fact]
    public void ACoinBoxPaysAFlyingCoinAKnockUntilItsKnocksOrItsTimeRunOut()
    {
        LevelManager level = Play(1);
        RewardBox box = Box(RewardBox.RewardType.Coin);
        box.knocksLeft = 2;
        Jump();
        Assert.Single(box.flyingCoins, c => c.activeSelf);
        Run("LevelManager PauseGame");
        Wait(1);
        Assert.Single(box.flyingCoins, c => c.activeSelf);
        Run("LevelManager UnPauseGame");
        Wait(0.6f);
        Assert.DoesNotContain(box.flyingCoins, c => c.activeSelf);
        Jump();
        Jump();
        Assert.Equal(2, level.coinsObtainedThisLevel);
        Assert.True(box.parentAnim.GetBool("isExhausted"));

        box.transform.parent.parent.gameObject.SetActive(false);
        box = Box(RewardBox.RewardType.Coin);
        box.ExpiryDuration = 1;
        Assert.Equal(6 + 3 + 3, LevelManager.coinsThisLevel);
        Jump();
        Wait(1);
        Jump();
        Jump();
        Assert.Equal(4, level.coinsObtainedThisLevel);
        Assert.Equal(1, box.knocksLeft);
    }

    [Fact]
    public void AHiddenBoxShowsOnItsFirstKnockAndTheCooldownLetsOneBoxOfTwoPay()
    {
        LevelManager level = Play(1);
        RewardBox[] boxes = { Box(RewardBox.RewardType.Coin, -6.5f, 10), Box(RewardBox.RewardType.Coin, -5.5f, 10) };
        Assert.All(boxes, b => Assert.True(b.isHidden));
        Jump();
        Assert.Equal(1, level.coinsObtainedThisLevel);
        Assert.Single(boxes, b => !b.isHidden && b.parentAnim.GetBool("isActive"));
    }

    [Fact]
    public void AFoodBoxReleasesOneFoodThatRisesWalksOffALedgeTurnsAtAWallAndMakesTheNormalPlayerSuper()
    {
        LevelManager level = Play(1);
        Scenes.Block("Wall", 0, Scenes.GroundTop + 0.75f, 1, 1.5f).SetActive(true);
        Box(RewardBox.RewardType.TransformFood);
        Jump();
        Jump();
        Assert.Single(Object.FindObjectsOfType<TransformFood>());
        Assert.Equal(1, Played("collectableAppears"));
        Wait(0.3f);
        TransformFood food = Find<TransformFood>();
        Assert.True(food.Appeared);
        float onBox = food.transform.position.y;
        Wait(1.2f);
        Assert.InRange(food.transform.position.y, Scenes.GroundTop + 0.39f, onBox - 2);
        Assert.True(food.transform.position.x > -5);
        Assert.Equal(2, food.moveSpeed);
        Wait(1.5f);
        Assert.Equal((-2f, -1f), (food.moveSpeed, food.transform.parent.localScale.x));
        Wait(2);
        Assert.Null(Find<TransformFood>());
        Assert.Equal((States.Normal2Super, 1000), (Player.playerState, level.scoreObtainedInLevel));
        Wait(1);
        Assert.Equal(States.Super, Player.playerState);
    }

    [Fact]
    public void InvincibleFoodRisesAndMakesThePlayerInvincibleForFiveHundredPoints()
    {
        LevelManager level = Play(1);
        RewardBox box = Box(RewardBox.RewardType.Invincible);
        box.spawnPoint.localPosition = new Vector3(1.5f, -2.3f, 0);
        Jump();
        Jump();
        Assert.Equal(1, Played("collectableAppears"));
        Scenes.Spike(-3).SetActive(true);
        Walk(1);
        Assert.True(Player.isInvincible);
        Assert.Null(Find<InvincibleFood>());
        Assert.Equal(500, level.scoreObtainedInLevel);
        Wait(1);
        Assert.True(Player.transform.position.x > -3);
        Assert.Equal(LevelManager.GameStates.InGame, level.gameState);
    }

    [Fact]
    public void ABrickBumpsForTheNormalPlayerAndBreaksForTheSuperOne()
    {
        LevelManager level = Play(1);
        GameObject group = Scenes.Brick(-6, Scenes.BoxY);
        Animator anim = Add<Animator>(group);
        Run("LevelManager SetPlayerJumpButtonDown");
        Wait(0.1f);
        Assert.True(anim.GetBool("isJump"));
        Wait(0.3f);
        Run("LevelManager SetPlayerJumpButtonUp");
        Assert.False(anim.GetBool("isJump"));
        Assert.Equal((1, 0), (Played("brickBumped"), level.scoreObtainedInLevel));
        Player.UpgradeToSuper();
        Wait(1.1f);
        Jump();
        Assert.Equal((1, 50), (Played("brickSmashed"), level.scoreObtainedInLevel));
        Assert.False(anim.GetComponent<BoxCollider2D>().enabled);
        Wait(0.5f);
        Assert.False(group.activeSelf);
    }

    [Fact]
    public void LevelOnesSpikeFreezesWithTheWorldAndHurtsThePlayerWhoWalksIntoIt()
    {
        LevelManager level = Play(1);
        Spike spike = Find<Spike>();
        Run("LevelManager PauseGame");
        Assert.False(spike.boxCol.enabled);
        Run("LevelManager UnPauseGame");
        Wait(0.5f);
        Assert.True(spike.boxCol.enabled);
        Walk(5);
        Assert.Equal(LevelManager.GameStates.Dying, level.gameState);
        Assert.Equal(1, Played("playerDies"));
    }

    static string State(Component c) =>
        $"{c.transform.position}{c.transform.rotation.Degrees():0.0}{c.GetComponentInParent<Animator>()?.speed}{c.GetComponent<Collider2D>()?.enabled}";

    [Fact]
    public void TheWorldsObjectsFreezeOnPauseAndOnThePlayersTransitions()
    {
        PlaySuper();
        GameObject scenery = Scenes.Root("Scenery");
        scenery.AddComponent<Animator>();
        scenery.AddComponent<MovingBGObject>();
        Cannon cannon = Add<Cannon>(WorldObjects.Cannon(8));
        Component[] parts =
        {
            Add<MovingPlatform>(WorldObjects.MovingPlatform(-2, -1, 1)), Add<CyclicPlatform>(WorldObjects.CyclicPlatform(0, 2)),
            Add<Bubble>(WorldObjects.Bubble(2, 0)), Add<UpDownFireball>(WorldObjects.UpDownFireball(4, -3)),
            Add<RotatingFireStick>(WorldObjects.FireStick(6, 2)), Add<TubeTrap>(WorldObjects.TubeTrap(3, 3)),
            Add<SpringJumper>(WorldObjects.Spring(-3)), Add<MovingBGObject>(scenery), Find<Spike>(),
            Find<CollectableCoin>(), Find<RewardBox>(), Find<BreakableBlock>(),
        };
        Wait(0.5f);
        parts = parts.Append(cannon.shells[0].transform).ToArray();
        string[] Snap() => parts.Select(State).ToArray();

        Run("LevelManager PauseGame");
        string[] frozen = Snap();
        Wait(1);
        Assert.Equal(frozen, Snap());
        Run("LevelManager UnPauseGame");
        Wait(0.6f);
        Assert.All(frozen.Zip(Snap()), p => Assert.NotEqual(p.First, p.Second));

        Scenes.Spike(-6).SetActive(true);
        Wait(0.1f);
        Assert.Equal((States.Super2Normal, 1), (Player.playerState, Played("TransitDown")));
        frozen = Snap();
        Wait(0.5f);
        Assert.Equal(frozen, Snap());
        Wait(0.6f);
        Assert.All(frozen.Zip(Snap()), p => Assert.NotEqual(p.First, p.Second));
        Scenes.Spike(-6).SetActive(true);
        Wait(0.1f);
        Assert.Equal(States.Normal, Player.playerState);
    }

    [Fact]
    public void APlayerKillerStartsTheDeathOfEvenTheSuperPlayerOnce()
    {
        LevelManager level = PlaySuper();
        for (int i = 0; i < 2; i++)
        {
            GameObject killer = Scenes.Root("Killer", -6, -2.5f);
            Scenes.Box(killer, 1, 1, true);
            killer.AddComponent<Player_Killer>();
            killer.SetActive(true);
        }
        Wait(0.1f);
        Assert.Equal(LevelManager.GameStates.Dying, level.gameState);
        Assert.Equal(1, Played("playerDies"));
    }

    [Fact]
    public void ATubeTrapFadesAwayWhenAFireballHitsItAndHurtsThePlayerWhoTouchesIt()
    {
        LevelManager level = PlaySuper();
        GameObject group = WorldObjects.TubeTrap(-2, -2.4f);
        TubeTrap trap = Add<TubeTrap>(group);
        Run("LevelManager SetPlayerShootButtonDown");
        Run("LevelManager SetPlayerShootButtonUp");
        Wait(0.3f);
        Assert.True(trap.isFading);
        Assert.Equal(200, level.scoreObtainedInLevel);
        Wait(0.2f);
        Assert.False(trap.gameObject.activeSelf);
        Assert.True(group.activeSelf);
        Add<TubeTrap>(WorldObjects.TubeTrap(-6, -2.4f));
        Wait(0.1f);
        Assert.Equal(States.Super2Normal, Player.playerState);
    }

    [Fact]
    public void AnUpDownFireballRisesPastItsTopFallsBelowItsBottomWaitsAndHurts()
    {
        LevelManager level = Play(1);
        UpDownFireball ball = Add<UpDownFireball>(WorldObjects.UpDownFireball(-2, -5));
        Wait(1);
        Assert.InRange(ball.transform.position.y, -3, -2);
        Wait(1);
        Assert.Equal(-1, ball.transform.localScale.y);
        Wait(1);
        Assert.InRange(ball.transform.position.y, -5.1f, -5);
        Wait(0.5f);
        Assert.InRange(ball.transform.position.y, -5.1f, -5);
        Assert.Equal(1, Played("fireball"));
        Wait(0.6f);
        Assert.Equal(2, Played("fireball"));
        Add<UpDownFireball>(WorldObjects.UpDownFireball(-6, -5));
        Wait(1);
        Assert.Equal(LevelManager.GameStates.Dying, level.gameState);
    }

    [Fact]
    public void AFireStickTakesItsSpriteAndLengthTurnsAndHurtsWhereItHasTurnedTo()
    {
        PlaySuper();
        GameObject stick = WorldObjects.FireStick(-6, 0.5f);
        RotatingFireStick fire = stick.GetComponent<RotatingFireStick>();
        (fire.isLong, fire.isSea) = (true, true);
        stick.SetActive(true);
        Assert.Equal(("long_sea", 3f, 1.5f), (fire.spriteRend.sprite.name, fire.boxCol.size.x, fire.boxCol.offset.x));
        Wait(0.5f);
        Assert.InRange(fire.transform.rotation.Degrees(), -46, -44);
        Wait(0.2f);
        Assert.Equal(States.Super, Player.playerState);
        Wait(0.4f);
        Assert.Equal(States.Super2Normal, Player.playerState);
    }

    [Fact]
    public void ACannonShootsWalkingShellsUntilItIsLeftOfTheViewAndAShellIsStompedOrHurts()
    {
        PlaySuper();
        Cannon stopped = Add<Cannon>(WorldObjects.Cannon(-7.5f));
        Cannon cannon = Add<Cannon>(WorldObjects.Cannon(0));
        WorldObjects.BottomShredder(-6, -8).SetActive(true);
        Wait(1);
        Assert.Equal(1, Played("cannon"));
        Assert.DoesNotContain(stopped.shells, s => s.activeSelf);
        Jump();
        Wait(0.4f);
        Shell shell = cannon.shells[0].GetComponent<Shell>();
        Assert.True(shell.isFalling);
        Assert.Equal((16, 1), (shell.gameObject.layer, Played("enemyKilled")));
        Wait(1);
        Assert.False(shell.gameObject.activeSelf);
        Assert.Equal(2, Played("cannon"));
        Wait(1);
        Assert.Equal(States.Super2Normal, Player.playerState);
    }

    [Fact]
    public void TheBottomShredderDisablesAMonsterThatFallsIntoIt()
    {
        Play(1);
        Monster monster = Find<Monster>();
        WorldObjects.BottomShredder(32, -2.5f).SetActive(true);
        Wait(0.1f);
        Assert.False(monster.transform.parent.gameObject.activeSelf);
    }

    [Fact]
    public void AMovingPlatformCarriesThePlayerUpAndDown()
    {
        Play(1);
        Add<MovingPlatform>(WorldObjects.MovingPlatform(-6, -3.25f, -1.25f));
        Wait(1);
        Assert.Equal(-0.5f, Player.transform.position.y, 1);
        Wait(1);
        Assert.Equal(-2.5f, Player.transform.position.y, 1);
    }

    static void JumpRight()
    {
        Run("LevelManager SetPlayerJumpButtonDown");
        Wait(0.15f);
        Walk(0.35f);
        Run("LevelManager SetPlayerJumpButtonUp");
    }

    [Fact]
    public void AFallingPlatformFallsOnceSteppedOnCarryingThePlayerAndStopsWithTheWorld()
    {
        Play(1);
        GameObject block = Scenes.Block("FallingPlatform", -4.5f, -1.75f, 2, 0.5f);
        block.AddComponent<Falling_Platform>().YVelocity = -2;
        block.SetActive(true);
        Transform platform = block.transform;
        Wait(0.5f);
        Assert.Equal(-1.75f, platform.position.y);
        JumpRight();
        Wait(0.3f);
        Assert.True(platform.position.y < -1.9f);
        Assert.Equal(0.75f, Player.transform.position.y - platform.position.y, 2);
        Run("LevelManager PauseGame");
        float y = platform.position.y;
        Wait(1);
        Assert.Equal(y, platform.position.y);
        Assert.Equal(0.75f, Player.transform.position.y - platform.position.y, 2);
    }

    [Fact]
    public void ACyclicPlatformSinksCarryingThePlayerAndComesBackAtTheTop()
    {
        Play(1);
        Transform platform = Add<CyclicPlatform>(WorldObjects.CyclicPlatform(-4.5f, -0.95f)).transform;
        JumpRight();
        Wait(0.4f);
        Assert.Equal(-2.75, platform.position.y, 0.05);
        Assert.Equal(0.75f, Player.transform.position.y - platform.position.y, 2);
        Wait(0.7f);
        Assert.InRange(platform.position.y, 15, 16);
        Assert.Equal(-2.5f, Player.transform.position.y, 1);
    }

    [Fact]
    public void ASpringDropsThePlayerThenBouncesIt()
    {
        Play(1);
        Add<SpringJumper>(WorldObjects.Spring(-6));
        Wait(0.35f);
        Assert.True(Player.transform.position.y < -2.6f);
        Wait(0.3f);
        Assert.True(Player.transform.position.y > 0);
        Assert.Equal((1, 1), (Played("springDown"), Played("springUp")));
    }

    [Fact]
    public void AnActivationTriggerKeepsItsTargetUntilTheActivatorReachesIt()
    {
        Play(1);
        GameObject Target(float x, bool atStart)
        {
            GameObject group = Scenes.Root("Group", x);
            GameObject trigger = Scenes.Child(group, "Trigger");
            Scenes.Box(trigger, 1, 1, true);
            ObjectActivationTrigger script = trigger.AddComponent<ObjectActivationTrigger>();
            (script.isActiveAtStart, script.targetObject) = (atStart, Scenes.Child(trigger, "Target"));
            group.SetActive(true);
            return script.targetObject;
        }
        GameObject[] targets = { Target(9.6f, false), Target(20, false), Target(20, true) };
        Wait(0.1f);
        Assert.Equal(new[] { true, false, true }, targets.Select(t => t.activeInHierarchy));
        Assert.Equal(new[] { "Group", "Trigger", "Group" }, targets.Select(t => t.transform.parent.name));
    }

    [Fact]
    public void TheLeftShredderRemovesEachGroupThatReachesIt()
    {
        Play(1);
        GameObject parent = Scenes.Root("Group", -11.4f);
        Scenes.Box(Scenes.Child(parent, "Piece"), 1, 1, true).gameObject.AddComponent<ParentShredder>();
        GameObject[] groups =
        {
            parent, Scenes.Spike(-11.4f), Scenes.RewardBox("Box", -11.4f, 0, RewardBox.RewardType.Coin), Scenes.Brick(-11.4f, 0),
            WorldObjects.UpDownFireball(-11.4f, 0), WorldObjects.TubeTrap(-11.4f, 0), WorldObjects.Spring(-11.4f),
        };
        Engine.Activate(groups);
        Wait(0.1f);
        Assert.All(groups, g => Assert.False(g.activeSelf));
    }

    [Fact]
    public void ABubbleRisesAndComesBackBelowTheViewOnceAboveIt()
    {
        Play(1);
        Bubble bubble = Add<Bubble>(WorldObjects.Bubble(0, 12));
        Vector3 start = bubble.transform.position;
        Assert.InRange(start.x, -2, 2);
        Assert.InRange(bubble.transform.localScale.x, 0.75f, 1);
        Assert.InRange(bubble.spriteRend.material.color.a, 0.6f, 1);
        Wait(0.1f);
        Assert.Equal(start.y + bubble.moveSpeed * 0.1f, bubble.transform.position.y, 2);
        Wait(2);
        Assert.InRange(bubble.transform.position.y, -9, 0);
    }

    [Fact]
    public void AScrollingBackgroundFollowsTheCameraByItsParallaxAndMovesItsLeftTileToTheRightEnd()
    {
        Play(1);
        GameObject background = Scenes.Root("Background");
        foreach (float x in new[] { -10f, 0f, 10f })
        {
            Scenes.Child(background, "Tile", x);
        }
        ScrollingBackground scrolling = background.AddComponent<ScrollingBackground>();
        (scrolling.backgroundLength, scrolling.ParallaxSpeed) = (10, 0.5f);
        background.SetActive(true);
        Walk(1.3f);
        Assert.Equal(Camera.main.transform.position.x * 0.5f, background.transform.position.x, 2);
        Assert.Equal(background.transform.GetChild(2).position.x + 10, background.transform.GetChild(0).position.x, 2);
    }

    [Fact]
    public void ASkinsGlowTurnsItsWay()
    {
        Play(1);
        Radiation[] glows = { Scenes.Root("Glow").AddComponent<Radiation>(), Scenes.Root("Glow").AddComponent<Radiation>() };
        glows[1].isRight = true;
        Engine.Activate(glows[0].gameObject, glows[1].gameObject);
        Wait(1);
        Assert.Equal(new[] { -80.0, 80.0 }, glows.Select(g => System.Math.Round(g.transform.rotation.Degrees())));
    }
}
