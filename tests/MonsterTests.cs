/*
 * Plays levels with monsters and drives the player through LevelManager actions and GoTo moves,
 * then reads each monster's flags, animator bools, speed, facing and position against the ground
 * height. Monsters stay frozen until the player passes their activator, so most tests first move
 * the player about eleven units short of the monster and wait. The scripts sit on a child body,
 * while the root carries the facing and is switched off when the monster is removed. Scores, game
 * state and the player's form show how each contact was resolved, and the boss tests also read the
 * HP bar width and the locked camera.
 */
using UnityEngine;
using Xunit;

/// <summary>J9: monsters, their kinds, shredders and KillMonsterBox; J10: the boss fight.</summary>
public class MonsterTests : EngineTest
{
    /// <summary>
    /// The y the tests expect for a body standing on the ground, half a unit above
    /// Scenes.GroundTop.
    /// </summary>
    const float OnGround = Scenes.GroundTop + 0.5f;

    /// <summary>A level's monster by its root's name: the script is on the child "NAMEBody".</summary>
    static T Body<T>(string name) where T : Monster => GameObject.Find(name + "Body").GetComponent<T>();

    /// <summary>
    /// A monster counts as removed when its root, the parent of the body with the script, is
    /// switched off.
    /// </summary>
    static bool Active(Monster monster) => monster.transform.parent.gameObject.activeSelf;

    /// <summary>
    /// Only presses jump. The button stays down until a matching SetPlayerJumpButtonUp, which some
    /// tests send before moving on.
    /// </summary>
    static void Jump() => Run("LevelManager SetPlayerJumpButtonDown");

    [Fact]
    public void AMonsterWaitsForTheActivatorWalksTurnsAtWallsAndIsFlattenedByAStompThenFades()
    {
        LevelManager level = Play(1);
        Monster monster = Body<Monster>("Monster");
        GoTo(19); // the activator stops short of the Monster at x 32
        Wait(0.5f);
        Assert.True(monster.frozen);
        Assert.Equal(32, monster.transform.position.x);

        // A 0.4 second walk carries the player over the activator, and half a second later the
        // monster is awake.
        Run("LevelManager SetPlayerIsMoveRight");
        Wait(0.4f);
        Run("LevelManager SetPlayerNotMoveRight");
        Wait(0.5f);
        Assert.False(monster.frozen);
        // Starting from x 32, it covers about 4.5 units in three seconds at speed 1.5 while its
        // root faces left. After the further 6.5 seconds it has turned at the wall, with its speed
        // and facing both flipped, and is back past its start.
        Wait(3);
        Assert.Equal(1.5f, monster.MoveSpeed);
        Assert.Equal(-1, monster.transform.parent.localScale.x);
        Assert.InRange(monster.transform.position.x, 27, 28.5f);
        Wait(6.5f);
        Assert.Equal(-1.5f, monster.MoveSpeed);
        Assert.Equal(1, monster.transform.parent.localScale.x);
        Assert.InRange(monster.transform.position.x, 35.5f, 37);

        // From 1.5 units to its left, a jump lands on it. The monster is stomped, the player
        // bounces upward, 100 points show in the score text and the game goes on. A second later
        // the root is switched off.
        GoTo(monster.transform.position.x - 1.5f);
        Jump();
        Wait(0.8f);
        Assert.True(monster.isStomped);
        Assert.True(monster.anim.GetBool("isStomped"));
        Assert.True(level.player.playerVelocity.y > 0);
        Assert.Equal("100", Find<ScoreEarnedText>().GetComponentInChildren<UnityEngine.UI.Text>().text);
        Assert.Equal(LevelManager.GameStates.InGame, level.gameState);
        Wait(1);
        Assert.False(Active(monster));
    }

