using UnityEngine;
using static Scenes;

/// <summary>
/// Objects that no scene of the host holds, built as a scene would hold them for the tests that add
/// them to a level: inactive, with plain working values; a test activates them once the level plays.
/// </summary>
static class WorldObjects
{
    /// <summary>A platform on the ground's layer that shuttles between the two heights, carrying the player who stands on it.</summary>
    public static GameObject MovingPlatform(float x, float y, float topY)
    {
        GameObject group = Root("MovingPlatformGroup", x, y);
        GameObject platform = Child(group, "MovingPlatform", layer: GroundLayer);
        Box(platform, 2, 0.5f, false);
        MovingPlatform moving = platform.AddComponent<MovingPlatform>();
        moving.Position1 = Child(group, "Top", 0, topY - y).transform;
        moving.Position2 = Child(group, "Bottom").transform;
        moving.moveSpeed = 2;
        moving.isMoving = true;
        return group;
    }

    /// <summary>A platform that sinks and comes back at the top (its script's own heights and speed).</summary>
    public static GameObject CyclicPlatform(float x, float y)
    {
        GameObject platform = Block("CyclicPlatform", x, y, 2, 0.5f);
        platform.AddComponent<CyclicPlatform>();
        return platform;
    }

    /// <summary>A spring on the ground's layer with its foot detector on top; its clip drops the player three times, then bounces it.</summary>
    public static GameObject Spring(float x)
    {
        GameObject spring = Block("Spring", x, GroundTop - 0.25f, 1, 0.5f);
        Animator anim = spring.AddComponent<Animator>();
        anim.AddClip("isStepped", true, 0.4f).Event("PlayerDrops1", 0.1f).Event("PlayerDrops2", 0.2f).Event("PlayerDrops3", 0.3f).Event("PlayerBounces");
        SpringJumper jumper = spring.AddComponent<SpringJumper>();
        (jumper.dropdistance1, jumper.dropdistance2, jumper.dropdistance3, jumper.jumpForce) = (0.1f, 0.1f, 0.1f, 20);
        Box(Child(spring, "FootDetector", 0, 0.25f), 0.8f, 0.8f, true).gameObject.AddComponent<Spring_Foot_Detector>();
        return spring;
    }

    /// <summary>A fireball that waits at its lowest point, shoots up past its highest and drops back; the group holds both points.</summary>
    public static GameObject UpDownFireball(float x, float y)
    {
        GameObject group = Root("UpDownFireballGroup", x, y);
        GameObject fireball = Child(group, "UpDownFireball");
        fireball.AddComponent<Animator>();
        Box(fireball, 0.5f, 0.5f, true);
        UpDownFireball script = fireball.AddComponent<UpDownFireball>();
        script.lowestPosition = Child(group, "Lowest").transform;
        script.highestPosition = Child(group, "Highest", 0, 4).transform;
        script.moveSpeed = 3;
        script.waitDuration = 1;
        return group;
    }

    public static GameObject FireStick(float x, float y)
    {
        GameObject stick = Root("RotatingFireStick", x, y);
        stick.AddComponent<SpriteRenderer>();
        Box(stick, 1, 0.3f, true);
        RotatingFireStick script = stick.AddComponent<RotatingFireStick>();
        (script.long_ground, script.short_ground, script.long_sea, script.short_sea) = (new Sprite("long_ground"), new Sprite("short_ground"), new Sprite("long_sea"), new Sprite("short_sea"));
        (script.longColOffset, script.longColSize, script.shortColOffset, script.shortColSize) = (1.5f, 3, 0.75f, 1.5f);
        script.rotateVelocity = 90;
        script.isClockWise = true;
        return stick;
    }

    /// <summary>A cannon on the ground's layer that shoots shells walking left; a shell is stomped from above its StompPos.</summary>
    public static GameObject Cannon(float x)
    {
        GameObject cannon = Block("Cannon", x, GroundTop + 0.5f, 1, 1);
        cannon.AddComponent<SpriteRenderer>();
        GameObject shell = Prefab("Shell");
        shell.AddComponent<Rigidbody2D>().isKinematic = true;
        Box(shell, 0.8f, 0.8f, true);
        Shell shellScript = shell.AddComponent<Shell>();
        shellScript.stompPos = Child(shell, "StompPos", 0, 0.2f).transform;
        (shellScript.moveSpeed, shellScript.fallSpeed, shellScript.PlayerBounceForce) = (-3, -5, 10);
        Cannon script = cannon.AddComponent<Cannon>();
        script.cannonNo = 1;
        (script.normalSprite, script.iceSprite) = (new Sprite("cannon"), new Sprite("cannon_ice"));
        script.shell = shell;
        script.shellSpawnPos = Child(cannon, "ShellSpawn", -0.9f, 0).transform;
        script.ShootGapDuration = 2;
        return cannon;
    }

    /// <summary>A trap hanging from its tube, in its group (a shredder removes the group); a fireball or an invincible player kills it.</summary>
    public static GameObject TubeTrap(float x, float y)
    {
        GameObject group = Root("TubeTrapGroup", x, y);
        GameObject tube = Child(group, "Tube", 0, 1, layer: GroundLayer);
        Box(tube, 1, 1, false);
        GameObject trap = Child(tube, "TubeTrap", 0, -1, tag: "MovingObstacle_Killed_By_Ball_Swipe");
        trap.AddComponent<Animator>();
        trap.AddComponent<SpriteRenderer>();
        Box(trap, 0.6f, 0.6f, true);
        TubeTrap script = trap.AddComponent<TubeTrap>();
        script.FadeRate = 0.1f;
        script.ScoreValue = 200;
        return group;
    }

    public static GameObject Bubble(float x, float y)
    {
        GameObject bubble = Root("Bubble", x, y);
        bubble.AddComponent<SpriteRenderer>();
        Box(bubble, 0.3f, 0.3f, true);
        bubble.AddComponent<Bubble>();
        return bubble;
    }

    /// <summary>A shredder below the level, on the camera's layer so that it also meets pass-through objects.</summary>
    public static GameObject BottomShredder(float x, float y)
    {
        GameObject shredder = Root("BottomShredder", x, y, "Bottom_Shredder", CameraLayer);
        Box(shredder, 10, 1, true);
        shredder.AddComponent<bottomShredder>();
        return shredder;
    }

    /// <summary>A rotation's angle about z, in degrees.</summary>
    public static float Degrees(this Quaternion rotation) => (float)(2 * System.Math.Atan2(rotation.z, rotation.w) * 180 / System.Math.PI);
}
