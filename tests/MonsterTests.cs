using UnityEngine;
using Xunit;

/// <summary>J9: monsters, their kinds, shredders and KillMonsterBox; J10: the boss fight.</summary>
public class MonsterTests : EngineTest
{
    const float OnGround = Scenes.GroundTop + 0.5f;

    /// <summary>The camera's activator at the start: a monster put here wakes at once.</summary>
    const float AtActivator = 9.59f;

    /// <summary>A monster as a scene holds it, built inactive so its own fields can be set first.</summary>
    static T Build<T>(float x, float moveSpeed) where T : Monster, new() => Scenes.Monster<T>(typeof(T).Name, x, moveSpeed);

    /// <summary>Puts a built monster in play.</summary>
    static T On<T>(T monster) where T : Monster
    {
        monster.transform.parent.gameObject.SetActive(true);
        return monster;
    }

    static Transform Marker(float x, float y = OnGround) => Scenes.Root("Marker", x, y).transform;

    static void Jump() => Run("LevelManager SetPlayerJumpButtonDown");

    [Fact]
    public void AMonsterWaitsForTheActivatorWalksAndIsFlattenedByAStompThenFades()
    {
        LevelManager level = Play(1);
        Monster monster = On(Build<Monster>(11, -3));
        Wait(1);
        Assert.True(monster.frozen);
        Assert.Equal(11, monster.transform.position.x);

        Run("LevelManager SetPlayerIsMoveRight");
        Wait(1.3f);
        Run("LevelManager SetPlayerNotMoveRight");
        Assert.False(monster.frozen);
        Wait(2.2f);
        Assert.True(monster.transform.position.x < 4);
        Jump();
        Wait(0.8f);
        Assert.True(monster.isStomped);
        Assert.True(monster.anim.GetBool("isStomped"));
        Assert.True(level.player.playerVelocity.y > 0);
        Assert.Equal("100", Find<ScoreEarnedText>().GetComponentInChildren<UnityEngine.UI.Text>().text);
        Assert.Equal(LevelManager.GameStates.InGame, level.gameState);
        Wait(1);
        Assert.False(monster.transform.parent.gameObject.activeSelf);
    }

    [Fact]
    public void MonstersTurnAtWallsAndSmartOnesAtTheirEdgeMarkers()
    {
        Play(1);
        Engine.Activate(Scenes.Block("Wall", 7, Scenes.GroundTop + 0.75f, 1, 1.5f));
        Monster walker = On(Build<Monster>(AtActivator, -2));
        Monster smart = Build<Monster>(AtActivator, -2);
        smart.isSmart = true;
        (smart.leftmost, smart.rightmost) = (Marker(9), Marker(10));
        On(smart);
        Wait(0.5f);
        Assert.Equal(2, smart.MoveSpeed);
        Assert.Equal(-1, smart.transform.parent.localScale.x);
        Wait(0.7f);
        Assert.Equal(-2, smart.MoveSpeed);
        Assert.Equal(2, walker.MoveSpeed);
        Assert.Equal(-1, walker.transform.parent.localScale.x);
        Assert.InRange(walker.transform.position.x, 8.2f, AtActivator);
    }