    [Fact]
    public void ASmartMonsterTurnsAtItsEdgeMarkers()
    {
        Play(2);
        Monster penguin = Body<Penguin>("Penguin");
        GoTo(52); // the activator wakes the Penguin at x 63
        // Two seconds after waking, it walks at 1.5 facing left. 2.5 seconds later it has turned,
        // with speed and facing flipped, and its height, unchanged to three decimals, shows it
        // turned before walking off.
        Wait(2);
        Assert.Equal(1.5f, penguin.MoveSpeed);
        Assert.Equal(-1, penguin.transform.parent.localScale.x);
        Wait(2.5f);
        Assert.Equal(-1.5f, penguin.MoveSpeed);
        Assert.Equal(1, penguin.transform.parent.localScale.x);
        Assert.InRange(penguin.transform.position.x, 64, 65.5f);
        Assert.Equal(Scenes.GroundTop + 1.5f, penguin.transform.position.y, 3);
    }

    [Fact]
    public void AnInvinciblePlayersTouchOrAFireballKillsAMonster()
    {
        // With superPlayer set to 1 before Play, the player starts in the Super form.
        PlayerPrefs.SetInt("superPlayer", 1);
        LevelManager level = Play(3);
        level.player.SetInvincible();
        Monster touched = Body<Monster>("NearMonster");
        GoTo(11); // in the way of the NearMonster, walking right from x 7
        Wait(2.5f);
        // The killed monster takes layer 16, is thrown up above ground height and gives 100
        // points, while the invincible player keeps the Super form.
        Assert.True(touched.isDying);
        Assert.True(touched.anim.GetBool("isKilled"));
        Assert.Equal(16, touched.gameObject.layer);
        Assert.True(touched.transform.position.y > OnGround);
        Assert.Equal(LevelManager.GameStates.InGame, level.gameState);
        Assert.Equal(PlayerController.PlayerStates.Super, level.player.playerState);
        Assert.Equal(100, level.scoreObtainedInLevel);

        Monster shot = Body<Rabbit>("Rabbit");
        GoTo(56); // the activator wakes the Rabbit at x 67, walking left
        // The Super form's shot hits the Rabbit walking at the player. It dies with an upward
        // speed and rises more than two units above ground height within 1.5 seconds. Two seconds
        // later it has fallen through to below the ground.
        Run("LevelManager SetPlayerShootButtonDown");
        Wait(1);
        Assert.True(shot.isDying);
        Assert.True(shot.rb2D.velocity.y > 0);
        Wait(0.5f);
        Assert.True(shot.transform.position.y > OnGround + 2);
        Wait(2);
        Assert.True(shot.transform.position.y < Scenes.GroundTop - 1);
    }

    [Fact]
    public void ShreddersAndAKillBoxRemoveMonsters()
    {
        Play(8);
        Monster behind = Body<Monster>("Monster"), dumb = Body<Monster>("DumbMonster");
        GoTo(40); // a short walk sweeps the left shredder over the frozen Monster at x 32
        Run("LevelManager SetPlayerIsMoveRight");
        Wait(0.5f);
        Run("LevelManager SetPlayerNotMoveRight");
        // The frozen Monster behind the player is removed even though it never woke.
        Assert.False(Active(behind));

        GoTo(54); // the activator wakes the DumbMonster on the Ledge
        // By 3.5 seconds the kill box has caught the DumbMonster, which is dying near x 68 to 70
        // with its root still on. Three seconds later the root is off.
        Wait(3.5f);
        Assert.True(dumb.isDying);
        Assert.True(Active(dumb));
        Assert.InRange(dumb.transform.position.x, 68, 70);
        Wait(3);
        Assert.False(Active(dumb));
    }

