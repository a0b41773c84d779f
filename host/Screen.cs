/*
 * Turns the running scene into text lines for a reader who cannot see the screen. Render reads the
 * shared Engine.objects list, the music manager and the one-shot sounds, and in a level also the
 * LevelManager's player and the monsters. It empties AudioSource.oneShots as it reports them, so
 * each sound appears in one render only. Show finds one object by name and hands it to Describe,
 * which walks it and its children recursively, adding two spaces of indent per depth.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// What the player would see, as text: the scene, the music and the sounds played since the last
/// screen, the texts and panels on show, and in a level the player, the monsters and the boss.
/// </summary>
public static class Screen
{
    /// <summary>
    /// Names reported on the "on screen" line while live and not faded out; objects with other
    /// names can still appear through their texts.
    /// </summary>
    static readonly string[] shownObjects = { "ExitDialog", "AskRatePanel", "ReadyCanvas", "GameUI", "HurryUp", "PausedPanel", "GameOverPanel", "GameWonPanel",
        "Star1", "Star2", "Star3", "WonButtons", "AllLevelsWon", "FadePanel", "BossHPPanel", "SkinsPanel", "GemsPanel", "AddOnPanel", "GemsIndicator", "GemsUnlockedPanel" };

    public static string Render()
    {
        var screen = new StringBuilder();
        screen.Append("[scene " + SceneManager.GetActiveScene().name + "]");
        GameMusicManager music = GameMusicManager.instance;
        // Without a music manager the scene line stands alone.
        if (music)
        {
            AudioSource source = music.audioSource;
            screen.Append($" music: {(source.clip ? source.clip.name : "none")} volume {source.volume:0.00} {(source.isPlaying ? "playing" : "not playing")} (state {music.state})");
        }
        screen.AppendLine();
        // Each sound shows the one-shot's scale times its source's volume, so a scale of 0.5 on a
        // source at 0.8 prints 0.40; the list is then cleared so the next render shows only newer
        // sounds.
        if (AudioSource.oneShots.Count > 0)
        {
            screen.AppendLine("sounds: " + string.Join(", ", AudioSource.oneShots.Select(s => $"{s.clip?.name} {s.volumeScale * s.source.volume:0.00}")));
            AudioSource.oneShots.Clear();
        }
        // Live objects are filtered once, and both the panel list and the text list use the
        // result.
        List<GameObject> live = Engine.objects.Where(go => go.live).ToList();
        // A listed object is left out while it or any parent has its animator's isFadeOut bool
        // set.
        List<string> panels = live.Where(go => shownObjects.Contains(go.name) && !FadedOut(go)).Select(go => go.name).ToList();
        if (panels.Count > 0)
        {
            screen.AppendLine("on screen: " + string.Join(", ", panels));
        }
        // Disabled and empty Text components are skipped; each remaining one gives its object name
        // and text, separated by bars.
        List<string> texts = live.SelectMany(go => go.components.OfType<Text>()).Where(t => t.enabled && t.text != "" && !FadedOut(t.gameObject)).Select(t => t.name + " " + t.text).ToList();
        if (texts.Count > 0)
        {
            screen.AppendLine("texts: " + string.Join(" | ", texts));
        }
        // Only a scene with a LevelManager gets the level line and the monster list.
        LevelManager level = Object.FindObjectOfType<LevelManager>();
        if (level)
        {
            PlayerController player = level.player;
            // The invincible and hurt words are added only when set; hurt means
            // HurtInvincibleTimeLeft is above zero.
            screen.AppendLine($"level {level.levelNumber} {level.gameState}; player at {player.transform.position} {player.playerState}"
                + (player.isInvincible ? " invincible" : "") + (player.HurtInvincibleTimeLeft > 0 ? " hurt" : "") + $"; camera x {Camera.main.transform.position.x:0.00}");
            // Only monsters within 10 units of the camera vertically are listed, so one at y 3
            // with the camera at y -8 (11 away) is left out. Dying wins over frozen, and a Boss
            // adds its current and maximum HP.
            List<string> monsters = Object.FindObjectsOfType<Monster>().Where(m => System.Math.Abs(m.transform.position.y - Camera.main.transform.position.y) < 10).Select(m => $"{m.transform.parent.name} at {m.transform.position} "
                + (m.isDying ? "dying" : m.frozen ? "frozen" : "moving") + (m is Boss boss ? $" HP {boss.currentHP}/{boss.maxHP}" : "")).ToList();
            if (monsters.Count > 0)
            {
                screen.AppendLine("monsters: " + string.Join("; ", monsters));
            }
        }
        // Trimming drops the line break left by the last AppendLine.
        return screen.ToString().TrimEnd();
    }

    /// <summary>Whether the object or a parent of it has faded out (the game UI, while a panel is in).</summary>
    static bool FadedOut(GameObject go) =>
        go.GetComponent<Animator>()?.GetBool("isFadeOut") == true || go.transform.parent != null && FadedOut(go.transform.parent.gameObject);

    /// <summary>An object of the scene, active or not, with its components and its children's.</summary>
    public static string Show(string name)
    {
        // A live object is preferred; an inactive one of that name is shown only when none is
        // live.
        GameObject go = Engine.objects.FirstOrDefault(o => o.inScene && o.name == name && o.live) ?? Engine.objects.FirstOrDefault(o => o.inScene && o.name == name);
        if (go == null)
        {
            return "no object named " + name;
        }
        var shown = new StringBuilder();
        Describe(go, shown, "");
        return shown.ToString().TrimEnd();
    }

    /// <summary>
    /// Writes the object's line with active state, position and, for a RectTransform, its size,
    /// then one line per component two spaces deeper, then each child one level deeper.
    /// </summary>
    static void Describe(GameObject go, StringBuilder shown, string indent)
    {
        shown.AppendLine($"{indent}{go.name}: {(go.activeInHierarchy ? "active" : "inactive")} at {go.transform.position}"
            + (go.transform is RectTransform rect ? $" size {rect.sizeDelta}" : ""));
        foreach (Component component in go.components)
        {
            // Cases are tried in order, so the MonoBehaviour case catches only scripts not matched
            // above, and a component matching no case gives null and no line. An animator shows
            // its layer-0 state when one is set and names each bool that is true.
            string what = component switch
            {
                Text text => $"text \"{text.text}\"" + (text.enabled ? "" : " (hidden)"),
                Image image => $"image {(image.sprite ? image.sprite.name : "none")}" + (image.enabled ? "" : " (hidden)"),
                Button button => button.interactable ? "button pressable" : "button not pressable",
                Animator anim => $"animator speed {anim.speed}" + (anim.GetCurrentAnimatorStateInfo(0).state is string state ? " state " + state : "")
                    + string.Concat(anim.bools.Where(b => b.Value).Select(b => ", " + b.Key)),
                AudioSource audio => $"audio {(audio.clip ? audio.clip.name : "none")} volume {audio.volume:0.00}" + (audio.isPlaying ? " playing" : ""),
                Collider2D collider => $"{component.GetType().Name}" + (collider.enabled ? "" : " (off)"),
                Rigidbody2D body => $"body velocity {body.velocity}" + (body.isKinematic ? " kinematic" : ""),
                MonoBehaviour script => script.GetType().Name,
                _ => null
            };
            if (what != null)
            {
                shown.AppendLine(indent + "  " + what);
            }
        }
        foreach (Transform child in go.transform.children)
        {
            Describe(child.gameObject, shown, indent + "  ");
        }
    }
}
