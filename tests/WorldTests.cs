/*
 * Plays levels and steers the player through the level's button handlers to check coins, reward
 * boxes, food, bricks, hazards, platforms, shredders and scenery, each in the level that holds it.
 * The helpers turn a press and a release into a timed jump or walk, and Played counts one-shot
 * sounds by clip name. Level and score values come from the LevelManager that Play returns. A new
 * Play starts the level afresh, so boxes, platforms and the player are looked up again after it.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using States = PlayerController.PlayerStates;

/// <summary>J11 coins, boxes and food; J12 hazards, platforms and scenery, each in the level that holds it.</summary>
public class WorldTests : EngineTest
{
    /// <summary>
    /// Looked up on every use, so it refers to the player of the level now running.
    /// </summary>
    static PlayerController Player => Find<PlayerController>();

    /// <summary>
    /// Holds jump for 0.4 s before releasing it; the box and brick tests knock the block above with
    /// this hold.
    /// </summary>
    static void Jump()
    {
        Run("LevelManager SetPlayerJumpButtonDown");
        Wait(0.4f);
        Run("LevelManager SetPlayerJumpButtonUp");
    }

    /// <summary>
    /// way is the suffix of the handler names, Right or Left, and the move button is held for the
    /// given seconds.
    /// </summary>
    static void Walk(float seconds, string way = "Right")
    {
        Run("LevelManager SetPlayerIsMove" + way);
        Wait(seconds);
        Run("LevelManager SetPlayerNotMove" + way);
    }

    /// <summary>
    /// Jump stays held for the whole walk, so the player leaves the ground while moving.
    /// </summary>
    static void JumpWalking(float seconds, string way = "Right")
    {
        Run("LevelManager SetPlayerJumpButtonDown");
        Walk(seconds, way);
        Run("LevelManager SetPlayerJumpButtonUp");
    }

    static int Played(string clip) => AudioSource.oneShots.Count(s => s.clip.name == clip);

    /// <summary>Plays the level with the super player, as after a new start of the program.</summary>
    static LevelManager PlaySuper(int level)
    {
        Restart();
        // The flag is written between Restart and Play so that the new run starts with the super
        // player.
        PlayerPrefs.SetInt("superPlayer", 1);
        return Play(level);
    }

    /// <summary>
    /// The named group must be active, or GameObject.Find returns null and this throws.
    /// </summary>
    static RewardBox Box(string group) => GameObject.Find(group).GetComponentInChildren<RewardBox>();

    /// <summary>A rotation's angle about z, in degrees.</summary>
    static float Degrees(Quaternion rotation) => (float)(2 * System.Math.Atan2(rotation.z, rotation.w) * 180 / System.Math.PI);

    [Fact]
    public void LevelOneCountsItsCoinsAndPaysForCoinsAndKnocks()
    {
        LevelManager level = Play(1);
        Assert.Equal("006", level.coinsAvailableText.text);
        // The five coins come partly from walking and partly from two box knocks, which play
        // coinEarned. The 700 score covers both kinds.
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
        // A fresh Play shows six available coins again, so coins collected are not carried into
        // the next run of the level.
        Assert.Equal("006", Play(1).coinsAvailableText.text);
    }

    [Fact]
    public void ACoinPaysOnceAndGlittersWhileTheWorldRunsAndTheLeftShredderTakesTheOthers()
    {
        LevelManager level = Play(1);
        GameObject[] coins = Object.FindObjectsOfType<CollectableCoin>().Select(c => c.gameObject).ToArray();
        // Going to x 0 collects exactly one coin, which plays floatingCoinCollected and scores
        // 100.
        GoTo(0);
        GameObject glitter = Find<Coin_Glitter>().gameObject;
        Assert.Single(coins, c => !c.activeSelf);
        Assert.Equal((1, 100, 1), (level.coinsObtainedThisLevel, level.scoreObtainedInLevel, Played("floatingCoinCollected")));
        // The glitter survives a one-second pause and goes off 0.6 s after unpausing, so its timer
        // runs only while the world runs.
        Run("LevelManager PauseGame");
        Wait(1);
        Assert.True(glitter.activeSelf);
        Run("LevelManager UnPauseGame");
        Wait(0.6f);
        Assert.False(glitter.activeSelf);

        // At x 11.4 every remaining coin is inactive while the count stays at 1, so the shredder
        // removed them without paying.
        GoTo(11.4f);
        Assert.DoesNotContain(coins, c => c.activeSelf);
        Assert.Equal(1, level.coinsObtainedThisLevel);
    }

    [Fact]
    public void ACoinBoxPaysAFlyingCoinAKnockUntilItsKnocksOrItsTimeRunOutOnePerCooldown()
    {
        LevelManager level = Play(1);
        RewardBox box = Box("CoinBox");
        GoTo(6);
        // A knock shows one flying coin within 0.1 s.
        Run("LevelManager SetPlayerJumpButtonDown");
        Wait(0.1f);
        Assert.Single(box.flyingCoins, c => c.activeSelf);
        Run("LevelManager SetPlayerJumpButtonUp");
        GoTo(6);
        Jump();
        Assert.Equal(1, level.coinsObtainedThisLevel);
        // Like the glitter, the flying coin waits out the pause and hides after play resumes.
        Run("LevelManager PauseGame");
        Wait(1);
        Assert.Single(box.flyingCoins, c => c.activeSelf);
        Run("LevelManager UnPauseGame");
        Wait(0.6f);
        Assert.DoesNotContain(box.flyingCoins, c => c.activeSelf);
        // By the end three coins are paid and knocksLeft is 0, and the animator marks the box
        // exhausted.
        Jump();
        Jump();
        Jump();
        Assert.Equal((3, 0), (level.coinsObtainedThisLevel, box.knocksLeft));
        Assert.True(box.parentAnim.GetBool("isExhausted"));

        // In a fresh run, waiting five seconds after the first knock lets the box's time run out.
        // Two more knocks then bring the coins only to 2, with one knock left over and expired
        // set.
        level = Play(1);
        box = Box("CoinBox");
        GoTo(6);
        Jump();
        Wait(5);
        Jump();
        Jump();
        Assert.Equal((2, 1), (level.coinsObtainedThisLevel, box.knocksLeft));
        Assert.True(box.expired);
    }

    [Fact]
    public void LevelNinesHiddenBoxShowsOnItsFirstKnock()
    {
        // The hidden box starts hidden with its animator inactive; one knock from below reveals it
        // and pays a coin.
        LevelManager level = Play(9);
        RewardBox box = Box("HiddenBox");
        Assert.True(box.isHidden);
        Assert.False(box.parentAnim.GetBool("isActive"));
        GoTo(54);
        Jump();
        Assert.False(box.isHidden);
        Assert.True(box.parentAnim.GetBool("isActive"));
        Assert.Equal(1, level.coinsObtainedThisLevel);
    }

    [Fact]
    public void AFoodBoxReleasesOneFoodThatRisesWalksOffALedgeTurnsAtAWallAndMakesTheNormalPlayerSuper()
    {
        LevelManager level = Play(1);
        GoTo(12);
        Jump();
        // A pause while the food rises leaves it rising, untouchable and out of gravity's reach.
        TransformFood food = Find<TransformFood>();
        Run("LevelManager PauseGame");
        Run("LevelManager UnPauseGame");
        Wait(0.3f);
        Assert.Equal((true, true, false), (food.Appearing, food.rb2D.isKinematic, food.GetComponent<BoxCollider2D>().enabled));
        // A second knock on the emptied box releases no more food, so only one TransformFood
        // exists.
        Jump();
        Assert.Single(Object.FindObjectsOfType<TransformFood>());
        Assert.Equal(1, Played("collectableAppears"));
        Wait(0.3f);
        Assert.True(food.Appeared);
        // Once out, the food walks right at speed 2 and drops off the ledge. It ends at least 2
        // below its height on the box, but not below the ground top plus 0.39.
        float onBox = food.transform.position.y;
        Wait(1.2f);
        Assert.InRange(food.transform.position.y, Scenes.GroundTop + 0.39f, onBox - 2);
        Assert.True(food.transform.position.x > 13);
        Assert.Equal(2, food.moveSpeed);
        // It turns at the wall at 26 and comes back to the player.
        Wait(5.5f);
        Assert.Equal((-2f, -1f), (food.moveSpeed, food.transform.parent.localScale.x));
        // At x 20 the player is in the returning food's path. Taking the food scores 1000 and
        // starts Normal2Super, which becomes Super a second later.
        GoTo(20);
        Wait(2);
        Assert.Null(Find<TransformFood>());
        Assert.Equal((States.Normal2Super, 1000), (Player.playerState, level.scoreObtainedInLevel));
        Wait(1);
        Assert.Equal(States.Super, Player.playerState);
    }

    [Fact]
    public void LevelNinesStarBoxReleasesFoodOnItThatMakesThePlayerInvincibleForFiveHundredPoints()
    {
        LevelManager level = Play(9);
        GoTo(58);
        Jump();
        Assert.Equal(1, Played("collectableAppears"));
        Wait(0.5f);
        // From the step right of the box, a jump to the left lands on the box, where the food waits.
        GoTo(60.5f, Scenes.GroundTop + 1);
        JumpWalking(0.7f, "Left");
        // Landing on the food makes the player invincible, removes the food and scores 500.
        Assert.True(Player.isInvincible);
        Assert.Null(Find<InvincibleFood>());
        Assert.Equal(500, level.scoreObtainedInLevel);
    }

    [Fact]
    public void ABrickBumpsForTheNormalPlayerAndBreaksForTheSuperOne()
    {
        LevelManager level = Play(1);
        // isJump is set during the bump and cleared by the time jump is released. A normal
        // player's bump plays brickBumped and scores nothing.
        Animator anim = Find<BreakableBlock>().parentAnim;
        GoTo(18);
        Run("LevelManager SetPlayerJumpButtonDown");
        Wait(0.1f);
        Assert.True(anim.GetBool("isJump"));
        Wait(0.3f);
        Run("LevelManager SetPlayerJumpButtonUp");
        Assert.False(anim.GetBool("isJump"));
        Assert.Equal((1, 0), (Played("brickBumped"), level.scoreObtainedInLevel));

        // The super player breaks the brick for 50. Its collider goes off at once, and its parent
        // object is deactivated within a second.
        level = PlaySuper(1);
        anim = Find<BreakableBlock>().parentAnim;
        GoTo(18);
        Jump();
        Assert.Equal((1, 50), (Played("brickSmashed"), level.scoreObtainedInLevel));
        Assert.False(anim.GetComponent<BoxCollider2D>().enabled);
        // A pause before it is gone leaves the broken block passable.
        Run("LevelManager PauseGame");
        Run("LevelManager UnPauseGame");
        Wait(0.3f);
        Assert.False(anim.GetComponent<BoxCollider2D>().enabled);
        Wait(0.5f);
        Assert.False(anim.transform.parent.gameObject.activeSelf);
    }

    [Fact]
    public void LevelOnesSpikeFreezesWithTheWorldAndHurtsThePlayerWhoWalksIntoIt()
    {
        LevelManager level = Play(1);
        Spike spike = Find<Spike>();
        Run("LevelManager PauseGame");
        // Pausing turns the spike's collider off and unpausing turns it back on, so the spike
        // cannot be touched during a pause.
        Assert.False(spike.boxCol.enabled);
        Run("LevelManager UnPauseGame");
        Wait(0.5f);
        Assert.True(spike.boxCol.enabled);
        Walk(5);
        Assert.Equal(LevelManager.GameStates.Dying, level.gameState);
        Assert.Equal(1, Played("playerDies"));
    }

    /// <summary>
    /// Packs position, z angle, the parent animator's speed and the collider's enabled flag into
    /// one string, so equal snapshots mean nothing moved or changed. A missing Animator or
    /// Collider2D adds nothing to the string.
    /// </summary>
    static string State(Component c) =>
        $"{c.transform.position}{Degrees(c.transform.rotation):0.0}{c.GetComponentInParent<Animator>()?.speed}{c.GetComponent<Collider2D>()?.enabled}";

    [Fact]
    public void TheWorldsObjectsFreezeOnPauseAndOnThePlayersTransitions()
    {
        // Each level is played super so that a short walk left from x 23.2 starts the Super2Normal
        // transition.
        foreach (int n in new[] { 4, 6, 7 })
        {
            PlaySuper(n);
            // A cannon's freeze shows in its shells, an untouched falling platform has nothing to stop.
            Component[] parts = Object.FindObjectsOfType<MovableWorldObject>().Where(o => !(o is Cannon || o is Falling_Platform)).ToArray();
            string[] Snap() => parts.Select(State).ToArray();

            // Every snapshot must stay equal during the pause and every one must differ 0.6 s
            // after unpausing, so each object both stops and resumes.
            Run("LevelManager PauseGame");
            string[] frozen = Snap();
            Wait(1);
            Assert.Equal(frozen, Snap());
            Run("LevelManager UnPauseGame");
            Wait(0.6f);
            Assert.All(frozen.Zip(Snap()), p => Assert.NotEqual(p.First, p.Second));

            GoTo(23.2f);
            Walk(0.5f, "Left");
            Assert.Equal((States.Super2Normal, 1), (Player.playerState, Played("TransitDown")));
            // The transition freezes the world like a pause: snapshots hold for 0.5 s, then differ
            // once the player is Normal again.
            frozen = Snap();
            Wait(0.5f);
            Assert.Equal(frozen, Snap());
            Wait(0.6f);
            Assert.All(frozen.Zip(Snap()), p => Assert.NotEqual(p.First, p.Second));
            Assert.Equal(States.Normal, Player.playerState);
        }
    }

    [Fact]
    public void LevelSixsPitFloorStartsTheDeathOfEvenTheSuperPlayerOnce()
    {
        // Even the super player starts dying at the pit floor, and playerDies plays only once over
        // the next two seconds.
        LevelManager level = PlaySuper(6);
        GoTo(61);
        Wait(1);
        Assert.Equal(LevelManager.GameStates.Dying, level.gameState);
        Wait(2);
        Assert.Equal(1, Played("playerDies"));
    }

    [Fact]
    public void ATubeTrapFadesAwayWhenAFireballHitsItAndHurtsThePlayerWhoTouchesIt()
    {
        LevelManager level = PlaySuper(4);
        TubeTrap trap = Find<TubeTrap>();
        GoTo(52);
        // One shot from x 52 makes the trap fade and scores 200. The trap is inactive 0.4 s later,
        // while its group stays active.
        Run("LevelManager SetPlayerShootButtonDown");
        Run("LevelManager SetPlayerShootButtonUp");
        Wait(0.2f);
        Assert.True(trap.isFading);
        Assert.Equal(200, level.scoreObtainedInLevel);
        Wait(0.2f);
        Assert.False(trap.gameObject.activeSelf);
        Assert.True(GameObject.Find("TubeTrapGroup").activeSelf);

        // Touching the trap from x 54 starts the super player's change back to normal.
        PlaySuper(4);
        GoTo(54);
        Walk(0.3f);
        Assert.Equal(States.Super2Normal, Player.playerState);
    }

    [Fact]
    public void AnUpDownFireballRisesPastItsTopFallsBelowItsBottomWaitsAndHurts()
    {
        LevelManager level = Play(7);
        UpDownFireball ball = Find<UpDownFireball>();
        // After 1.3 s the ball is flipped (y scale -1) near y -1. It then sits near y -5 for a
        // while, playing fireball once per rise. The second rise reaches the normal player at x
        // 60.
        Wait(1.3f);
        Assert.Equal(-1, ball.transform.localScale.y);
        Assert.InRange(ball.transform.position.y, -1.3f, -0.9f);
        Wait(1.3f);
        Assert.InRange(ball.transform.position.y, -5.1f, -5);
        Wait(0.9f);
        Assert.InRange(ball.transform.position.y, -5.1f, -5);
        Assert.Equal(1, Played("fireball"));
        GoTo(60);
        Wait(0.3f);
        Assert.Equal(2, Played("fireball"));
        Wait(0.7f);
        Assert.Equal(LevelManager.GameStates.Dying, level.gameState);
    }

    [Fact]
    public void AFireStickTakesItsSpriteAndLengthTurnsAndHurtsWhereItHasTurnedTo()
    {
        PlaySuper(7);
        RotatingFireStick fire = Find<RotatingFireStick>();
        // A 3-wide collider with offset 1.5 starts at the pivot and reaches 3 along the stick.
        Assert.Equal(("long_ground", 3f, 1.5f), (fire.spriteRend.sprite.name, fire.boxCol.size.x, fire.boxCol.offset.x));
        float start = Degrees(fire.transform.rotation);
        GoTo(66);
        Wait(0.3f);
        // Its angle falls by 20 to 35 degrees in 0.3 s, and it hurts the player at x 66 only after
        // a further 0.4 s.
        Assert.InRange(Degrees(fire.transform.rotation), start - 35, start - 20);
        Assert.Equal(States.Super, Player.playerState);
        Wait(0.4f);
        Assert.Equal(States.Super2Normal, Player.playerState);
    }

    [Fact]
    public void ACannonIsSilentUntilThePlayerNearsItThenShootsWalkingShellsUntilItIsLeftOfTheViewAndAShellIsStompedOrHurts()
    {
        PlaySuper(4);
        Cannon cannon = Find<ObjectActivationTrigger>().targetObject.GetComponent<Cannon>();
        GoTo(51.65f); // past the last wall, where the activator stops short of the cannon at x 64
        Wait(3);
        Assert.Equal(0, Played("cannon"));
        // A half-second walk brings the activator to the cannon, which fires its first shot.
        Walk(0.5f);
        Assert.Equal(1, Played("cannon"));
        Shell shell = cannon.shells[0].GetComponent<Shell>();
        // A jump 2.3 s later stomps the first shell. The shell falls, changes layer and plays
        // enemyKilled, and it is inactive within 1.5 s.
        Wait(2.3f);
        Jump();
        Wait(0.4f);
        Assert.True(shell.isFalling);
        Assert.Equal((16, 1), (shell.gameObject.layer, Played("enemyKilled")));
        Wait(1.5f);
        Assert.False(shell.gameObject.activeSelf);
        // The next shell has reached the player meanwhile.
        Assert.Equal((3, States.Super2Normal), (Played("cannon"), Player.playerState));

        // At x 70 the cannon is left of the view, stopped is set, and no more shots follow.
        GoTo(70);
        int shots = Played("cannon");
        Wait(3);
        Assert.Equal(shots, Played("cannon"));
        Assert.True(cannon.stopped);
    }

    [Fact]
    public void TheBottomShredderDisablesAMonsterThatFallsIntoIt()
    {
        PlaySuper(1);
        Monster monster = GameObject.Find("MonsterBody").GetComponent<Monster>();
        // The activator wakes the monster; then the player stands between it and the wall at 26.
        GoTo(21);
        GoTo(28);
        // A fireball starts the monster dying; four seconds later it has fallen into the bottom
        // shredder, which deactivates its parent.
        Run("LevelManager SetPlayerShootButtonDown");
        Run("LevelManager SetPlayerShootButtonUp");
        Wait(0.5f);
        Assert.True(monster.isDying);
        Wait(4);
        Assert.False(monster.transform.parent.gameObject.activeSelf);
    }

    [Fact]
    public void AMovingPlatformCarriesThePlayerUpAndDown()
    {
        Play(6);
        Transform platform = Find<MovingPlatform>().transform;
        // Placed 0.25 above the platform, the player rides it: y is near -0.5 after 0.8 s and near
        // -2.5 a second later, checked to one decimal.
        GoTo(55, platform.position.y + 0.25f);
        Wait(0.8f);
        Assert.Equal(-0.5f, Player.transform.position.y, 1);
        Wait(1);
        Assert.Equal(-2.5f, Player.transform.position.y, 1);
    }

    [Fact]
    public void AFallingPlatformFallsOnceSteppedOnCarryingThePlayerAndStopsWithTheWorld()
    {
        Play(6);
        Transform platform = Find<Falling_Platform>().transform;
        float y = platform.position.y;
        // The platform stays put for 0.5 s until stepped on. It then falls with the player 0.75
        // above it, and a pause holds both still.
        Wait(0.5f);
        Assert.Equal(y, platform.position.y);
        GoTo(platform.position.x, y + 0.25f);
        Wait(0.3f);
        Assert.True(platform.position.y < y - 0.15f);
        Assert.Equal(0.75f, Player.transform.position.y - platform.position.y, 2);
        Run("LevelManager PauseGame");
        y = platform.position.y;
        Wait(1);
        Assert.Equal(y, platform.position.y);
        Assert.Equal(0.75f, Player.transform.position.y - platform.position.y, 2);
    }

    [Fact]
    public void ACyclicPlatformSinksCarryingThePlayerAndComesBackAtTheTop()
    {
        Play(6);
        Transform platform = Find<CyclicPlatform>().transform;
        // The player rides 0.75 above the sinking platform. A second later the platform is back
        // between y 15 and 16, while the player, left behind, is below the ground top.
        GoTo(64, platform.position.y + 0.25f);
        Wait(0.4f);
        Assert.Equal(0.75f, Player.transform.position.y - platform.position.y, 2);
        Wait(1);
        Assert.InRange(platform.position.y, 15, 16);
        Assert.True(Player.transform.position.y < Scenes.GroundTop);
    }

    [Fact]
    public void ASpringDropsThePlayerThenBouncesIt()
    {
        Play(7);
        GoTo(54);
        // Standing on the spring at x 54 sinks the player below y -2.6 within 0.35 s. 0.3 s later
        // the player is above 0, with each spring sound played once.
        Wait(0.35f);
        Assert.True(Player.transform.position.y < -2.6f);
        Wait(0.3f);
        Assert.True(Player.transform.position.y > 0);
        Assert.Equal((1, 1), (Played("springDown"), Played("springUp")));
    }

    [Fact]
    public void AnActivationTriggerKeepsItsTargetUntilTheActivatorReachesIt()
    {
        // The target stays inactive at x 51 and turns on after a short walk, under
        // ActivationGroup, while the trigger deactivates itself. The target then moves left of x
        // 64.
        Play(9);
        ObjectActivationTrigger trigger = Find<ObjectActivationTrigger>();
        GameObject target = trigger.targetObject;
        GoTo(51);
        Assert.False(target.activeSelf);
        Walk(0.6f);
        Assert.True(target.activeSelf);
        Assert.Equal("ActivationGroup", target.transform.parent.name);
        Assert.False(trigger.gameObject.activeSelf);
        Wait(1);
        Assert.True(target.transform.position.x < 64);
    }

    [Fact]
    public void TheLeftShredderRemovesEachGroupThatReachesIt()
    {
        Play(9);
        // Both groups are active at x 59; after a one-second walking jump to the right, both are
        // inactive.
        GameObject[] groups = { GameObject.Find("ShreddedGroup"), GameObject.Find("HiddenBox") };
        GoTo(59);
        Assert.All(groups, g => Assert.True(g.activeSelf));
        JumpWalking(1);
        Assert.All(groups, g => Assert.False(g.activeSelf));
    }

    [Fact]
    public void ABubbleRisesAndComesBackBelowTheViewOnceAboveItAndAFireballFliesThroughIt()
    {
        Play(5);
        // Sorted by x, the bubbles sit within 2 of x 4, 10 and 16, with scales from 0.75 to 1 and
        // alpha from 0.6 to 1.
        Bubble[] bubbles = Object.FindObjectsOfType<Bubble>().OrderBy(b => b.transform.position.x).ToArray();
        Assert.All(bubbles.Zip(new[] { 4f, 10f, 16f }), p => Assert.InRange(p.First.transform.position.x, p.Second - 2, p.Second + 2));
        Assert.All(bubbles, b => Assert.InRange(b.transform.localScale.x, 0.75f, 1));
        Assert.All(bubbles, b => Assert.InRange(b.spriteRend.material.color.a, 0.6f, 1));
        Bubble bubble = bubbles[0];
        float y = bubble.transform.position.y;
        Wait(0.1f);
        // A bubble rises moveSpeed units per second, so waiting (13 - y) / moveSpeed takes it up
        // to y 13. By then it is back below the view, between y -9 and 0.
        Assert.Equal(y + bubble.moveSpeed * 0.1f, bubble.transform.position.y, 2);
        Wait((13 - y) / bubble.moveSpeed);
        Assert.InRange(bubble.transform.position.y, -9, 0);

        // A fireball shot from beside a bubble flies on through it.
        PlaySuper(5);
        bubble = Find<Bubble>();
        bubble.transform.position = new Vector3(9, -2.2f, 0); // clear of the coins, the boxes and the ground
        GoTo(8.2f, -2.7f);
        Run("LevelManager SetPlayerShootButtonDown");
        Wait(0.1f);
        Player_Projectile fireball = Find<Player_Projectile>();
        // 0.1 s after the shot from x 8.2 the fireball has not exploded and is more than 1 past
        // the bubble at x 9, so the bubble did not stop it.
        Assert.False(fireball.exploding);
        Assert.True(fireball.transform.position.x > bubble.transform.position.x + 1);
    }

    [Fact]
    public void AScrollingBackgroundFollowsTheCameraByItsParallaxAndMovesItsLeftTileToTheRightEnd()
    {
        Play(1);
        Transform background = Find<ScrollingBackground>().transform;
        Walk(1.3f);
        // The background's x is half the camera's x, and tile 0, taken from the left end, now sits
        // 10 past tile 2.
        Assert.Equal(Camera.main.transform.position.x * 0.5f, background.position.x, 2);
        Assert.Equal(background.GetChild(2).position.x + 10, background.GetChild(0).position.x, 2);
    }

    [Fact]
    public void ASkinsGlowTurnsItsWay()
    {
        Play(1);
        // Two glows are added to new root objects, the second turned right, then activated
        // together; after a second they stand at -80 and 80 degrees.
        Radiation[] glows = { Scenes.Root("Glow").AddComponent<Radiation>(), Scenes.Root("Glow").AddComponent<Radiation>() };
        glows[1].isRight = true;
        Engine.Activate(glows[0].gameObject, glows[1].gameObject);
        Wait(1);
        Assert.Equal(new[] { -80.0, 80.0 }, glows.Select(g => System.Math.Round(Degrees(g.transform.rotation))));
    }
}
