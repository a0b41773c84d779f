using UnityEngine;

/// <summary>
/// One persistent player; state values are listed on the field below, and Update only acts on state
/// 2.
/// </summary>
public class GameMusicManager : MonoBehaviour
{
    public static GameMusicManager instance = null; //object that controls the singleton structure to avoid duplication of this GameObject when loading a new scene

    // states
    [Header("States and Parameters")]
    public bool isMuted;
    public int state; // 0 - silence, 1 - fade in, 2 - fade out, 3 - play, 4 - pause

    // reference to components and objects
    [Header("Components and Objects")]
    public AudioSource audioSource;

    // main menu and in game themes
    [Header("Music Clips")]
    public AudioClip MainMenuTheme;
    public AudioClip MainTheme;
    public AudioClip UnderWorldTheme;
    public AudioClip CastleTheme;
    public AudioClip UnderWaterTheme;
    public AudioClip DesertTheme;
    public float defaultVol;

    void Awake()
    {
        // singleton implementation
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);

        // initial state - silence
        state = 0;

        // get reference to components
        audioSource = GetComponent<AudioSource>();
        // Looping keeps a theme playing until Stop, Pause or another Play.
        audioSource.loop = true;
        defaultVol = 1f;
    }

    /// <summary>
    /// Pause keeps the playback position, so Resume continues from the same point.
    /// </summary>
    public void Pause()
    {
        audioSource.Pause();
        state = 4;
    }

    public void Resume()
    {
        audioSource.UnPause();
        state = 3;
    }

    public void Stop()
    {
        audioSource.Stop();
        state = 0;
    }

    /// <summary>
    /// Index 0-5 picks a theme; any other value keeps the previous clip and volume but still
    /// restarts playback.
    /// </summary>
    public void Play(int clip)
    {
        switch (clip)
        {
            case 0: // main menu
                audioSource.clip = MainMenuTheme;
                defaultVol = 1f;
                state = 1;
                break;

            case 1: // main world
                audioSource.clip = MainTheme;
                defaultVol = 1f;
                state = 3;
                break;

            case 2: // underworld
                audioSource.clip = UnderWorldTheme;
                defaultVol = 1f;
                state = 3;
                break;

            case 3: // castle
                audioSource.clip = CastleTheme;
                defaultVol = 1f;
                state = 3;
                break;

            case 4: // underwater
                audioSource.clip = UnderWaterTheme;
                // Underwater and desert themes play at 0.84 of full volume.
                defaultVol = 0.84f;
                state = 3;
                break;

            case 5: // desert
                audioSource.clip = DesertTheme;
                defaultVol = 0.84f;
                state = 3;
                break;
        }

        // check if muted
        if (!isMuted)
        {
            // set volume
            audioSource.volume = defaultVol;
        }
        // play
        audioSource.Play();
    }

    public void Mute()
    {
        // defaultVol is left untouched so Unmute restores the current theme's level.
        audioSource.volume = 0f;
        isMuted = true;
    }

    public void Unmute()
    {
        // A theme that has faded out to silence stays silent.
        if (state != 0)
        {
            audioSource.volume = defaultVol;
        }
        isMuted = false;
    }

    private void Update()
    {
        // fade
        if(state == 2)
        {
            // Fades 1.5 volume units per second: from 1.0 silence takes about 0.67 s, from 0.84
            // about 0.56 s.
            audioSource.volume -= 1.5f * Time.deltaTime;
            if(audioSource.volume <= 0)
            {
                // The clip keeps playing at zero volume; only the state returns to silence.
                audioSource.volume = 0;
                state = 0;
            }
        }
    }
}