    [Fact]
    public void ASnailStompedIntoItsShellBacksOutWalksAgainIsKickedWhenItsShellIsTouchedAndDiesWhenTouchedBackingOut()
    {
        LevelManager level = Play(1);
        Snail snail = Body<Snail>("Snail");
        GoTo(33); // the activator wakes the Snail at x 44
        Wait(0.1f);
        // The player stands 1.3 units left of the woken Snail and jumps onto it.
        GoTo(snail.transform.position.x - 1.3f);
        Jump();
        Wait(0.8f);
        // The first stomp shells it, stops it and gives 100 points.
        Assert.Equal(Snail.SnailStates.shelled, snail.snailState);
        Assert.True(snail.anim.GetBool("isShelled"));
        Assert.Equal(0, snail.rb2D.velocity.x);
        Assert.Equal(100, level.scoreObtainedInLevel);
        // Jump is released and the player walks left for half a second to stay clear. 2.5 seconds
        // later the shell starts backing out, and a second after that the snail walks left again
        // at speed 1.
        Run("LevelManager SetPlayerJumpButtonUp");
        Run("LevelManager SetPlayerIsMoveLeft");
        Wait(0.5f);
        Run("LevelManager SetPlayerNotMoveLeft");
        Wait(2.5f);
        Assert.Equal(Snail.SnailStates.backing, snail.snailState);
        Wait(1);
        Assert.Equal(Snail.SnailStates.walking, snail.snailState);
        Assert.Equal(-1, snail.rb2D.velocity.x);

        GoTo(snail.transform.position.x - 1.3f);
        Jump();
        Wait(0.8f);
        Assert.Equal(Snail.SnailStates.shelled, snail.snailState);
        // The second stomp gives no points, so the score stays at 100.
        Assert.Equal(100, level.scoreObtainedInLevel);
        Wait(0.8f);
        // Once the shell's short invincibility is over, the player's touch kicks it away.
        Assert.Equal(Snail.SnailStates.swapping, snail.snailState);
        // The kick sends the shell right at speed 3 and adds 200 points, taking the score from 100
        // to 300.
        Assert.Equal(3, snail.rb2D.velocity.x);
        Assert.Equal(300, level.scoreObtainedInLevel);

        // Stomped again while sliding, it backs out, and a touch then kills it.
        Run("LevelManager SetPlayerJumpButtonUp");
        GoTo(snail.transform.position.x + 0.5f, -1.5f);
        Wait(0.3f);
        // Landing on the sliding shell shells it again. The player then steps three units away,
        // and 3.2 seconds later the snail is backing out. Stepping to within 0.8 units of it then
        // kills it for another 200 points, from 300 to 500.
        Assert.Equal(Snail.SnailStates.shelled, snail.snailState);
        GoTo(snail.transform.position.x - 3);
        Wait(3.2f);
        Assert.Equal(Snail.SnailStates.backing, snail.snailState);
        GoTo(snail.transform.position.x - 0.8f);
        Wait(0.1f);
        Assert.True(snail.isDying);
        Assert.True(snail.anim.GetBool("isDying"));
        Assert.True(snail.rb2D.velocity.y > 0);
        Assert.Equal(500, level.scoreObtainedInLevel);
        Assert.Equal(LevelManager.GameStates.InGame, level.gameState);
    }

    [Fact]
    public void JumpyWaitsJumpsComesDownAndRestsOnTheGround()
    {
        Play(2);
        Jumpy jumpy = Body<Jumpy>("Jumpy");
        GoTo(43); // the activator wakes Jumpy at x 54
        // Once woken, Jumpy rests at x 54 on the ground for the first 0.8 seconds without jumping.
        Wait(0.8f);
        Assert.Equal((54, OnGround), (jumpy.transform.position.x, jumpy.transform.position.y));
        Assert.False(jumpy.isJump);
        // By 1.6 seconds it is in the air, 1.5 to 2 units up. 0.8 seconds later it has landed one
        // to 1.4 units left of where it started, and it stays on the ground.
        Wait(0.8f);
        Assert.True(jumpy.isJump);
        Assert.True(jumpy.anim.GetBool("isJump"));
        Assert.InRange(jumpy.transform.position.y, OnGround + 1.5f, OnGround + 2);
        Wait(0.8f);
        Assert.False(jumpy.isJump);
        Assert.Equal(OnGround, jumpy.transform.position.y, 3);
        Assert.InRange(jumpy.transform.position.x, 54 - 1.4f, 54 - 1);
        Wait(0.2f);
        Assert.Equal(OnGround, jumpy.transform.position.y, 3);
    }

