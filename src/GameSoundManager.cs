/*
 * Plays named sound effects through one AudioSource and controls that source's playback and
 * loudness. Callers pass a clip name to Play, which picks the matching clip field and a fixed
 * loudness factor, then scales that factor by the shared volume field. Mute and Unmute change the
 * AudioSource's own volume instead of the volume field, so the two settings combine on every
 * one-shot. The AudioSource comes from the same object in Awake, which replaces any value set in
 * the Inspector.
 */
using UnityEngine;

public class GameSoundManager : MonoBehaviour
{
    [Header("Components and Objects")]
    public AudioSource audioSource;

    [Header("States and Parameters")]
    public float volume;
    public bool isMuted;

    [Header("Clips")]
    public AudioClip collectableAppears;
    public AudioClip coinEarned;
    public AudioClip floatingCoinCollected;
    public AudioClip playerJumps;
    public AudioClip playerShoots;
    public AudioClip bulletExplodes;
    public AudioClip TransitUp;
    public AudioClip TransitDown;
    public AudioClip enemyKilled;
    public AudioClip enemyFlattened;
    public AudioClip brickBumped;
    public AudioClip brickSmashed;
    public AudioClip flagPulled;
    public AudioClip playerDies;
    public AudioClip starAppears;
    public AudioClip clockTicking;
    public AudioClip fireball;
    public AudioClip cannon;
    public AudioClip springDown;
    public AudioClip springUp;
    public AudioClip buttonClicked;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }

    /// <summary>
    /// Matches clipName exactly and with case, so a name with no case label, or null, plays nothing
    /// and raises no error. Example: with volume 0.8, "coinEarned" plays at 0.8 × 0.65 = 0.52.
    /// PlayOneShot does not replace the source's current clip, so several effects can overlap.
    /// </summary>
    public void Play(string clipName)
    {
        switch (clipName)
        {
            case "buttonClicked":
                audioSource.PlayOneShot(buttonClicked, volume * 0.32f);
                break;

            case "collectableAppears":
                audioSource.PlayOneShot(collectableAppears, volume * 0.71f);
                break;

            case "coinEarned":
                audioSource.PlayOneShot(coinEarned, volume * 0.65f);
                break;

            case "floatingCoinCollected":
                audioSource.PlayOneShot(floatingCoinCollected, volume * 0.77f);
                break;

            // playerJumps, enemyFlattened and fireball use volume as it is, with no reducing
            // factor.
            case "playerJumps":
                audioSource.PlayOneShot(playerJumps, volume);
                break;

            case "playerShoots":
                audioSource.PlayOneShot(playerShoots, volume * 0.73f);
                break;

            case "bulletExplodes":
                audioSource.PlayOneShot(bulletExplodes, volume * 0.69f);
                break;

            case "TransitUp":
                audioSource.PlayOneShot(TransitUp, volume * 0.63f);
                break;

            case "TransitDown":
                audioSource.PlayOneShot(TransitDown, volume * 0.66f);
                break;

            case "enemyKilled":
                audioSource.PlayOneShot(enemyKilled, volume * 0.755f);
                break;

            case "enemyFlattened":
                audioSource.PlayOneShot(enemyFlattened, volume);
                break;

            case "brickBumped":
                audioSource.PlayOneShot(brickBumped, volume * 0.95f);
                break;

            case "brickSmashed":
                audioSource.PlayOneShot(brickSmashed, volume * 0.665f);
                break;

            case "flagPulled":
                audioSource.PlayOneShot(flagPulled, volume * 0.48f);
                break;

            case "playerDies":
                audioSource.PlayOneShot(playerDies, volume * 0.62f);
                break;

            case "starAppears":
                audioSource.PlayOneShot(starAppears, volume * 0.82f);
                break;

            case "clockTicking":
                audioSource.PlayOneShot(clockTicking, volume * 0.56f);
                break;

            case "fireball":
                audioSource.PlayOneShot(fireball, volume);
                break;
                
            case "cannon":
                audioSource.PlayOneShot(cannon, volume * 0.99f);
                break;
            
            case "springDown":
                audioSource.PlayOneShot(springDown, volume * 0.78f);
                break;

            case "springUp":
                audioSource.PlayOneShot(springUp, volume * 0.72f);
                break;
        }
    }

    public void Stop()
    {
        audioSource.Stop();
    }

    /// <summary>
    /// Changes the source's volume and leaves the volume field alone, so Play keeps its factors.
    /// PlayOneShot output is scaled by the source volume, so one-shots go silent as well.
    /// </summary>
    public void Mute()
    {
        audioSource.volume = 0;
    }

    /// <summary>
    /// Always sets the source to full volume 1, whatever value it had before Mute.
    /// </summary>
    public void Unmute()
    {
        audioSource.volume = 1;
    }

    public void Pause()
    {
        audioSource.Pause();
    }

    public void UnPause()
    {
        audioSource.UnPause();
    }
}
