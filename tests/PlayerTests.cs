/*
 * Plays levels and drives the player only through LevelManager's move, jump and shoot actions,
 * then checks velocity, position, animator bools, form and layer after timed waits. The tests pin
 * the movement rules down in numbers: a top speed of 6 on land, and strokes to 6 and sinking at 3
 * in water. They also cover a held jump against an early release, the camera's left edge and
 * scroll offset, the gap between shots, and the timings of a hit and of invincibility.
 */
using UnityEngine;
using Xunit;

/// <summary>J8: the player, driven through LevelManager's control buttons.</summary>
public class PlayerTests : EngineTest
{
    /// <summary>
    /// The y the tests expect for the player standing on the ground, half a unit above
    /// Scenes.GroundTop.
    /// </summary>
    const float OnGround = Scenes.GroundTop + 0.5f;

    [Fact]
    public void TheButtonsWalkThePlayerUpToTopSpeedAndSlowItToAStopOnTheGround()
    {
        PlayerController player = Play(1).player;
        // Held right, the speed climbs from about 2 at 0.1 seconds to exactly 6 by one second.
        // After release it falls through 1 to 4 and is 0 a second later, with the player on the
        // ground.
        Run("LevelManager SetPlayerIsMoveRight");
        Wait(0.1f);
        Assert.InRange(player.playerVelocity.x, 1.5f, 2.5f);
        Wait(0.9f);
        Assert.Equal(6, player.playerVelocity.x);
        Run("LevelManager SetPlayerNotMoveRight");
        Wait(0.1f);
        Assert.InRange(player.playerVelocity.x, 1f, 4f);
        Wait(1);
        Assert.Equal(0, player.playerVelocity.x);
        Assert.Equal(OnGround, player.transform.position.y, 3);
        float stoppedAt = player.transform.position.x;

        // Moving left mirrors this: speed -6, facing flipped to x scale -1, and more than three
        // units covered in a second.
        Run("LevelManager SetPlayerIsMoveLeft");
        Wait(1);
        Assert.Equal(-6, player.playerVelocity.x);
        Assert.Equal(-1, player.transform.localScale.x);
        Assert.True(player.transform.position.x < stoppedAt - 3);
        Run("LevelManager SetPlayerNotMoveLeft");
        Wait(1);
        Assert.Equal(0, player.playerVelocity.x);
    }

    [Fact]
    public void AJumpStartsOnlyFromTheGroundAndAnEarlyReleaseJumpsLower()
    {
        PlayerController player = Play(1).player;
        // Presses jump, steps 60 frames of 1/60 second and records the highest y, releasing at
        // frame hold * 60: 0.5 gives frame 30 and 0.1 gives frame 6. The full second is long
        // enough to land again, which the next checks rely on.
        float Peak(float hold)
        {
            float peak = OnGround;
            Run("LevelManager SetPlayerJumpButtonDown");
            for (int frame = 1; frame <= 60; frame++)
            {
                Wait(1 / 60f);
                peak = System.Math.Max(peak, player.transform.position.y);
                if (frame == (int)(hold * 60))
                {
                    Run("LevelManager SetPlayerJumpButtonUp");
                }
            }
            return peak;
        }
        // A jump held for half a second peaks 2 to 2.5 above the ground. One released at 0.1
        // seconds must peak at least 0.8 lower, but still more than a unit up.
        float full = Peak(0.5f);
        Assert.InRange(full, OnGround + 2, OnGround + 2.5f);
        Assert.Equal(OnGround, player.transform.position.y, 3);
        Assert.False(player.anim.GetBool("isJumping"));
        Assert.InRange(Peak(0.1f), OnGround + 1, full - 0.8f);

        // Pressed again 0.2 seconds into a jump, while in the air, the button leaves the rising
        // speed unchanged, so there is no second jump.
        Run("LevelManager SetPlayerJumpButtonDown");
        Wait(0.2f);
        Run("LevelManager SetPlayerJumpButtonUp");
        float rising = player.playerVelocity.y;
        Run("LevelManager SetPlayerJumpButtonDown");
        Assert.Equal(rising, player.playerVelocity.y);
    }

