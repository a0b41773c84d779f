/*
 * Checks that GameSoundManager plays each named clip as a one-shot at its own volume scale and
 * that unknown names stay silent. Checks that GameMusicManager switches themes and volumes and
 * moves its numeric state through play, pause, resume, stop and a fade-out. AudioSource.oneShots
 * records every one-shot, so its count shows whether a call played anything.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>J18: sound and music (GameSoundManager, GameMusicManager).</summary>
public class SoundTests : EngineTest
{
    [Fact]
    public void EachNamedClipPlaysAtItsOwnVolumeAndAnUnknownNameIsSilent()
    {
        Load("0A");
        GameSoundManager sound = Find<GameSoundManager>();
        var factors = new (string name, float factor)[]
        {
            ("buttonClicked", 0.32f), ("collectableAppears", 0.71f), ("coinEarned", 0.65f), ("floatingCoinCollected", 0.77f),
            ("playerJumps", 1f), ("playerShoots", 0.73f), ("bulletExplodes", 0.69f), ("TransitUp", 0.63f), ("TransitDown", 0.66f),
            ("enemyKilled", 0.755f), ("enemyFlattened", 1f), ("brickBumped", 0.95f), ("brickSmashed", 0.665f), ("flagPulled", 0.48f),
            ("playerDies", 0.62f), ("starAppears", 0.82f), ("clockTicking", 0.56f), ("fireball", 1f), ("cannon", 0.99f),
            ("springDown", 0.78f), ("springUp", 0.72f),
        };
        foreach ((string name, float factor) in factors)
        {
            sound.Play(name);
            Assert.Equal(name, AudioSource.oneShots.Last().clip.name);
            Assert.Equal(factor, AudioSource.oneShots.Last().volumeScale, 5);
        }
        // Name lookup is case-sensitive: the upper-case spelling plays nothing, so the one-shot
        // count still equals the table length.
        sound.Play("BUTTONCLICKED");
        Assert.Equal(factors.Length, AudioSource.oneShots.Count);

        // Mute and Unmute set the source volume to 0 and to 1.
        sound.Mute();
        Assert.Equal(0, sound.audioSource.volume);
        sound.Unmute();
        Assert.Equal(1, sound.audioSource.volume);
    }

    [Fact]
    public void ThemesPlayAtTheirVolumesPauseResumeStopAndFadeOutToSilence()
    {
        Load("0A");
        Wait(2);
        GameMusicManager music = GameMusicManager.instance;
        string[] themes = { "MainMenuTheme", "MainTheme", "UnderWorldTheme", "CastleTheme", "UnderWaterTheme", "DesertTheme" };
        float[] volumes = { 1, 1, 1, 1, 0.84f, 0.84f };
        for (int i = 0; i < themes.Length; i++)
        {
            music.Play(i);
            Assert.Equal(themes[i], music.audioSource.clip.name);
            Assert.Equal(volumes[i], music.audioSource.volume);
            // state reads 1 after theme 0 and 3 after any other theme.
            Assert.Equal(i == 0 ? 1 : 3, music.state);
        }
        // An index past the last theme leaves the current clip playing.
        music.Play(9);
        Assert.Equal("DesertTheme", music.audioSource.clip.name);
        Assert.True(music.audioSource.isPlaying);

        // Muting holds through a Play, which leaves the volume at 0; Unmute then gives 1.
        music.Mute();
        music.Play(1);
        Assert.Equal(0, music.audioSource.volume);
        music.Unmute();
        Assert.Equal(1, music.audioSource.volume);

        music.Pause();
        Assert.False(music.audioSource.isPlaying);
        Assert.Equal(4, music.state);
        music.Resume();
        Assert.True(music.audioSource.isPlaying);
        Assert.Equal(3, music.state);
        music.Stop();
        Assert.False(music.audioSource.isPlaying);
        Assert.Equal(0, music.state);

        music.Play(4);
        // Setting state to 2 starts the fade, which lowers the volume by 1.5 per second. After 0.3
        // s theme 4 is at 0.84 - 0.45 = 0.39. It reaches 0 after about 0.56 s, when state returns
        // to 0 while the clip keeps playing.
        music.state = 2;
        Wait(0.3f);
        Assert.Equal(0.84f - 1.5f * 0.3f, music.audioSource.volume, 2);
        Wait(0.5f);
        Assert.Equal(0, music.audioSource.volume);
        Assert.Equal(0, music.state);
        Assert.True(music.audioSource.isPlaying);
    }
}