    [Fact]
    public void AnInvinciblePlayersTouchOrAFireballKillsAMonster()
    {
        PlayerPrefs.SetInt("superPlayer", 1);
        LevelManager level = Play(1);
        level.player.SetInvincible();
        Monster touched = On(Build<Monster>(AtActivator, -8));
        Wait(2);
        Assert.True(touched.isDying);
        Assert.True(touched.anim.GetBool("isKilled"));
        Assert.Equal(16, touched.gameObject.layer);
        Assert.True(touched.transform.position.y > OnGround);
        Assert.Equal(LevelManager.GameStates.InGame, level.gameState);
        Assert.Equal(PlayerController.PlayerStates.Super, level.player.playerState);
        Assert.Equal(100, level.scoreObtainedInLevel);

        Monster shot = On(Build<Monster>(AtActivator, -8));
        Wait(1.3f);
        Run("LevelManager SetPlayerShootButtonDown");
        Wait(0.3f);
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
        LevelManager level = Play(1);
        Monster behind = On(Build<Monster>(-7.5f, -1));
        Snail swept = On(Build<Snail>(12.4f, 1));
        Run("LevelManager SetPlayerIsMoveRight");
        Wait(1.6f);
        Run("LevelManager SetPlayerNotMoveRight");
        Assert.False(behind.transform.parent.gameObject.activeSelf);
        Assert.True(swept.transform.parent.gameObject.activeSelf);

        GameObject pit = Scenes.Root("BottomShredder", 5, OnGround);
        Scenes.Box(pit, 1, 1, true);
        pit.AddComponent<bottomShredder>();
        GameObject killBox = Scenes.Root("KillBox", 7, OnGround);
        Scenes.Box(killBox, 1, 1, true);
        killBox.AddComponent<KillMonsterBox>();
        Engine.Activate(pit);
        float activator = level.activator.transform.position.x;
        Monster fallen = On(Build<Monster>(activator, -4));
        Wait(2.5f);
        Assert.False(fallen.transform.parent.gameObject.activeSelf);
        Engine.Activate(killBox);
        Monster knocked = On(Build<Monster>(activator, -4));
        Wait(2);
        Assert.True(knocked.isDying);
        Assert.True(knocked.transform.parent.gameObject.activeSelf);
    }

    [Fact]
    public void ASnailStompedIntoItsShellBacksOutWalksAgainAndDiesWhenItsShellIsTouched()
    {
        LevelManager level = Play(1);
        Snail snail = On(Build<Snail>(11, 3));
        Run("LevelManager SetPlayerIsMoveRight");
        Wait(1.3f);
        Run("LevelManager SetPlayerNotMoveRight");
        Wait(2.2f);
        int score = level.scoreObtainedInLevel;
        Jump();
        Wait(0.8f);
        Assert.Equal(Snail.SnailStates.shelled, snail.snailState);
        Assert.True(snail.anim.GetBool("isShelled"));
        Assert.Equal(0, snail.rb2D.velocity.x);
        Assert.Equal(score + 100, level.scoreObtainedInLevel);
        Run("LevelManager SetPlayerJumpButtonUp");
        Run("LevelManager SetPlayerIsMoveLeft");
        Wait(0.5f);
        Run("LevelManager SetPlayerNotMoveLeft");
        Wait(2.5f);
        Assert.Equal(Snail.SnailStates.backing, snail.snailState);
        Wait(1);
        Assert.Equal(Snail.SnailStates.walking, snail.snailState);
        Assert.Equal(-3, snail.rb2D.velocity.x);

        Wait(0.1f);
        score = level.scoreObtainedInLevel;
        Jump();
        Wait(0.8f);
        Assert.Equal(Snail.SnailStates.shelled, snail.snailState);
        Assert.Equal(score, level.scoreObtainedInLevel);
        Wait(0.8f);
        Assert.True(snail.isDying);
        Assert.True(snail.anim.GetBool("isDying"));
        Assert.True(snail.rb2D.velocity.y > 0);
        Assert.Equal(score + 200, level.scoreObtainedInLevel);
        Assert.Equal(LevelManager.GameStates.InGame, level.gameState);
    }