    [Fact]
    public void AnOctopusRisesToATopAndSinksBack()
    {
        Play(5);
        Octopus octopus = Body<Octopus>("Octopus");
        GoTo(4); // the activator wakes the Octopus at x 15
        // 0.2 seconds after waking, the Octopus is rising and is more than a unit above ground
        // height. By 0.5 seconds it has stopped rising, at a top between -0.5 and 1.5, and it then
        // sinks below that top, on layer 20.
        Wait(0.2f);
        Assert.True(octopus.anim.GetBool("isUp"));
        Assert.True(octopus.transform.position.y > OnGround + 1);
        Wait(0.3f);
        Assert.False(octopus.anim.GetBool("isUp"));
        float top = octopus.transform.position.y;
        Assert.InRange(top, -0.5f, 1.5f);
        Wait(0.5f);
        Assert.True(octopus.transform.position.y < top);
        Assert.Equal(20, octopus.gameObject.layer);
    }

    [Fact]
    public void AFishySwimsStraightOnAtItsSpeed()
    {
        Play(5);
        Fishy fishy = Body<Fishy>("Fishy");
        GoTo(5); // the activator wakes Fishy at x 16
        // Fishy starts at x 16 and is near 14 a second later, moving left about two units a second
        // at an unchanged height of 0.5. Its body is kinematic, so gravity does not pull it down.
        Wait(1);
        Assert.Equal(14, fishy.transform.position.x, 1);
        Assert.Equal(0.5f, fishy.transform.position.y);
        Assert.True(fishy.rb2D.isKinematic);
        Assert.Equal(20, fishy.gameObject.layer);
    }

    [Fact]
    public void LoopingMonstersPatrolBetweenTwoPointsAndAreThrownDownWhenStomped()
    {
        LoopingMonster looper = null;
        LevelManager level = null;
        // Each tuple gives the level, the monster and the x scale it has while flying to
        // Position2. Birdy and BombBird face -1 on that leg, Seahorse and Wasp face 1, and all
        // face 1 on the way back.
        foreach ((int n, string name, float toPoint2) in new[] { (3, "Birdy", -1f), (8, "BombBird", -1f), (5, "Seahorse", 1f), (3, "Wasp", 1f) })
        {
            // Restart clears the previous level's state before each Play.
            Restart();
            level = Play(n);
            looper = Body<LoopingMonster>(name);
            // Eleven units short of Position1 the player wakes it. One second in, it flies towards
            // Position2, and two seconds later it flies back towards Position1.
            GoTo(looper.Position1.position.x - 11);
            Wait(1);
            Assert.Same(looper.Position2, looper.targetPosition);
            Assert.Equal(toPoint2, looper.transform.localScale.x);
            Wait(2);
            Assert.Same(looper.Position1, looper.targetPosition);
            Assert.Equal(1, looper.transform.localScale.x);
        }

        // The player jumps under the Wasp flying at it and comes down on it.
        float y = looper.transform.position.y;
        // After the loop, looper and level are the Wasp in level 3. From 1.65 units to its left
        // the jump lands on it. It dies, its body stops being kinematic so physics moves it, and
        // it ends up above its height before the stomp. The player bounces and gets 100 points.
        GoTo(looper.transform.position.x - 1.65f);
        Jump();
        Wait(0.6f);
        Assert.True(looper.isDying);
        Assert.True(looper.anim.GetBool("isKilled"));
        Assert.False(looper.rb2D.isKinematic);
        Assert.True(looper.transform.position.y > y);
        Assert.True(level.player.playerVelocity.y > 0);
        Assert.Equal(100, level.scoreObtainedInLevel);
        Assert.Equal(LevelManager.GameStates.InGame, level.gameState);
    }