    [Fact]
    public void InAWaterLevelThePlayerSwimsUpFromTheAirAndSinksSlowly()
    {
        PlayerController player = Play(5).player;
        Assert.True(player.isInWater);
        // In water, a press sets the upward speed to 6 at once, without waiting a frame. Released
        // 0.2 seconds later, it has slowed to 4 to 5, and a new press in mid-water sets 6 again.
        Run("LevelManager SetPlayerJumpButtonDown");
        Assert.Equal(6, player.playerVelocity.y);
        Wait(0.2f);
        Run("LevelManager SetPlayerJumpButtonUp");
        Assert.InRange(player.playerVelocity.y, 4, 5);
        Run("LevelManager SetPlayerJumpButtonDown");
        Assert.Equal(6, player.playerVelocity.y);
        Run("LevelManager SetPlayerJumpButtonUp");
        Assert.True(player.anim.GetBool("isSwimming"));

        // Walking right in water tops out at 3. With no stroke the player sinks at 3, lands within
        // two seconds and then walks at only 1.5 on the ground.
        Run("LevelManager SetPlayerIsMoveRight");
        Wait(0.5f);
        Assert.False(player.anim.GetBool("isSwimming")); // the stroke's clip has ended
        Assert.Equal(3, player.playerVelocity.x);
        Wait(1);
        Assert.Equal(-3, player.playerVelocity.y);
        Wait(1);
        Assert.Equal(OnGround, player.transform.position.y, 3);
        Assert.Equal(1.5f, player.playerVelocity.x);

        // Ten quick strokes, each held for 0.2 seconds and released for 0.1, push the player up
        // against the water's top.
        for (int stroke = 0; stroke < 10; stroke++)
        {
            Run("LevelManager SetPlayerJumpButtonDown");
            Wait(0.2f);
            Run("LevelManager SetPlayerJumpButtonUp");
            Wait(0.1f);
        }
        Assert.InRange(player.transform.position.y, 3, 4.5f); // the water's top keeps his head in the view
    }

    [Fact]
    public void ThePlayerStopsAtAWallLandsOnItsTopAndBackOnTheGround()
    {
        PlayerController player = Play(1).player;
        GoTo(23); // before the level's wall at x 26, past the spike at x 22
        Run("LevelManager SetPlayerIsMoveRight");
        // Walking into the wall stops the player at x 25.1 with zero speed.
        Wait(1);
        Assert.Equal(25.1f, player.transform.position.x, 1);
        Assert.Equal(0, player.playerVelocity.x);

        // Jumping for 0.45 seconds with right held, then letting go of both, lands the player on
        // the wall's top at y -1 within 0.65 seconds. Walking right again takes him off the far
        // side and back to the ground.
        Run("LevelManager SetPlayerJumpButtonDown");
        Wait(0.45f);
        Run("LevelManager SetPlayerNotMoveRight");
        Run("LevelManager SetPlayerJumpButtonUp");
        Wait(0.65f);
        Assert.Equal(-1, player.transform.position.y, 3);
        Run("LevelManager SetPlayerIsMoveRight");
        Wait(1);
        Assert.Equal(OnGround, player.transform.position.y, 3);
    }

    [Fact]
    public void TheCameraScrollsRightOnlyAndTheLeftEdgeHoldsThePlayer()
    {
        LevelManager level = Play(1);
        Transform camera = Camera.main.transform, player = level.player.transform;
        // Walking left with the camera at 0 ends 0.52 units inside the view's left edge at -8.89,
        // and the camera does not follow.
        Run("LevelManager SetPlayerIsMoveLeft");
        Wait(1.5f);
        Assert.Equal(-8.89f + 0.52f, player.position.x, 2);
        Assert.Equal(0, camera.position.x);

        // Walking right scrolls the camera, which keeps the player 0.08 * 8.89 * 2, about 1.42
        // units, left of its centre. Walking back left leaves the camera where it was.
        Run("LevelManager SetPlayerIsMoveRight");
        Wait(3);
        Assert.True(camera.position.x > 3);
        Assert.Equal(camera.position.x - 0.08f * 8.89f * 2, player.position.x, 1);
        float scrolled = camera.position.x;
        Run("LevelManager SetPlayerIsMoveLeft");
        Wait(1);
        Assert.Equal(scrolled, camera.position.x);
    }