    [Fact]
    public void JumpyWaitsJumpsComesDownAndRestsOnTheGround()
    {
        Play(1);
        Jumpy jumpy = Build<Jumpy>(AtActivator, -1);
        (jumpy.idleDuration, jumpy.jumpForce, jumpy.minJumpDuration) = (0.5f, 6, 0.2f);
        Scenes.Set(jumpy, "groundCheck", Scenes.Child(jumpy.gameObject, "GroundCheck", 0, -0.5f).transform);
        Scenes.Set(jumpy, "CollisionRadius", 0.1f);
        Scenes.Set(jumpy, "WhatIsGround", (LayerMask)(1 << Scenes.GroundLayer));
        On(jumpy);
        Wait(0.4f);
        Assert.Equal((AtActivator, OnGround), (jumpy.transform.position.x, jumpy.transform.position.y));
        Assert.False(jumpy.isJump);
        Wait(0.7f);
        Assert.True(jumpy.isJump);
        Assert.True(jumpy.anim.GetBool("isJump"));
        Assert.InRange(jumpy.transform.position.y, OnGround + 1.5f, OnGround + 2);
        Wait(0.7f);
        Assert.False(jumpy.isJump);
        Assert.Equal(OnGround, jumpy.transform.position.y, 3);
        Assert.InRange(jumpy.transform.position.x, AtActivator - 1.4f, AtActivator - 1);
        Wait(0.2f);
        Assert.Equal(OnGround, jumpy.transform.position.y, 3);
    }

    [Fact]
    public void AnOctopusRisesToATopAndSinksBack()
    {
        Play(1);
        Octopus octopus = Build<Octopus>(AtActivator, 0);
        (octopus.highestpositionA, octopus.highestpositionB, octopus.lowestPosition) = (Marker(0, 0), Marker(0, 1), Marker(0, OnGround));
        octopus.highestPosition = octopus.highestpositionA;
        On(octopus);
        Wait(0.2f);
        Assert.True(octopus.anim.GetBool("isUp"));
        Assert.True(octopus.transform.position.y > OnGround + 1);
        Wait(0.3f);
        Assert.False(octopus.anim.GetBool("isUp"));
        float top = octopus.transform.position.y;
        Assert.True(top > -0.5f);
        Wait(0.5f);
        Assert.True(octopus.transform.position.y < top);
        Assert.Equal(20, octopus.gameObject.layer);
    }

    [Fact]
    public void AFishySwimsStraightOnAtItsSpeed()
    {
        Play(1);
        Fishy fishy = On(Build<Fishy>(AtActivator, -2));
        Wait(1);
        Assert.Equal(AtActivator - 2, fishy.transform.position.x, 1);
        Assert.Equal(OnGround, fishy.transform.position.y);
        Assert.True(fishy.rb2D.isKinematic);
        Assert.Equal(20, fishy.gameObject.layer);
    }

    [Fact]
    public void LoopingMonstersPatrolBetweenTwoPointsAndAreThrownDownWhenStomped()
    {
        LevelManager level = Play(1);
        LoopingMonster[] loopers = { Build<Birdy>(AtActivator, 2), Build<BombBird>(AtActivator, 2), Build<Seahorse>(AtActivator, 2) };
        foreach (LoopingMonster looper in loopers)
        {
            (looper.Position1, looper.Position2) = (Marker(8.5f), Marker(10.5f));
            On(looper);
        }
        Wasp wasp = Build<Wasp>(AtActivator, 4);
        (wasp.Position1, wasp.Position2) = (Marker(-12), Marker(AtActivator));
        On(wasp);
        Wait(0.7f);
        Assert.All(loopers, l => Assert.Same(l.Position2, l.targetPosition));
        Assert.Equal(new[] { -1f, -1f, 1f }, System.Array.ConvertAll(loopers, l => l.transform.localScale.x));
        Wait(1);
        Assert.All(loopers, l => Assert.Same(l.Position1, l.targetPosition));
        Assert.Equal(new[] { 1f, 1f, 1f }, System.Array.ConvertAll(loopers, l => l.transform.localScale.x));

        Wait(1.55f);
        Jump();
        Wait(0.8f);
        Assert.True(wasp.isDying);
        Assert.True(wasp.anim.GetBool("isKilled"));
        Assert.False(wasp.rb2D.isKinematic);
        Assert.True(wasp.transform.position.y > OnGround);
        Assert.Equal(100, level.scoreObtainedInLevel);
        Assert.Equal(LevelManager.GameStates.InGame, level.gameState);
    }

