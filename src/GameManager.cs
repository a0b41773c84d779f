/*
 * Keeps a single long-lived GameManager that holds the player's saved progress, purchases and
 * settings in public fields, and writes each persistent change to PlayerPrefs under a key with the
 * same name as the field. Awake first claims the static instance and marks the object to survive
 * scene loads. It then fills every field through LoadGameData and finally looks up the scene's
 * AdManager. After that, Update advances the interstitial timer each frame, and other scripts read
 * the fields or call the mutators, which change the field first and then write the matching key.
 * Stars for the sixty levels live in separate fields that SetStarsLevel and GetStarsLevel reach by
 * level number.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Global access point, assigned by the first GameManager whose Awake runs. It stays null until
    /// then, so scripts that read it from their own Awake depend on Unity's script execution order.
    /// </summary>
    public static GameManager instance = null;

    [Header("General Game Information")]
    public const int levelCount = 60;

    /// <summary>
    /// Only AddGame increments this counter, and nothing in this class saves or loads it, so it
    /// does not survive a restart of the app.
    /// </summary>
    public int gamesPlayedSession;

    /// <summary>
    /// LoadGameData does not read this flag and no method here writes it to PlayerPrefs, so its
    /// value lasts only for the current run.
    /// </summary>
    public bool interstitialBefore;

    /// <summary>
    /// Counted in seconds and grown every frame by Update. A double keeps the tiny per-frame
    /// additions precise over long sessions. Nothing in this class resets it.
    /// </summary>
    public double secSinceLastInterstitial;

    /// <summary>
    /// Awake overwrites this with a scene lookup, so any value set in the Inspector is replaced.
    /// TurnSound calls into it, so that lookup must have succeeded before sound is toggled.
    /// </summary>
    public AdManager adMan;

    /// <summary>
    /// Each starsLevel field below holds the best star count earned on that level, with 0 meaning
    /// no result yet, and is saved under a PlayerPrefs key spelled exactly like the field. These
    /// fields are public and serialized, but LoadGameData in Awake replaces any Inspector value
    /// with the stored value or 0.
    /// </summary>
    [Header("Player's Progress and Assets")]

    public int starsLevel_1;
    public int starsLevel_2;
    public int starsLevel_3;
    public int starsLevel_4;
    public int starsLevel_5;
    public int starsLevel_6;
    public int starsLevel_7;
    public int starsLevel_8;
    public int starsLevel_9;
    public int starsLevel_10;
    public int starsLevel_11;
    public int starsLevel_12;
    public int starsLevel_13;
    public int starsLevel_14;
    public int starsLevel_15;
    public int starsLevel_16;
    public int starsLevel_17;
    public int starsLevel_18;
    public int starsLevel_19;
    public int starsLevel_20;
    public int starsLevel_21;
    public int starsLevel_22;
    public int starsLevel_23;
    public int starsLevel_24;
    public int starsLevel_25;
    public int starsLevel_26;
    public int starsLevel_27;
    public int starsLevel_28;
    public int starsLevel_29;
    public int starsLevel_30;
    public int starsLevel_31;
    public int starsLevel_32;
    public int starsLevel_33;
    public int starsLevel_34;
    public int starsLevel_35;
    public int starsLevel_36;
    public int starsLevel_37;
    public int starsLevel_38;
    public int starsLevel_39;
    public int starsLevel_40;
    public int starsLevel_41;
    public int starsLevel_42;
    public int starsLevel_43;
    public int starsLevel_44;
    public int starsLevel_45;
    public int starsLevel_46;
    public int starsLevel_47;
    public int starsLevel_48;
    public int starsLevel_49;
    public int starsLevel_50;
    public int starsLevel_51;
    public int starsLevel_52;
    public int starsLevel_53;
    public int starsLevel_54;
    public int starsLevel_55;
    public int starsLevel_56;
    public int starsLevel_57;
    public int starsLevel_58;
    public int starsLevel_59;
    public int starsLevel_60;

    /// <summary>
    /// LoadGameData falls back to 1 when no key is stored, so a fresh install starts with one level
    /// open. UnlockLevel then raises it by one per call.
    /// </summary>
    public int levelsUnlocked;
    /// <summary>
    /// AddGem and ReduceGem keep this between 0 and 999,999,999 when they change it.
    /// </summary>
    public int gemsOwned;
    /// <summary>
    /// Stored as the integer 0 or 1 under the key "superPlayer". It is set by PlayerToSuper and
    /// cleared by PlayerToNormal.
    /// </summary>
    public bool superPlayer;

    /// <summary>
    /// The flag below is only ever set to true, by DisAbleAds. No method in this class turns it
    /// back to false.
    /// </summary>
    [Header("Added-Ons")]
    public bool adsDisabled;

    /// <summary>
    /// Each skin flag loads as false unless its key holds a non-zero value. Only its own unlock
    /// method sets it, and nothing here sets it back to false.
    /// </summary>
    [Header("Skins")]
    public bool PyjamasUnlocked;
    public bool PirateUnlocked;
    public bool BearUnlocked;
    public bool GentlemanUnlocked;
    public bool NinjaUnlocked;

    /// <summary>
    /// Defaults to 0 when no key exists. SelectSkin stores whatever number it is given, and this
    /// class neither ties numbers to the unlock flags above nor checks that the chosen skin is
    /// unlocked.
    /// </summary>
    public int skinSelected;


    /// <summary>
    /// The field below loads with a fallback of 1, so sound starts enabled on a fresh install.
    /// TurnSound flips it.
    /// </summary>
    [Header("Settings & Preferences")]
    public bool IsSoundEnabled;

    /// <summary>
    /// Set only by PlayerRates and never cleared in this class.
    /// </summary>
    public bool playerRated;

    /// <summary>
    /// Unity runs Awake before any Start in the loaded scene, so by the time other scripts' Start
    /// methods run, the saved data is already in these fields.
    /// </summary>
    void Awake()
    {
        // Switches off Debug.Log output for the whole application, not just this class, so log
        // lines from every other script are silenced too.
        Debug.unityLogger.logEnabled = false;
        Application.targetFrameRate = -1; //No Frame Rate Limit

        #region Ensures Singleton
        //Checks if there is already an instance of GameManager
        if (instance == null)
            //set instance to this object
            instance = this;

        //If instance already exist and it is not this object then delete this!
        else if (instance != this)
            Destroy(gameObject);
        #endregion Ensures Singleton

        // Keeps the object, and with it the fields and the static instance, alive when scenes
        // change. Unity applies this only to a root GameObject, so the component must sit on an
        // object with no parent.
        DontDestroyOnLoad(gameObject);

        // Loading happens here rather than in Start, so the fields hold saved values before any
        // other script can reach them through instance.
        LoadGameData();

        // GameObject.Find matches active objects by name. If no active object named "AdManager"
        // exists at this point, Find returns null and the GetComponent call throws, so such an
        // object has to be present in the scene where this manager first loads.
        adMan = GameObject.Find("AdManager").GetComponent<AdManager>();
    }

    void Update()
    {
        // Time.deltaTime is scaled by Time.timeScale, so the counter stops growing while the time
        // scale is 0. For example, 60 frames of about 0.0167 s each add roughly 1.0 second.
        secSinceLastInterstitial += Time.deltaTime;
        
    }

    #region Game information & Load & Save

    /// <summary>
    /// Reads every saved value, using the second argument of GetInt whenever the key is missing, as
    /// on a first launch. Calling it again later re-reads the current PlayerPrefs values and
    /// overwrites any field that was changed directly without a matching SetInt.
    /// </summary>
    public void LoadGameData()
    {
        levelsUnlocked = PlayerPrefs.GetInt("levelsUnlocked", 1);
        gemsOwned = PlayerPrefs.GetInt("gemsOwned", 0);
        // Booleans are stored as ints, and the comparison turns any non-zero value into true. A
        // stored 1 gives true, while a missing key returns the fallback 0 and gives false.
        superPlayer = (0 != PlayerPrefs.GetInt("superPlayer", 0));
        adsDisabled = (0 != PlayerPrefs.GetInt("adsDisabled", 0));

        PyjamasUnlocked = (0 != PlayerPrefs.GetInt("PyjamasUnlocked", 0));
        PirateUnlocked = (0 != PlayerPrefs.GetInt("PirateUnlocked", 0));
        BearUnlocked = (0 != PlayerPrefs.GetInt("BearUnlocked", 0));
        GentlemanUnlocked = (0 != PlayerPrefs.GetInt("GentlemanUnlocked", 0));
        NinjaUnlocked = (0 != PlayerPrefs.GetInt("NinjaUnlocked", 0));

        // Reads the selected skin number with a fallback of 0, the same value the field holds on a
        // fresh install.
        skinSelected = PlayerPrefs.GetInt("skinSelected", 0);

        // With a fallback of 1, sound is on unless a 0 has actually been stored, which TurnSound
        // does when it switches sound off.
        IsSoundEnabled = (0 != PlayerPrefs.GetInt("IsSoundEnabled", 1));
        playerRated = (0 != PlayerPrefs.GetInt("playerRated", 0));

        // These key strings must match the ones written in SetStarsLevel character for character.
        // If one side is renamed alone, that level's saved stars silently load as 0.
        starsLevel_1 = PlayerPrefs.GetInt("starsLevel_1", 0);
        starsLevel_2 = PlayerPrefs.GetInt("starsLevel_2", 0);
        starsLevel_3 = PlayerPrefs.GetInt("starsLevel_3", 0);
        starsLevel_4 = PlayerPrefs.GetInt("starsLevel_4", 0);
        starsLevel_5 = PlayerPrefs.GetInt("starsLevel_5", 0);
        starsLevel_6 = PlayerPrefs.GetInt("starsLevel_6", 0);
        starsLevel_7 = PlayerPrefs.GetInt("starsLevel_7", 0);
        starsLevel_8 = PlayerPrefs.GetInt("starsLevel_8", 0);
        starsLevel_9 = PlayerPrefs.GetInt("starsLevel_9", 0);
        starsLevel_10 = PlayerPrefs.GetInt("starsLevel_10", 0);

        starsLevel_11 = PlayerPrefs.GetInt("starsLevel_11", 0);
        starsLevel_12 = PlayerPrefs.GetInt("starsLevel_12", 0);
        starsLevel_13 = PlayerPrefs.GetInt("starsLevel_13", 0);
        starsLevel_14 = PlayerPrefs.GetInt("starsLevel_14", 0);
        starsLevel_15 = PlayerPrefs.GetInt("starsLevel_15", 0);
        starsLevel_16 = PlayerPrefs.GetInt("starsLevel_16", 0);
        starsLevel_17 = PlayerPrefs.GetInt("starsLevel_17", 0);
        starsLevel_18 = PlayerPrefs.GetInt("starsLevel_18", 0);
        starsLevel_19 = PlayerPrefs.GetInt("starsLevel_19", 0);
        starsLevel_20 = PlayerPrefs.GetInt("starsLevel_20", 0);

        starsLevel_21 = PlayerPrefs.GetInt("starsLevel_21", 0);
        starsLevel_22 = PlayerPrefs.GetInt("starsLevel_22", 0);
        starsLevel_23 = PlayerPrefs.GetInt("starsLevel_23", 0);
        starsLevel_24 = PlayerPrefs.GetInt("starsLevel_24", 0);
        starsLevel_25 = PlayerPrefs.GetInt("starsLevel_25", 0);
        starsLevel_26 = PlayerPrefs.GetInt("starsLevel_26", 0);
        starsLevel_27 = PlayerPrefs.GetInt("starsLevel_27", 0);
        starsLevel_28 = PlayerPrefs.GetInt("starsLevel_28", 0);
        starsLevel_29 = PlayerPrefs.GetInt("starsLevel_29", 0);
        starsLevel_30 = PlayerPrefs.GetInt("starsLevel_30", 0);

        starsLevel_31 = PlayerPrefs.GetInt("starsLevel_31", 0);
        starsLevel_32 = PlayerPrefs.GetInt("starsLevel_32", 0);
        starsLevel_33 = PlayerPrefs.GetInt("starsLevel_33", 0);
        starsLevel_34 = PlayerPrefs.GetInt("starsLevel_34", 0);
        starsLevel_35 = PlayerPrefs.GetInt("starsLevel_35", 0);
        starsLevel_36 = PlayerPrefs.GetInt("starsLevel_36", 0);
        starsLevel_37 = PlayerPrefs.GetInt("starsLevel_37", 0);
        starsLevel_38 = PlayerPrefs.GetInt("starsLevel_38", 0);
        starsLevel_39 = PlayerPrefs.GetInt("starsLevel_39", 0);
        starsLevel_40 = PlayerPrefs.GetInt("starsLevel_40", 0);

        starsLevel_41 = PlayerPrefs.GetInt("starsLevel_41", 0);
        starsLevel_42 = PlayerPrefs.GetInt("starsLevel_42", 0);
        starsLevel_43 = PlayerPrefs.GetInt("starsLevel_43", 0);
        starsLevel_44 = PlayerPrefs.GetInt("starsLevel_44", 0);
        starsLevel_45 = PlayerPrefs.GetInt("starsLevel_45", 0);
        starsLevel_46 = PlayerPrefs.GetInt("starsLevel_46", 0);
        starsLevel_47 = PlayerPrefs.GetInt("starsLevel_47", 0);
        starsLevel_48 = PlayerPrefs.GetInt("starsLevel_48", 0);
        starsLevel_49 = PlayerPrefs.GetInt("starsLevel_49", 0);
        starsLevel_50 = PlayerPrefs.GetInt("starsLevel_50", 0);

        starsLevel_51 = PlayerPrefs.GetInt("starsLevel_51", 0);
        starsLevel_52 = PlayerPrefs.GetInt("starsLevel_52", 0);
        starsLevel_53 = PlayerPrefs.GetInt("starsLevel_53", 0);
        starsLevel_54 = PlayerPrefs.GetInt("starsLevel_54", 0);
        starsLevel_55 = PlayerPrefs.GetInt("starsLevel_55", 0);
        starsLevel_56 = PlayerPrefs.GetInt("starsLevel_56", 0);
        starsLevel_57 = PlayerPrefs.GetInt("starsLevel_57", 0);
        starsLevel_58 = PlayerPrefs.GetInt("starsLevel_58", 0);
        starsLevel_59 = PlayerPrefs.GetInt("starsLevel_59", 0);
        starsLevel_60 = PlayerPrefs.GetInt("starsLevel_60", 0);
    }

    /// <summary>
    /// Records a level result only when it beats the stored best, so a level's stars never go down.
    /// For example, with 2 stored for level 5, a call of (5, 3) sets the field and key to 3 and
    /// saves. Later calls of (5, 3) or (5, 1) change and write nothing. The value of stars is not
    /// range-checked, so any integer larger than the current best is kept.
    /// </summary>
    public void SetStarsLevel(int level, int stars)
    {
        // Every case pairs a level number with its own field and key string by hand, so the case
        // label, the field name and the key must all carry the same number.
        switch (level)
        {
            case 1:
                // The strict comparison means an equal score skips both the field update and the
                // disk write.
                if (stars > starsLevel_1)
                {
                    starsLevel_1 = stars;
                    PlayerPrefs.SetInt("starsLevel_1", stars);
                    // Save flushes PlayerPrefs to storage immediately, so a new best survives the
                    // app being killed. The cost is one write for each improvement.
                    PlayerPrefs.Save();
                   
                }
                break;
            case 2:
                if (stars > starsLevel_2)
                {
                    starsLevel_2 = stars;
                    PlayerPrefs.SetInt("starsLevel_2", stars);
                    PlayerPrefs.Save();
                }
                break;
            case 3:
                if (stars > starsLevel_3)
                {
                    starsLevel_3 = stars;
                    PlayerPrefs.SetInt("starsLevel_3", stars);
                    PlayerPrefs.Save();
                }
                break;
            case 4:
                if (stars > starsLevel_4)
                {
                    starsLevel_4 = stars;
                    PlayerPrefs.SetInt("starsLevel_4", stars);
                    PlayerPrefs.Save();
                }
                break;
            case 5:
                if (stars > starsLevel_5)
                {
                    starsLevel_5 = stars;
                    PlayerPrefs.SetInt("starsLevel_5", stars);
                    PlayerPrefs.Save();
                }
                break;
            case 6:
                if (stars > starsLevel_6)
                {
                    starsLevel_6 = stars;
                    PlayerPrefs.SetInt("starsLevel_6", stars);
                    PlayerPrefs.Save();
                }
                break;
            case 7:
                if (stars > starsLevel_7)
                {
                    starsLevel_7 = stars;
                    PlayerPrefs.SetInt("starsLevel_7", stars);
                    PlayerPrefs.Save();
                }
                break;
            case 8:
                if (stars > starsLevel_8)
                {
                    starsLevel_8 = stars;
                    PlayerPrefs.SetInt("starsLevel_8", stars);
                    PlayerPrefs.Save();
                }
                break;
            case 9:
                if (stars > starsLevel_9)
                {
                    starsLevel_9 = stars;
                    PlayerPrefs.SetInt("starsLevel_9", stars);
                    PlayerPrefs.Save();
                }
                break;
            case 10:
                if (stars > starsLevel_10)
                {
                    starsLevel_10 = stars;
                    PlayerPrefs.SetInt("starsLevel_10", stars);
                    PlayerPrefs.Save();
                }
                break;
            case 11:
                if (stars > starsLevel_11)
                {
                    starsLevel_11 = stars;
                    PlayerPrefs.SetInt("starsLevel_11", stars);
                    PlayerPrefs.Save();
                }
                break;
            case 12:
                if (stars > starsLevel_12)
                {
                    starsLevel_12 = stars;
                    PlayerPrefs.SetInt("starsLevel_12", stars);
                    PlayerPrefs.Save();
                }
                break;
            case 13:
                if (stars > starsLevel_13)
                {
                    starsLevel_13 = stars;
                    PlayerPrefs.SetInt("starsLevel_13", stars);
                    PlayerPrefs.Save();
                }
                break;
            case 14:
                if (stars > starsLevel_14)
                {
                    starsLevel_14 = stars;
                    PlayerPrefs.SetInt("starsLevel_14", stars);
                    PlayerPrefs.Save();
                }
                break;
            case 15:
                if (stars > starsLevel_15)
                {
                    starsLevel_15 = stars;
                    PlayerPrefs.SetInt("starsLevel_15", stars);
                    PlayerPrefs.Save();
                }
                break;

            case 16:
                if (stars > starsLevel_16)
                {
                    starsLevel_16 = stars;
                    PlayerPrefs.SetInt("starsLevel_16", stars);
                    PlayerPrefs.Save();
                }
                break;
            case 17:
                if (stars > starsLevel_17)
                {
                    starsLevel_17 = stars;
                    PlayerPrefs.SetInt("starsLevel_17", stars);
                    PlayerPrefs.Save();
                }
                break;
            case 18:
                if (stars > starsLevel_18)
                {
                    starsLevel_18 = stars;
                    PlayerPrefs.SetInt("starsLevel_18", stars);
                    PlayerPrefs.Save();
                }
                break;
            case 19:
                if (stars > starsLevel_19)
                {
                    starsLevel_19 = stars;
                    PlayerPrefs.SetInt("starsLevel_19", stars);
                    PlayerPrefs.Save();
                }
                break;
            case 20:
                if (stars > starsLevel_20)
                {
                    starsLevel_20 = stars;
                    PlayerPrefs.SetInt("starsLevel_20", stars);
                    PlayerPrefs.Save();
                }
                break;
            case 21:
                if (stars > starsLevel_21)
                {
                    starsLevel_21 = stars;
                    PlayerPrefs.SetInt("starsLevel_21", stars);
                    PlayerPrefs.Save();
                }
                break;
            case 22:
                if (stars > starsLevel_22)
                {
                    starsLevel_22 = stars;
                    PlayerPrefs.SetInt("starsLevel_22", stars);
                    PlayerPrefs.Save();
                }
                break;
            case 23:
                if (stars > starsLevel_23)
                {
                    starsLevel_23 = stars;
                    PlayerPrefs.SetInt("starsLevel_23", stars);
                    PlayerPrefs.Save();
                }
                break;
            case 24:
                if (stars > starsLevel_24)
                {
                    starsLevel_24 = stars;
                    PlayerPrefs.SetInt("starsLevel_24", stars);
                    PlayerPrefs.Save();
                }
                break;
            case 25:
                if (stars > starsLevel_25)
                {
                    starsLevel_25 = stars;
                    PlayerPrefs.SetInt("starsLevel_25", stars);
                    PlayerPrefs.Save();
                }
                break;
            case 26:
                if (stars > starsLevel_26)
                {
                    starsLevel_26 = stars;
                    PlayerPrefs.SetInt("starsLevel_26", stars);
                    PlayerPrefs.Save();
                }
                break;
            case 27:
                if (stars > starsLevel_27)
                {
                    starsLevel_27 = stars;
                    PlayerPrefs.SetInt("starsLevel_27", stars);
                    PlayerPrefs.Save();
                }
                break;
            case 28:
                if (stars > starsLevel_28)
                {
                    starsLevel_28 = stars;
                    PlayerPrefs.SetInt("starsLevel_28", stars);
                    PlayerPrefs.Save();
                }
                break;
            case 29:
                if (stars > starsLevel_29)
                {
                    starsLevel_29 = stars;
                    PlayerPrefs.SetInt("starsLevel_29", stars);
                    PlayerPrefs.Save();
                }
                break;
            case 30:
                if (stars > starsLevel_30)
                {
                    starsLevel_30 = stars;
                    PlayerPrefs.SetInt("starsLevel_30", stars);
                    PlayerPrefs.Save();
                }
                break;

            case 31:
                if (stars > starsLevel_31)
                {
                    starsLevel_31 = stars;
                    PlayerPrefs.SetInt("starsLevel_31", stars);
                    PlayerPrefs.Save();
                }
                break;
            case 32:
                if (stars > starsLevel_32)
                {
                    starsLevel_32 = stars;
                    PlayerPrefs.SetInt("starsLevel_32", stars);
                    PlayerPrefs.Save();
                }
                break;
            case 33:
                if (stars > starsLevel_33)
                {
                    starsLevel_33 = stars;
                    PlayerPrefs.SetInt("starsLevel_33", stars);
                    PlayerPrefs.Save();
                }
                break;
            case 34:
                if (stars > starsLevel_34)
                {
                    starsLevel_34 = stars;
                    PlayerPrefs.SetInt("starsLevel_34", stars);
                    PlayerPrefs.Save();
                }
                break;
            case 35:
                if (stars > starsLevel_35)
                {
                    starsLevel_35 = stars;
                    PlayerPrefs.SetInt("starsLevel_35", stars);
                    PlayerPrefs.Save();
                }
                break;
            case 36:
                if (stars > starsLevel_36)
                {
                    starsLevel_36 = stars;
                    PlayerPrefs.SetInt("starsLevel_36", stars);
                    PlayerPrefs.Save();
                }
                break;
            case 37:
                if (stars > starsLevel_37)
                {
                    starsLevel_37 = stars;
                    PlayerPrefs.SetInt("starsLevel_37", stars);
                    PlayerPrefs.Save();
                }
                break;
            case 38:
                if (stars > starsLevel_38)
                {
                    starsLevel_38 = stars;
                    PlayerPrefs.SetInt("starsLevel_38", stars);
                    PlayerPrefs.Save();
                }
                break;
            case 39:
                if (stars > starsLevel_39)
                {
                    starsLevel_39 = stars;
                    PlayerPrefs.SetInt("starsLevel_39", stars);
                    PlayerPrefs.Save();
                }
                break;
            case 40:
                if (stars > starsLevel_40)
                {
                    starsLevel_40 = stars;
                    PlayerPrefs.SetInt("starsLevel_40", stars);
                    PlayerPrefs.Save();
                }
                break;

            case 41:
                if (stars > starsLevel_41)
                {
                    starsLevel_41 = stars;
                    PlayerPrefs.SetInt("starsLevel_41", stars);
                    PlayerPrefs.Save();
                }
                break;
            case 42:
                if (stars > starsLevel_42)
                {
                    starsLevel_42 = stars;
                    PlayerPrefs.SetInt("starsLevel_42", stars);
                    PlayerPrefs.Save();
                }
                break;
            case 43:
                if (stars > starsLevel_43)
                {
                    starsLevel_43 = stars;
                    PlayerPrefs.SetInt("starsLevel_43", stars);
                    PlayerPrefs.Save();
                }
                break;
            case 44:
                if (stars > starsLevel_44)
                {
                    starsLevel_44 = stars;
                    PlayerPrefs.SetInt("starsLevel_44", stars);
                    PlayerPrefs.Save();
                }
                break;
            case 45:
                if (stars > starsLevel_45)
                {
                    starsLevel_45 = stars;
                    PlayerPrefs.SetInt("starsLevel_45", stars);
                    PlayerPrefs.Save();
                }
                break;
            case 46:
                if (stars > starsLevel_46)
                {
                    starsLevel_46 = stars;
                    PlayerPrefs.SetInt("starsLevel_46", stars);
                    PlayerPrefs.Save();
                }
                break;
            case 47:
                if (stars > starsLevel_47)
                {
                    starsLevel_47 = stars;
                    PlayerPrefs.SetInt("starsLevel_47", stars);
                    PlayerPrefs.Save();
                }
                break;
            case 48:
                if (stars > starsLevel_48)
                {
                    starsLevel_48 = stars;
                    PlayerPrefs.SetInt("starsLevel_48", stars);
                    PlayerPrefs.Save();
                }
                break;
            case 49:
                if (stars > starsLevel_49)
                {
                    starsLevel_49 = stars;
                    PlayerPrefs.SetInt("starsLevel_49", stars);
                    PlayerPrefs.Save();
                }
                break;
            case 50:
                if (stars > starsLevel_50)
                {
                    starsLevel_50 = stars;
                    PlayerPrefs.SetInt("starsLevel_50", stars);
                    PlayerPrefs.Save();
                }
                break;

            case 51:
                if (stars > starsLevel_51)
                {
                    starsLevel_51 = stars;
                    PlayerPrefs.SetInt("starsLevel_51", stars);
                    PlayerPrefs.Save();
                }
                break;
            case 52:
                if (stars > starsLevel_52)
                {
                    starsLevel_52 = stars;
                    PlayerPrefs.SetInt("starsLevel_52", stars);
                    PlayerPrefs.Save();
                }
                break;
            case 53:
                if (stars > starsLevel_53)
                {
                    starsLevel_53 = stars;
                    PlayerPrefs.SetInt("starsLevel_53", stars);
                    PlayerPrefs.Save();
                }
                break;
            case 54:
                if (stars > starsLevel_54)
                {
                    starsLevel_54 = stars;
                    PlayerPrefs.SetInt("starsLevel_54", stars);
                    PlayerPrefs.Save();
                }
                break;
            case 55:
                if (stars > starsLevel_55)
                {
                    starsLevel_55 = stars;
                    PlayerPrefs.SetInt("starsLevel_55", stars);
                    PlayerPrefs.Save();
                }
                break;
            case 56:
                if (stars > starsLevel_56)
                {
                    starsLevel_56 = stars;
                    PlayerPrefs.SetInt("starsLevel_56", stars);
                    PlayerPrefs.Save();
                }
                break;
            case 57:
                if (stars > starsLevel_57)
                {
                    starsLevel_57 = stars;
                    PlayerPrefs.SetInt("starsLevel_57", stars);
                    PlayerPrefs.Save();
                }
                break;
            case 58:
                if (stars > starsLevel_58)
                {
                    starsLevel_58 = stars;
                    PlayerPrefs.SetInt("starsLevel_58", stars);
                    PlayerPrefs.Save();
                }
                break;
            case 59:
                if (stars > starsLevel_59)
                {
                    starsLevel_59 = stars;
                    PlayerPrefs.SetInt("starsLevel_59", stars);
                    PlayerPrefs.Save();
                }
                break;
            case 60:
                if (stars > starsLevel_60)
                {
                    starsLevel_60 = stars;
                    PlayerPrefs.SetInt("starsLevel_60", stars);
                    PlayerPrefs.Save();
                }
                break;

            // Level numbers without a case, such as 0 or 61, return here and leave every field and
            // key unchanged.
            default:
                return;
        }
    }

    /// <summary>
    /// Returns the in-memory best star count for levels 1 to 60. It reads only the fields, so it
    /// reflects whatever LoadGameData and SetStarsLevel last put there.
    /// </summary>
    public int GetStarsLevel(int level)
    {
        switch (level)
        {
            case 1:
                return starsLevel_1;

            case 2:
                return starsLevel_2;

            case 3:
                return starsLevel_3;

            case 4:
                return starsLevel_4;

            case 5:
                return starsLevel_5;

            case 6:
                return starsLevel_6;

            case 7:
                return starsLevel_7;

            case 8:
                return starsLevel_8;

            case 9:
                return starsLevel_9;

            case 10:
                return starsLevel_10;

            case 11:
                return starsLevel_11;

            case 12:
                return starsLevel_12;

            case 13:
                return starsLevel_13;

            case 14:
                return starsLevel_14;

            case 15:
                return starsLevel_15;

            case 16:
                return starsLevel_16;
            case 17:
                return starsLevel_17;
            case 18:
                return starsLevel_18;
            case 19:
                return starsLevel_19;
            case 20:
                return starsLevel_20;
            case 21:
                return starsLevel_21;
            case 22:
                return starsLevel_22;
            case 23:
                return starsLevel_23;
            case 24:
                return starsLevel_24;
            case 25:
                return starsLevel_25;
            case 26:
                return starsLevel_26;
            case 27:
                return starsLevel_27;
            case 28:
                return starsLevel_28;
            case 29:
                return starsLevel_29;
            case 30:
                return starsLevel_30;
            case 31:
                return starsLevel_31;
            case 32:
                return starsLevel_32;
            case 33:
                return starsLevel_33;
            case 34:
                return starsLevel_34;
            case 35:
                return starsLevel_35;
            case 36:
                return starsLevel_36;
            case 37:
                return starsLevel_37;
            case 38:
                return starsLevel_38;
            case 39:
                return starsLevel_39;
            case 40:
                return starsLevel_40;
            case 41:
                return starsLevel_41;
            case 42:
                return starsLevel_42;
            case 43:
                return starsLevel_43;
            case 44:
                return starsLevel_44;
            case 45:
                return starsLevel_45;
            case 46:
                return starsLevel_46;
            case 47:
                return starsLevel_47;
            case 48:
                return starsLevel_48;
            case 49:
                return starsLevel_49;
            case 50:
                return starsLevel_50;
            case 51:
                return starsLevel_51;
            case 52:
                return starsLevel_52;
            case 53:
                return starsLevel_53;
            case 54:
                return starsLevel_54;
            case 55:
                return starsLevel_55;
            case 56:
                return starsLevel_56;
            case 57:
                return starsLevel_57;
            case 58:
                return starsLevel_58;
            case 59:
                return starsLevel_59;
            case 60:
                return starsLevel_60;

            // An out-of-range level returns 0, the same value as a level never completed. A caller
            // therefore cannot tell an invalid number from an unplayed level by this result.
            default:
                return 0;
        }
    }

    /// <summary>
    /// Session-only counter. Nothing here writes it to PlayerPrefs.
    /// </summary>
    public void AddGame()
    {
        gamesPlayedSession ++;
    }

    /// <summary>
    /// Adds exactly one per call, whatever level was just finished, and saves at once. Calling it
    /// twice for the same result therefore opens two levels.
    /// </summary>
    public void UnlockLevel()
    {
        levelsUnlocked += 1;
        PlayerPrefs.SetInt("levelsUnlocked", levelsUnlocked);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Adds the amount first, then caps the total. For example, 999,999,990 plus 25 gives
    /// 1,000,000,015, which is stored as 999,999,999. The new balance is saved immediately.
    /// </summary>
    public void AddGem(int gemNum)
    {
        gemsOwned += gemNum;

        if (gemsOwned > 999999999)
        {
            gemsOwned = 999999999;
        }

        PlayerPrefs.SetInt("gemsOwned", gemsOwned);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Subtracts first, then floors the result at zero. For example, 30 minus 50 gives -20, which
    /// is stored as 0. It does not refuse a spend larger than the balance, so any check that the
    /// player can afford something must happen before this call.
    /// </summary>
    public void ReduceGem(int gemNum)
    {
        gemsOwned -= gemNum;

        if (gemsOwned <= 0)
        {
            gemsOwned = 0;
        }

        PlayerPrefs.SetInt("gemsOwned", gemsOwned);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Clears the flag and saves it at once, so the change persists even if the app closes right
    /// after.
    /// </summary>
    public void PlayerToNormal()
    {
        superPlayer = false;
        PlayerPrefs.SetInt("superPlayer", 0);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Sets the flag and writes 1 under "superPlayer". This method makes no Save call of its own,
    /// so the value reaches storage on the next PlayerPrefs.Save from any method or when Unity
    /// saves PlayerPrefs on quit.
    /// </summary>
    public void PlayerToSuper()
    {
        superPlayer = true;
        PlayerPrefs.SetInt("superPlayer", 1);
    }

    /// <summary>
    /// One-way switch: it sets the flag, writes 1 and saves. Nothing in this class turns it off
    /// again.
    /// </summary>
    public void DisAbleAds()
    {
        adsDisabled = true;
        PlayerPrefs.SetInt("adsDisabled", 1);
        PlayerPrefs.Save();
    }
    #endregion Game information & Load & Save

    #region Skins
    /// <summary>
    /// Each unlock method here sets one flag, writes 1 under the key with the same name and saves.
    /// Calling one for a skin that is already unlocked just writes 1 again.
    /// </summary>
    public void unlockPyjamas()
    {
        PyjamasUnlocked = true;
        PlayerPrefs.SetInt("PyjamasUnlocked", 1);
        PlayerPrefs.Save();
    }
    public void unlockPirate()
    {
        PirateUnlocked = true;
        PlayerPrefs.SetInt("PirateUnlocked", 1);
        PlayerPrefs.Save();
    }
    public void unlockBear()
    {
        BearUnlocked = true;
        PlayerPrefs.SetInt("BearUnlocked", 1);
        PlayerPrefs.Save();
    }
    public void unlockGentleman()
    {
        GentlemanUnlocked = true;
        PlayerPrefs.SetInt("GentlemanUnlocked", 1);
        PlayerPrefs.Save();
    }
    public void unlockNinja()
    {
        NinjaUnlocked = true;
        PlayerPrefs.SetInt("NinjaUnlocked", 1);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Stores the number unchecked. Like PlayerToSuper, it makes no Save call, so the choice
    /// reaches storage on a later Save or when the application quits.
    /// </summary>
    public void SelectSkin(int skinNum)
    {
        skinSelected = skinNum;
        PlayerPrefs.SetInt("skinSelected", skinNum);
    }
    #endregion Skins

    /// <summary>
    /// Flips the in-memory flag and stores it as 1 or 0, so LoadGameData restores the same state
    /// next launch.
    /// </summary>
    public void TurnSound()
    {
        IsSoundEnabled = !IsSoundEnabled;
        PlayerPrefs.SetInt("IsSoundEnabled", IsSoundEnabled ? 1 : 0);
        // Runs on every toggle, whether sound was just turned on or off, and depends on the
        // AdManager reference found in Awake.
        adMan.RequestInterstitialAgain();
    }

    /// <summary>
    /// Marks the player as having rated. There is no Save call here, so the stored 1 waits for a
    /// later Save or the quit-time save.
    /// </summary>
    public void PlayerRates()
    {
        playerRated = true;
        PlayerPrefs.SetInt("playerRated", 1);
    }
}