    [Fact]
    public void AJumpOntoAnUnstompableMonsterHurtsThePlayer()
    {
        // Starting in the Super form, the hit only drops the player to Super2Normal instead of
        // killing him.
        PlayerPrefs.SetInt("superPlayer", 1);
        PlayerController player = Play(8).player;
        Monster spiky = Body<Spiky>("Spiky");
        GoTo(48.9f); // the activator wakes Spiky at x 60
        Wait(0.1f);
        GoTo(spiky.transform.position.x - 1.5f);
        Jump();
        // Each frame, while the player is still Super, this records the feet half a unit below the
        // player's position before the step. After the loop, feet holds the last value seen before
        // the hit. The loop stops after 60 frames, one second.
        float feet = 0;
        for (int frame = 0; frame < 60 && player.playerState == PlayerController.PlayerStates.Super; frame++)
        {
            feet = player.transform.position.y - 0.5f;
            Wait(1 / 60f);
        }
        Assert.Equal(PlayerController.PlayerStates.Super2Normal, player.playerState);
        Assert.True(feet > spiky.stompLevel.position.y); // it came down from above
        Assert.False(spiky.isStomped);
    }

    [Fact]
    public void PassingTheActivatorStartsTheBossFightAndTheBossSideHurtsOnceInvincibilityEnds()
    {
        LevelManager level = Play(20);
        PlayerController player = level.player;
        // The boss is reached through the scene's BossActivator.
        Boss boss = Find<BossActivator>().boss;
        GoTo(Scenes.BossActivatorX - 2);
        // Invincibility is set just before the player walks over the activator, so early touches
        // with the boss do not hurt.
        player.SetInvincible();
        Run("LevelManager SetPlayerIsMoveRight");
        Wait(0.7f);
        Assert.False(level.cameraMovable);
        Assert.True(level.bossAppeared);
        Assert.True(level.bossHPPanel.activeSelf);
        Assert.True(boss.HPPanelAnim.GetBool("isFadeIn"));
        Assert.Equal(300, boss.rt.sizeDelta.x);
        Assert.False(level.HurryUpObject.activeSelf);
        // The camera's right edge comes from the viewport, and the left edge is taken 17.78 units
        // to its left, twice the 8.89 half width the camera test in PlayerTests also uses. The
        // boss's turning points sit one unit inside each edge, and the boss enters from just past
        // the right edge.
        float right = Camera.main.ViewportToWorldPoint(new Vector3(1, 0, 0)).x, left = right - 2 * 8.89f;
        Assert.Equal(right - 1, boss.rightmost.position.x, 2);
        Assert.Equal(left + 1, boss.leftmost.position.x, 2);
        Assert.InRange(boss.transform.position.x, right, right + 1);
        Assert.False(boss.frozen);
        // Once the fight starts, the level clock and the camera stay fixed for two seconds. The
        // player is held 0.52 units inside the right edge, and the invincible player's touches
        // leave the boss at 8 HP.
        float clock = level.GameSecLeft, camera = Camera.main.transform.position.x;

        Wait(2);
        Assert.Equal(clock, level.GameSecLeft);
        Assert.Equal(camera, Camera.main.transform.position.x);
        Assert.Equal(right - 0.52f, player.transform.position.x, 2);
        Assert.Equal(LevelManager.GameStates.InGame, level.gameState);
        Assert.Equal(8, boss.currentHP);
        // Over the next 7.5 seconds the boss walks at speed 2 and stays right of its left turning
        // point. Seven seconds after that the player has died: once invincibility has run out, the
        // boss's side hurts.
        Wait(7.5f);
        Assert.Equal(2, boss.MoveSpeed);
        Assert.True(boss.transform.position.x > left + 1);
        Wait(7);
        Assert.Equal(LevelManager.GameStates.Dying, level.gameState);
    }