    [Fact]
    public void OnlyTheSuperFormShootsAndShotsKeepTheirGap()
    {
        PlayerController player = Play(1).player;
        // In the Normal form the shoot button activates no projectile.
        Run("LevelManager SetPlayerShootButtonDown");
        Assert.DoesNotContain(player.projectiles, p => p.activeSelf);

        Restart();
        PlayerPrefs.SetInt("superPlayer", 1);
        player = Play(1).player;
        Assert.Equal(PlayerController.PlayerStates.Super, player.playerState);
        // The first shot appears 0.8 + 1.2 = 2 units ahead of the player after 0.1 seconds. An
        // immediate second press adds nothing, while a press 0.25 seconds later activates a second
        // projectile.
        Run("LevelManager SetPlayerShootButtonDown");
        Wait(0.1f);
        Assert.Single(player.projectiles, p => p.activeSelf);
        Assert.Equal(player.transform.position.x + 0.8f + 1.2f, player.projectiles[0].transform.position.x, 1);
        Run("LevelManager SetPlayerShootButtonUp");
        Run("LevelManager SetPlayerShootButtonDown");
        Assert.Single(player.projectiles, p => p.activeSelf);
        Wait(0.25f);
        Run("LevelManager SetPlayerShootButtonDown");
        Assert.Equal(2, player.projectiles.FindAll(p => p.activeSelf).Count);
    }

    [Fact]
    public void AHitTurnsSuperToNormalWithAHurtWindowAndAHitWhenNormalKillsWithADeathJump()
    {
        PlayerPrefs.SetInt("superPlayer", 1);
        LevelManager level = Play(1);
        PlayerController player = level.player;
        // The activator wakes the level's Monster (x 32, walking left), then the player waits in its way.
        GoTo(21);
        Wait(0.1f);
        GoTo(29);
        // 1.5 seconds in, the Monster has hit the Super player, who is now in Super2Normal, frozen
        // for the change and on layer 9. A second later the form is Normal, the freeze is over and
        // GameManager no longer keeps superPlayer.
        Wait(1.5f);
        Assert.Equal(PlayerController.PlayerStates.Super2Normal, player.playerState);
        Assert.True(player.isTransitionFrozen);
        Assert.Equal(9, player.gameObject.layer);
        Wait(1);
        Assert.Equal(PlayerController.PlayerStates.Normal, player.playerState);
        Assert.False(player.isTransitionFrozen);
        Assert.False(GameManager.instance.superPlayer);

        // It walks on through the player within the hurt window, turns at the wall 26 and comes back after it.
        Wait(1);
        Assert.Equal(LevelManager.GameStates.InGame, level.gameState);
        Assert.Equal(9, player.gameObject.layer);
        Wait(1);
        // Layer 9 lasts about two seconds after the change. Once the player is back on layer 8,
        // the returning Monster's touch starts the death.
        Assert.Equal(8, player.gameObject.layer);
        Wait(0.5f);
        Assert.Equal(LevelManager.GameStates.Dying, level.gameState);
        // The death jump holds the player still for 0.2 seconds, then throws him up. Two seconds
        // later he has fallen more than ten units below the ground top.
        float y = player.transform.position.y;
        Wait(0.2f);
        Assert.Equal(y, player.transform.position.y);
        Wait(0.5f);
        Assert.True(player.transform.position.y > y);
        Wait(2);
        Assert.True(player.transform.position.y < Scenes.GroundTop - 10);
    }

    [Fact]
    public void InvincibilityRunsOutWithItsEndingSignalFirst()
    {
        PlayerController player = Play(1).player;
        player.SetInvincible();
        Assert.True(player.anim.GetBool("isInvincible"));
        // The ending signal comes between 7.9 and 8.1 seconds after SetInvincible, and both
        // invincible flags and animator bools are cleared within two more seconds.
        Wait(7.9f);
        Assert.False(player.isInvincibleEnding);
        Wait(0.2f);
        Assert.True(player.isInvincibleEnding);
        Assert.True(player.anim.GetBool("isInvincibleEnding"));
        Wait(2);
        Assert.False(player.isInvincible);
        Assert.False(player.anim.GetBool("isInvincible"));
        Assert.False(player.anim.GetBool("isInvincibleEnding"));
    }
}