    /// <summary>Skips the walk: puts the player at x with the camera following it, as walking there leaves them.</summary>
    static void GoTo(PlayerController player, float x)
    {
        Camera.main.transform.position = new Vector3(x + 1.42f, 0, 0);
        player.transform.position = new Vector3(x, OnGround, 0);
    }

    [Fact]
    public void PassingTheActivatorStartsTheBossFightAndTheBossSideHurtsOnceInvincibilityEnds()
    {
        LevelManager level = Play(20);
        PlayerController player = level.player;
        Boss boss = Find<BossActivator>().boss;
        GoTo(player, 56);
        player.SetInvincible();
        Run("LevelManager SetPlayerIsMoveRight");
        Wait(0.7f);
        Assert.False(level.cameraMovable);
        Assert.True(level.bossAppeared);
        Assert.True(level.bossHPPanel.activeSelf);
        Assert.True(boss.HPPanelAnim.GetBool("isFadeIn"));
        Assert.Equal(300, boss.rt.sizeDelta.x);
        Assert.False(level.HurryUpObject.activeSelf);
        float right = Camera.main.ViewportToWorldPoint(new Vector3(1, 0, 0)).x, left = right - 2 * 8.89f;
        Assert.Equal(right - 1, boss.rightmost.position.x, 2);
        Assert.Equal(left + 1, boss.leftmost.position.x, 2);
        Assert.InRange(boss.transform.position.x, right, right + 1);
        Assert.False(boss.frozen);
        float clock = level.GameSecLeft, camera = Camera.main.transform.position.x;

        Wait(2);
        Assert.Equal(clock, level.GameSecLeft);
        Assert.Equal(camera, Camera.main.transform.position.x);
        Assert.Equal(right - 0.52f, player.transform.position.x, 2);
        Assert.Equal(LevelManager.GameStates.InGame, level.gameState);
        Assert.Equal(8, boss.currentHP);
        Wait(7.5f);
        Assert.Equal(2, boss.MoveSpeed);
        Assert.True(boss.transform.position.x > left + 1);
        Wait(7);
        Assert.Equal(LevelManager.GameStates.Dying, level.gameState);
    }

    [Fact]
    public void EachStompTakesAnHPAndMakesTheBossHarmlessAWhileAndTheLastOneWinsTheLevel()
    {
        PlayerPrefs.SetInt("levelsUnlocked", 20);
        LevelManager level = Play(20);
        PlayerController player = level.player;
        Boss boss = Find<BossActivator>().boss;
        GoTo(player, 57);
        Run("LevelManager SetPlayerIsMoveRight");
        Wait(0.3f);
        Run("LevelManager SetPlayerNotMoveRight");
        // Holds jump while the boss walks at the player within reach, so the player lands on it and bounces.
        void Until(System.Func<bool> done)
        {
            for (int frame = 0; frame < 60 * 40 && !done() && level.gameState == LevelManager.GameStates.InGame; frame++)
            {
                float gap = boss.transform.position.x - player.transform.position.x;
                Run(gap * boss.MoveSpeed < 0 && Mathf.Abs(gap) < 2.2f ? "LevelManager SetPlayerJumpButtonDown" : "LevelManager SetPlayerJumpButtonUp");
                Wait(1 / 60f);
            }
        }
        Until(() => boss.currentHP < 8);
        Assert.Equal(7, boss.currentHP);
        Assert.Equal(300 * 7 / 8f, boss.rt.sizeDelta.x);
        Assert.True(boss.HarmlessTimeLeft > 0);
        Assert.True(boss.anim.GetBool("isHurt"));
        Assert.True(player.playerVelocity.y > 0);
        Wait(0.5f);
        Assert.False(boss.anim.GetBool("isHurt"));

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
        PlayerController player = Play(level).player;
        Boss boss = Find<BossActivator>().boss;
        GoTo(player, 57);
        Run("LevelManager SetPlayerIsMoveRight");
        Wait(0.3f);
        Assert.Equal(hp, boss.currentHP);
        Assert.Equal(speed, boss.MoveSpeed);
        Assert.Equal("BearStompLevel", boss.stompLevel.name);
    }
}