    [Fact]
    public void EachStompTakesAnHPAndMakesTheBossHarmlessAWhileAndTheLastOneWinsTheLevel()
    {
        // With 20 levels unlocked, winning level 20 raises the count to 21, which is checked at
        // the end.
        PlayerPrefs.SetInt("levelsUnlocked", 20);
        LevelManager level = Play(20);
        PlayerController player = level.player;
        Boss boss = Find<BossActivator>().boss;
        // From past the last wall, where the README's route leaves the player, on until the boss comes.
        GoTo(51.65f);
        // Walks right for at most 300 frames, five seconds, until the boss appears.
        Run("LevelManager SetPlayerIsMoveRight");
        for (int frame = 0; frame < 300 && !level.bossAppeared; frame++)
        {
            Wait(1 / 60f);
        }
        Run("LevelManager SetPlayerNotMoveRight");
        // Holds jump while the boss walks at the player within reach, so the player lands on it and bounces.
        void Until(System.Func<bool> done)
        {
            // Runs at most 60 * 40 frames, 40 seconds, and stops when done is met or the game
            // leaves InGame. Each frame, jump is held only when gap and MoveSpeed have opposite
            // signs and the gap is under 2.2. For example, gap 1.5 with speed -2 gives -3, so jump
            // is held, while gap 3, or gap 1.5 with speed 2, releases it.
            for (int frame = 0; frame < 60 * 40 && !done() && level.gameState == LevelManager.GameStates.InGame; frame++)
            {
                float gap = boss.transform.position.x - player.transform.position.x;
                Run(gap * boss.MoveSpeed < 0 && Mathf.Abs(gap) < 2.2f ? "LevelManager SetPlayerJumpButtonDown" : "LevelManager SetPlayerJumpButtonUp");
                Wait(1 / 60f);
            }
        }
        // The first stomp takes one HP, 8 to 7, and shrinks the bar to 300 * 7 / 8 = 262.5. The
        // boss becomes harmless for a while and plays its hurt animation for under half a second,
        // and the player bounces.
        Until(() => boss.currentHP < 8);
        Assert.Equal(7, boss.currentHP);
        Assert.Equal(300 * 7 / 8f, boss.rt.sizeDelta.x);
        Assert.True(boss.HarmlessTimeLeft > 0);
        Assert.True(boss.anim.GetBool("isHurt"));
        Assert.True(player.playerVelocity.y > 0);
        Wait(0.5f);
        Assert.False(boss.anim.GetBool("isHurt"));

        // With no done condition, the loop runs until the game leaves InGame. The win leaves the
        // boss at 0 HP with an empty bar and dying, with its panel fading out and the won panel
        // shown.
        Until(() => false);
        Assert.Equal(LevelManager.GameStates.WonScreen, level.gameState);
        Assert.Equal(0, boss.currentHP);
        Assert.Equal(0, boss.rt.sizeDelta.x);
        Assert.True(boss.isDying);
        Assert.False(boss.HPPanelAnim.GetBool("isFadeIn"));
        Assert.True(level.gameWonPanel.activeSelf);
        Assert.Equal(21, GameManager.instance.levelsUnlocked);
    }

    [Theory]
    [InlineData(40, 10, -2.5f)]
    [InlineData(60, 15, -1.5f)]
    public void TheBossesOfLevels40And60HaveTheirOwnHPAndSpeed(int level, float hp, float speed)
    {
        // Each level's boss has its HP and speed 0.3 seconds after the player starts walking over
        // the activator from one unit short. Both bosses use the stomp level named BearStompLevel.
        Play(level);
        Boss boss = Find<BossActivator>().boss;
        GoTo(Scenes.BossActivatorX - 1);
        Run("LevelManager SetPlayerIsMoveRight");
        Wait(0.3f);
        Assert.Equal(hp, boss.currentHP);
        Assert.Equal(speed, boss.MoveSpeed);
        Assert.Equal("BearStompLevel", boss.stompLevel.name);
    }
}
