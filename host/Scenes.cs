/*
 * Builds every scene in code and registers each with the engine as a builder delegate. Register
 * fixes the scene order, so a scene's index in Engine.scenes is its place in that list, and it
 * also sets the layer collision rules the levels depend on. Each builder follows one path.
 * Persistent makes the managers that carry across scenes, the scene's own objects are made
 * inactive through Root, Child and the component helpers, and every top object is collected in a
 * roots list. The whole list goes to Engine.Activate as one array at the end. Level combines a
 * course shared by all levels with one extra set chosen from the level number.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds each scene in code, in its plainest working form, as the engine's scene files would hold
/// it: objects are built inactive, their fields set, then the scene's roots are activated together.
/// Art and sound are named placeholders.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Layer numbers shared by the builders and by the ignore rules in Register. Masks handed to
    /// scripts are built as 1 &lt;&lt; GroundLayer, which is 1 &lt;&lt; 10 = 1024. Objects made
    /// without a layer argument get layer 0.
    /// </summary>
    public const int PlayerLayer = 8, GroundLayer = 10, CameraLayer = 11, MonsterLayer = 12, MonsterBodyLayer = 13, PassThroughLayer = 16;

    /// <summary>Gives the scenes in build order (0A, 0B, then levels 1 to 60) and the physics settings.</summary>
    public static void Register()
    {
        // Clearing first keeps a second Register call from appending a duplicate set. The list
        // order is the build order: index 0 is 0A, index 1 is 0B and level n sits at index n + 1,
        // so Program's Engine.Load(0) gets the main menu's entry.
        Engine.scenes.Clear();
        Engine.scenes.Add(("0A", MainMenu));
        Engine.scenes.Add(("0B", LevelSelection));
        // GameManager.levelCount decides how many level entries follow the two menus, and each is
        // named by its number as a string.
        for (int n = 1; n <= GameManager.levelCount; n++)
        {
            // A fresh local is copied on each pass because a C# for-loop variable is one variable
            // shared by all passes. A lambda that captured n itself would see its value after the
            // loop, levelCount + 1, in every level entry.
            int level = n;
            // Only the delegate is stored, so a level's objects are built only when the engine
            // invokes that entry.
            Engine.scenes.Add((n.ToString(), () => Level(level)));
        }
        // Layer 16 passes through everything but the camera's activator and shredders, so a frozen
        // monster still wakes when the activator reaches it.
        for (int layer = 0; layer < 32; layer++)
        {
            // The loop runs over all 32 layers, including 16 itself, so pass-through objects also
            // ignore one another.
            if (layer != CameraLayer)
            {
                Physics2D.IgnoreLayerCollision(PassThroughLayer, layer);
            }
        }
        // A monster's and a boss's solid body meets only the ground: the player, the food, the
        // fireballs and other monsters pass it.
        for (int layer = 0; layer < 32; layer++)
        {
            // Only the ground layer is kept, so the non-trigger boxes that Monster and BossFight
            // put on layer 13 stand on Block colliders and go through everything else, their own
            // layer included.
            if (layer != GroundLayer)
            {
                Physics2D.IgnoreLayerCollision(MonsterBodyLayer, layer);
            }
        }
    }

    #region Helpers

    /// <summary>A scene object, built inactive.</summary>
    public static GameObject Root(string name, float x = 0, float y = 0, string tag = "Untagged", int layer = 0)
    {
        // Tag and layer are set in the initializer, so the object has them before it is
        // deactivated. The defaults are Untagged and layer 0.
        var go = new GameObject(name) { tag = tag, layer = layer };
        // The object is deactivated before any component is added, so every builder can fill its
        // scripts' fields while the object stays inactive.
        go.SetActive(false);
        // Root positions are in world units with z at 0. y defaults to 0, not to the ground, so
        // callers pass heights based on GroundTop.
        go.transform.position = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>A prefab: kept out of the scene until a script instantiates it.</summary>
    public static GameObject Prefab(string name) => new GameObject(name) { isPrefab = true };

    /// <summary>
    /// Unlike Root, a child defaults to active. It stays dormant under its inactive root, and
    /// passing active false keeps it hidden even after the root is activated, which is how the
    /// dialog panels and the won panel's stars start.
    /// </summary>
    public static GameObject Child(GameObject parent, string name, float x = 0, float y = 0, bool active = true, string tag = "Untagged", int layer = 0)
    {
        var go = new GameObject(name) { tag = tag, layer = layer };
        // Parenting comes before localPosition, so x and y are offsets from the parent. Setting
        // the position first would place the child relative to the world origin, and SetParent
        // would then keep that world spot.
        go.transform.SetParent(parent.transform);
        go.transform.localPosition = new Vector3(x, y, 0);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// The box is centred horizontally and raised by offsetY. trigger true makes a detection zone,
    /// and false makes a solid body. The collider is returned so callers can reach its gameObject
    /// or disable it, as the food prefabs do.
    /// </summary>
    public static BoxCollider2D Box(GameObject go, float width, float height, bool trigger, float offsetY = 0)
    {
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.offset = new Vector2(0, offsetY);
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>
    /// Each label is a new active child with a Text. The caller gets the Text, and reaches its
    /// object through gameObject when it needs an Animator on it.
    /// </summary>
    static Text Label(GameObject parent, string name)
    {
        return Child(parent, name).AddComponent<Text>();
    }

    /// <summary>
    /// Each call creates a new Sprite from the given name, so two pictures with one name hold
    /// separate sprite objects.
    /// </summary>
    static Image Picture(GameObject go, string sprite)
    {
        Image image = go.AddComponent<Image>();
        image.sprite = new Sprite(sprite);
        return image;
    }

    /// <summary>
    /// The Button returned here is the one Commands checks: a typed command aimed at this child is
    /// refused while the Button is not interactable.
    /// </summary>
    static Button Pressable(GameObject parent, string name, string sprite)
    {
        GameObject go = Child(parent, name);
        Picture(go, sprite);
        return go.AddComponent<Button>();
    }

    /// <summary>Sets a field that the scene holds, private ones included.</summary>
    public static void Set(object target, string field, object value)
    {
        // The field is looked up by its exact name on the runtime type. If no field matches,
        // GetField returns null and the SetValue call throws, so scene building stops there. These
        // flags do not reach private fields declared on a base class. The value must fit the
        // field's type, which is why ground masks are cast to LayerMask before they are passed.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    /// <summary>Gives every AudioClip field of a script a placeholder clip of its own name.</summary>
    static void Clips(object script)
    {
        // GetFields with no flags returns only public fields, so an AudioClip field that is not
        // public keeps whatever the script gives it.
        foreach (FieldInfo field in script.GetType().GetFields())
        {
            // The test is exact type equality, so a field typed as an array of clips or as another
            // type holding clips is skipped.
            if (field.FieldType == typeof(AudioClip))
            {
                // Every matching field gets a new clip of its own, so no two fields share one.
                field.SetValue(script, new AudioClip(field.Name));
            }
        }
    }

    #endregion

    #region Persistent objects and dialogs

    /// <summary>The objects every scene holds; a duplicate removes itself when it wakes.</summary>
    public static List<GameObject> Persistent(bool withStore)
    {
        // Order matters to callers: LiveGameManager reads roots[0] as the GameManager, so the
        // GameManager must stay the first object added.
        var roots = new List<GameObject>();
        GameObject gameManager = Root("GameManager");
        gameManager.AddComponent<GameManager>();
        roots.Add(gameManager);

        GameObject adManager = Root("AdManager");
        adManager.AddComponent<AdManager>();
        roots.Add(adManager);

        // The music object gets its AudioSource before its script, and Clips fills the script's
        // clip fields at once, while the object is still inactive.
        GameObject music = Root("GameMusicManager");
        music.AddComponent<AudioSource>();
        Clips(music.AddComponent<GameMusicManager>());
        roots.Add(music);

        // The main menu passes false and gets no store, while level selection and every level pass
        // true.
        if (withStore)
        {
            GameObject store = Root("IAPManager");
            store.AddComponent<IAPManager>();
            roots.Add(store);
        }

        // Dialogs finds this object by the exact name GameSoundManager. Renaming it would make
        // that lookup return null, and the menu add-on setup would throw.
        GameObject sound = Root("GameSoundManager");
        sound.AddComponent<AudioSource>();
        GameSoundManager soundManager = sound.AddComponent<GameSoundManager>();
        // volume is set to 1 before Clips runs, and Clips touches only AudioClip fields, so this
        // value is kept.
        soundManager.volume = 1;
        Clips(soundManager);
        roots.Add(sound);
        return roots;
    }

    /// <summary>The live GameManager: the persistent one, or this scene's own when it is the first.</summary>
    static GameManager LiveGameManager(List<GameObject> roots) =>
        GameManager.instance ? GameManager.instance : roots[0].GetComponent<GameManager>();

    /// <summary>
    /// Both clips last 0.3 s. The fade-in is tied to the panel object through On and the fade-out
    /// through Off. The fade-out event name is built from the panel name. The fade-in event name is
    /// passed in, because the panels' names do not follow one pattern, as the add-on panel's shows.
    /// </summary>
    static void PanelClips(Animator anim, string panel, GameObject panelObject, string fadeInCompleted)
    {
        anim.AddClip("OtherDialogs_" + panel + "FadeIn", 0.3f).On(panelObject).Event(fadeInCompleted);
        anim.AddClip("OtherDialogs_" + panel + "FadeOut", 0.3f).Off(panelObject).Event(panel + "FadeOutCompleted");
    }

    /// <summary>The skins, gems, add-on and gems-unlocked dialogs of level selection and the levels.</summary>
    static GameObject Dialogs(List<GameObject> roots, bool inLevel)
    {
        // The tag lets scripts find this object by tag as well as through the fields set below.
        GameObject root = Root("OtherDialogsManager", tag: "OtherDialogsManager");
        Animator anim = root.AddComponent<Animator>();
        root.AddComponent<AudioSource>();
        // The three option panels and the unlocked panel start hidden. The gems indicator starts
        // active, and its fade-out clip is what hides it.
        GameObject skins = Child(root, "SkinsPanel", active: false);
        GameObject gems = Child(root, "GemsPanel", active: false);
        GameObject addOns = Child(root, "AddOnPanel", active: false);
        GameObject indicator = Child(root, "GemsIndicator");
        GameObject unlocked = Child(root, "GemsUnlockedPanel", active: false);

        // The panels' clips all sit on the root's one Animator, not on the panels themselves.
        PanelClips(anim, "SkinsPanel", skins, "SkinsPanelFadeInCompleted");
        PanelClips(anim, "GemsPanel", gems, "GemsPanelFadeInCompleted");
        PanelClips(anim, "AddOnPanel", addOns, "AddOnPanelFadeinCompleted");
        anim.AddClip("OtherDialogs_GemsUnlockedFadeIn", 0.3f).On(unlocked);
        anim.AddClip("OtherDialogs_GemsUnlockedFadeOut", 0.3f).Off(unlocked).Event("YouGotGemsFadeOutCompleted");
        anim.AddClip("OtherDialogs_GemsIndicatorFadeIn", 0.3f, 1);
        anim.AddClip("OtherDialogs_GemsIndicatorFadeOut", 0.3f, 1).Off(indicator);

        // Prices go by skin index: skin 0 is free, skin 1 costs 100 and skin 3 costs 200. There
        // are six entries, matching i from 0 to 5.
        int[] skinPrices = { 0, 100, 150, 200, 250, 300 };
        for (int i = 0; i <= 5; i++)
        {
            GameObject option = Child(skins, "Skin_" + i);
            option.AddComponent<AudioSource>();
            Image buttonImage = Picture(option, "skin_" + i);
            GameObject radiation = Child(option, "Radiation");
            // isRight alternates with the index: skins 0, 2 and 4 get true, and 1, 3 and 5 get
            // false.
            radiation.AddComponent<Radiation>().isRight = i % 2 == 0;
            SkinOption skin = option.AddComponent<SkinOption>();
            skin.skinNo = i;
            skin.skinPrice = skinPrices[i];
            skin.locked = new Sprite("skin_locked");
            skin.unlocked = new Sprite("skin_unlocked");
            skin.selected = new Sprite("skin_selected");
            // The price label is named after its skin, such as Skin_3Price, so each can be told
            // apart by name.
            skin.priceText = Label(option, "Skin_" + i + "Price");
            skin.gemImage = Picture(Child(option, "Gem"), "gem");
            skin.lockedImage = Picture(Child(option, "Lock"), "lock");
            // buttonImage is the Image on the option itself, made before the child pictures, not
            // one of the children's images.
            skin.buttonImage = buttonImage;
            skin.radiation = radiation;
        }

        // Gem packs are numbered from 1 to 6, not from 0 like the skins. Each gets only a sound
        // source and its number.
        for (int i = 1; i <= 6; i++)
        {
            GameObject option = Child(gems, "GemPack_" + i);
            option.AddComponent<AudioSource>();
            option.AddComponent<GemOption>().buttonNo = i;
        }

        // Taken before the add-on loop so that menu options hold the GameManager that persists. A
        // duplicate GameManager built in this scene removes itself when it wakes.
        GameManager gameManager = LiveGameManager(roots);
        var menuOptions = new List<AddOnOption>();
        // Level selection builds only add-on 1, and a level builds add-ons 1 to 4.
        for (int i = 1; i <= (inLevel ? 4 : 1); i++)
        {
            // Indexed by button number, so prices[0] is not read. Add-on 1 is free, 2 costs 30, 3
            // costs 40 and 4 costs 20.
            int[] prices = { 0, 0, 30, 40, 20 };
            GameObject option = Child(addOns, "AddOn_" + i);
            AddOnOption addOn = option.AddComponent<AddOnOption>();
            addOn.buttonNo = i;
            addOn.buttonPrice = prices[i];
            addOn.normalSprite = new Sprite("addon_" + i);
            addOn.enabledSprite = new Sprite("addon_taken");
            addOn.priceText = Label(option, "AddOn_" + i + "Price");
            addOn.gemImage = Picture(Child(option, "Gem"), "gem");
            // This Image goes on the option itself after its Gem child is made, so its picture
            // name follows the button number, such as addon_2.
            addOn.buttonImage = Picture(option, "addon_" + i);
            // inMenu is true only in level selection, where only the options built in this branch
            // get their manager links.
            addOn.inMenu = !inLevel;
            if (!inLevel)
            {
                addOn.audioSource = option.AddComponent<AudioSource>();
                addOn.gameManager = gameManager;
                // Unlike the GameManager, this is the sound manager built by Persistent for this
                // scene, found in the roots list by its exact name.
                addOn.gameSoundManager = roots.Find(r => r.name == "GameSoundManager").GetComponent<GameSoundManager>();
                // The menu options are collected because the OtherDialogsManager they need is only
                // created after this loop.
                menuOptions.Add(addOn);
            }
            else
            {
                // Add-ons in a level get a sound source only. Their links to the managers stay
                // unset here.
                option.AddComponent<AudioSource>();
            }
        }

        GemsIndicator gemsIndicator = indicator.AddComponent<GemsIndicator>();
        // The indicator's Animator is its own, separate from the root's Animator that holds the
        // panel clips.
        gemsIndicator.anim = indicator.AddComponent<Animator>();
        gemsIndicator.gemsText = Label(indicator, "GemsCount");

        GemsUnlockedPanel gemsUnlocked = unlocked.AddComponent<GemsUnlockedPanel>();
        gemsUnlocked.gemsText = Label(unlocked, "GemsUnlocked");
        gemsUnlocked.gemsImage = Picture(Child(unlocked, "GemsPicture"), "none");
        // gems1 to gems6 are filled by name through Set, so they need not be public. Each gets a
        // sprite with its own field's name.
        for (int i = 1; i <= 6; i++)
        {
            Set(gemsUnlocked, "gems" + i, new Sprite("gems" + i));
        }

        // The manager is added last, once every object its fields point at exists. Its fields are
        // filled while the root is still inactive.
        OtherDialogsManager manager = root.AddComponent<OtherDialogsManager>();
        manager.addOnPanel = addOns;
        manager.gemsIndicator = gemsIndicator;
        manager.gemsIndicatorObject = indicator;
        manager.gemsUnlockedPanel = gemsUnlocked;
        manager.gemsUnlockedObject = unlocked;
        // The back link is set only on menu options, since they are the only ones collected.
        foreach (AddOnOption addOn in menuOptions)
        {
            addOn.otherDialogsManager = manager;
        }
        // The caller adds this root to its list. Dialogs only creates it.
        return root;
    }

    #endregion

    #region Main menu and level selection

    /// <summary>
    /// The main menu uses the persistent objects without the store, plus one manager object that
    /// holds the menu's clips and sound button.
    /// </summary>
    static void MainMenu()
    {
        List<GameObject> roots = Persistent(false);
        GameObject menu = Root("MainMenuManager");
        Animator anim = menu.AddComponent<Animator>();
        GameObject exitDialog = Child(menu, "ExitDialog", active: false);
        // enableState names MainMenu_Opening, one of the clips added on this Animator.
        anim.enableState = "MainMenu_Opening";
        anim.AddClip("MainMenu_Opening", 1.5f).Event("PlayMenuTheme");
        // The fade-out clip's event asks to load level selection, so leaving the menu goes through
        // this clip.
        anim.AddClip("MainMenu_FadeOut", 0.5f).Event("LoadLevelSelectionScene");
        anim.AddClip("MainMenu_ExitDialogFadeIn", 0.3f).On(exitDialog).Event("FinishedFadeInExitDialog");
        anim.AddClip("MainMenu_ExitDialogFadeOut", 0.3f).Off(exitDialog).Event("FinishedFadeOutExitDialog");
        MainMenuManager manager = menu.AddComponent<MainMenuManager>();
        // The button starts with the sound_on picture. The two sprites set next are the ones the
        // manager can show on it.
        manager.soundButton = Pressable(menu, "SoundButton", "sound_on");
        manager.soundOnSprite = new Sprite("sound_on");
        manager.soundOffSprite = new Sprite("sound_off");
        roots.Add(menu);
        // Activation comes last, after every field is set, and covers the persistent objects and
        // the menu together.
        Engine.Activate(roots.ToArray());
    }

    static void LevelSelection()
    {
        List<GameObject> roots = Persistent(true);
        // Dialogs gets the list that already holds the persistent objects, since it reads roots[0]
        // and the GameSoundManager object from it.
        roots.Add(Dialogs(roots, false));

        GameObject selection = Root("LevelSelectionManager");
        Animator anim = selection.AddComponent<Animator>();
        anim.AddClip("LevelSelection_LoadLevelPressed", 0.5f).Event("LoadLevel");
        anim.AddClip("LevelSelection_ToMainMenuPressed", 0.5f).Event("LoadMainMenu");
        // The ask-rate panel is an active child of the selection manager, stored on the manager's
        // script.
        selection.AddComponent<LevelSelectionManager>().askRatePanel = Child(selection, "AskRatePanel");
        roots.Add(selection);

        // One set of four star sprites and two lock sprites is shared by every level button, not
        // made anew per button.
        Sprite[] stars = { new Sprite("star_0"), new Sprite("star_1"), new Sprite("star_2"), new Sprite("star_3") };
        Sprite locked = new Sprite("locked"), lockedSnow = new Sprite("locked_snow");
        // Each level button is a root of its own, not a child of the manager, so this adds
        // levelCount extra roots.
        for (int n = 1; n <= GameManager.levelCount; n++)
        {
            // The name Level_n is how a typed command finds this button through GameObject.Find.
            GameObject button = Root("Level_" + n);
            Picture(button, "level_button");
            button.AddComponent<Button>();
            Picture(Child(button, "Star"), "star_0");
            Level_Button levelButton = button.AddComponent<Level_Button>();
            // level_no is 1-based, the same as the level scene names.
            levelButton.level_no = n;
            (levelButton.star_0, levelButton.star_1, levelButton.star_2, levelButton.star_3) = (stars[0], stars[1], stars[2], stars[3]);
            levelButton.locked = locked;
            levelButton.locked_snow = lockedSnow;
            // Every button goes into roots, so all of them are activated with the scene.
            roots.Add(button);
        }
        Engine.Activate(roots.ToArray());
    }

    #endregion

    #region A level

    /// <summary>
    /// Where the level's pieces stand, in world units: the ground's top is at -3. The boss activator
    /// stands far enough past the last wall (50) that the view's left edge, where the boss turns once
    /// the camera locks, is clear of it.
    /// </summary>
    public const float GroundTop = -3f, PlayerStartX = -6f, BoxY = -0.7f, FlagX = 75f, BossActivatorX = 62f, PitLeft = 53f, PitRight = 67f;

    static void Level(int n)
    {
        // Every level starts with the persistent objects, store included, in the same order as the
        // menus.
        List<GameObject> roots = Persistent(true);

        GameObject camera = Root("Main Camera", tag: "MainCamera");
        camera.AddComponent<Camera>();
        // The camera's kinematic body carries the three trigger children below.
        camera.AddComponent<Rigidbody2D>().isKinematic = true;
        // The activator and both shredders are 1 wide and 12 tall triggers on CameraLayer, the one
        // layer the pass-through layer still meets. None is given an offset, so all three sit at
        // the camera's centre.
        Box(Child(camera, "Activator", tag: "Activator", layer: CameraLayer), 1, 12, true).gameObject.AddComponent<Activator>();
        Box(Child(camera, "LeftShredder", tag: "Left_Shredder", layer: CameraLayer), 1, 12, true);
        Box(Child(camera, "SweepingShredder", tag: "Sweeping_Shredder", layer: CameraLayer), 1, 12, true);
        roots.Add(camera);

        // LevelManagerObject adds its own roots, the UI panels and dialogs, to the list before the
        // player is added.
        LevelManager levelManager = LevelManagerObject(roots, n);

        roots.Add(Player(levelManager));
        // Levels whose number ends in 6 get a pit. PitLeft - 36.5 = 16.5 with width 73 gives
        // ground from -20 to 53, and PitRight + 36.5 = 103.5 gives 67 to 140, so the span from 53
        // to 67 is open.
        if (n % 10 == 6)
        {
            // Two grounds with the pit between them.
            roots.Add(Block("Ground", PitLeft - 36.5f, GroundTop - 1, 73, 2));
            roots.Add(Block("Ground", PitRight + 36.5f, GroundTop - 1, 73, 2));
        }
        else
        {
            // One ground centred at x 60 and 160 wide spans -100 to 140. Its centre at GroundTop -
            // 1 with height 2 puts its top exactly at GroundTop.
            roots.Add(Block("Ground", 60, GroundTop - 1, 160, 2));
        }
        foreach (float x in new[] { 0f, 1f, 2f })
        {
            // Coins sit at x 0, 1 and 2, half a unit above the ground, on the player's path.
            roots.Add(Coin(x, GroundTop + 0.5f));
        }
        // Inside an expression the simple name RewardBox resolves to this class's RewardBox
        // method, so the type is reached through global::.
        roots.Add(RewardBox("CoinBox", 6, BoxY, global::RewardBox.RewardType.Coin));
        roots.Add(RewardBox("FoodBox", 12, BoxY, global::RewardBox.RewardType.TransformFood));
        roots.Add(Brick(18, BoxY));
        roots.Add(Spike(22));
        foreach (float x in new[] { 26f, 38f, 50f })
        {
            // Each wall is 1 wide and 1.5 tall, centred at GroundTop + 0.75, so it stands from the
            // ground's top up to -1.5.
            roots.Add(Block("Wall", x, GroundTop + 0.75f, 1, 1.5f));
        }
        // The plain monster at 32 stands between the walls at 26 and 38, and the snail at 44
        // stands between the walls at 38 and 50.
        Add(roots, Monster<Monster>("Monster", 32, -1.5f));
        Add(roots, Monster<Snail>("Snail", 44, 1f));
        // The cases are checked in order. A multiple of 20 gets a boss. Otherwise a number ending
        // in 5 goes under water, and any other number passes its last digit to WorldSet. So level
        // 40 gets a boss, level 45 is under water, and level 10 sends 0 to WorldSet, which adds
        // nothing for it.
        if (n % 20 == 0)
        {
            // n / 20 is integer division: level 20 gives boss 1, level 40 gives 2 and level 60
            // gives 3.
            BossFight(roots, n / 20);
        }
        else if (n % 10 == 5)
        {
            UnderWater(roots);
        }
        else
        {
            WorldSet(roots, n % 10);
        }
        roots.Add(Scenery());
        roots.Add(Background());
        // The bottom shredder is centred at x 60 and 200 wide, so it spans -40 to 160 at y -10,
        // below every ground.
        roots.Add(BottomShredder(60, -10));
        roots.Add(Flag(FlagX));
        // All the level's roots, the managers, UI, course and extra set, are activated together as
        // one array.
        Engine.Activate(roots.ToArray());
    }

    static LevelManager LevelManagerObject(List<GameObject> roots, int n)
    {
        GameObject root = Root("LevelManager");
        root.AddComponent<AudioSource>();
        LevelManager level = root.AddComponent<LevelManager>();
        level.levelNumber = n;
        // Every level allows the same 100 game seconds, whatever its number.
        level.GameSecAllowed = 100;
        level.readyStayDuration = 1.5f;
        level.readyFadeDuration = 0.5f;
        // This matches Level's choice of UnderWater. A multiple of 20 never ends in 5, so the boss
        // check that Level makes first never hides a water level.
        level.isWater = n % 10 == 5;
        // The cases are checked in order: water gives 4 and a boss level gives 3. Otherwise levels
        // up to 20 give 1, up to 40 give 2 and the rest give 5. For example, 25 gives 4, 40 gives
        // 3, 33 gives 2 and 41 gives 5.
        level.musicToPlay = level.isWater ? 4 : n % 20 == 0 ? 3 : n <= 20 ? 1 : n <= 40 ? 2 : 5;
        level.cameraMovable = true;
        roots.Add(root);

        GameObject gameUI = Root("GameUI");
        Animator uiAnim = gameUI.AddComponent<Animator>();
        uiAnim.enableState = "gameUI_fade_in";
        uiAnim.AddClip("gameUI_fade_in", 0.3f).Event("ResumeGame");
        uiAnim.AddClip("isFadeOut", false, 0.3f).Event("ResumeGame");
        gameUI.AddComponent<GameUICanvas>();
        // gameUICanvas holds the UI object itself, not its GameUICanvas component.
        level.gameUICanvas = gameUI;
        level.GameSecLeftText = Label(gameUI, "TimeLeft");
        level.scoreText = Label(gameUI, "Score");
        // The score text and the coin count each get an Animator on their own label object.
        level.scoreText.gameObject.AddComponent<Animator>();
        level.coinsObtainedText = Label(gameUI, "CoinsObtained");
        level.coinsObtainedText.gameObject.AddComponent<Animator>();
        level.coinsAvailableText = Label(gameUI, "CoinsAvailable");
        level.iconTimeLeft = Child(gameUI, "TimeIcon").AddComponent<GameUIIcons>();
        level.iconTimeLeft.gameObject.AddComponent<Animator>();
        level.iconCoin = Child(gameUI, "CoinIcon").AddComponent<GameUIIcons>();
        level.iconCoin.gameObject.AddComponent<Animator>();
        // HurryUpObject is a child of the game UI, and its flash clip and script sit on the child
        // itself.
        level.HurryUpObject = Child(gameUI, "HurryUp");
        level.HurryUpAnimator = level.HurryUpObject.AddComponent<Animator>();
        level.HurryUpAnimator.AddClip("hurryup_flash", 2f).Event("StopFlashing");
        level.HurryUpObject.AddComponent<HurryUpText>();
        roots.Add(gameUI);

        // The ready canvas is a root. Its Ready child holds the level-number label and its own
        // Animator.
        level.readyCanvas = Root("ReadyCanvas");
        GameObject ready = Child(level.readyCanvas, "Ready");
        ready.AddComponent<Animator>();
        level.levelNoText = Label(ready, "LevelNo");
        roots.Add(level.readyCanvas);

        level.pausedPanel = Root("PausedPanel");
        Animator pausedAnim = level.pausedPanel.AddComponent<Animator>();
        // Two clips share the name isFadeIn and differ only in the bool, one per direction, each
        // with its own event.
        pausedAnim.AddClip("isFadeIn", true, 0.3f).Event("SetPausedCompleted");
        pausedAnim.AddClip("isFadeIn", false, 0.3f).Event("FadeOoutComplete");
        level.pausedPanel.AddComponent<PausedPanel>();
        // The paused panel's sound button starts with the unmuted picture. mutedSprite and
        // unMutedSprite are the two pictures offered to the level manager.
        level.soundButton = Pressable(level.pausedPanel, "SoundButton", "unmuted");
        level.mutedSprite = new Sprite("muted");
        level.unMutedSprite = new Sprite("unmuted");
        roots.Add(level.pausedPanel);

        level.gameOverPanel = Root("GameOverPanel");
        // The game-over panel has a single clip, whose event is ShowAd, the same event the won
        // panel's button clip ends with.
        level.gameOverPanel.AddComponent<Animator>().AddClip("isFadeIn", true, 0.5f).Event("ShowAd");
        level.gameOverPanel.AddComponent<GameOverPanel>();
        roots.Add(level.gameOverPanel);

        level.gameWonPanel = Root("GameWonPanel");
        Animator wonAnim = level.gameWonPanel.AddComponent<Animator>();
        // The won panel's clips chain by event. The fade-in fires DisplayStar1, and star clip i
        // fires next[i - 1], so star 1 leads to CheckStar2, star 2 to CheckStar3 and star 3 to
        // ButtonsFadeIn.
        wonAnim.AddClip("isFadeIn", true, 0.5f).Event("DisplayStar1");
        string[] next = { "CheckStar2", "CheckStar3", "ButtonsFadeIn" };
        for (int i = 1; i <= 3; i++)
        {
            // Each star child is built inactive and tied to its clip through On.
            wonAnim.AddClip("isStar" + i, true, 0.3f).On(Child(level.gameWonPanel, "Star" + i, active: false)).Event(next[i - 1]);
        }
        wonAnim.AddClip("isButton", true, 0.3f).On(Child(level.gameWonPanel, "WonButtons", active: false)).Event("ShowAd");
        wonAnim.AddClip("GameWonPanel_all_levels_fade_in", 0.5f).On(Child(level.gameWonPanel, "AllLevelsWon", active: false));
        level.wonCoinsObtainedText = Label(level.gameWonPanel, "WonCoinsObtained");
        level.wonCoinsAvailableText = Label(level.gameWonPanel, "WonCoinsAvailable");
        level.wonScoreText = Label(level.gameWonPanel, "WonScore");
        level.wonGemsText = Label(level.gameWonPanel, "WonGems");
        // One Text is shared: the level manager's wonGemsText and the won panel script's gemsText
        // refer to the same label.
        level.gameWonPanel.AddComponent<GameWonPanel>().gemsText = level.wonGemsText;
        roots.Add(level.gameWonPanel);

        level.fadePanel = Root("FadePanel");
        Animator fadeAnim = level.fadePanel.AddComponent<Animator>();
        fadeAnim.enableState = "fade_out";
        fadeAnim.AddClip("fade_out", 0.5f).Event("FadeOutComplete");
        fadeAnim.AddClip("isFadeIn", true, 0.5f).Event("FadeInComplete");
        level.fadePanel.AddComponent<FadePanel>();
        roots.Add(level.fadePanel);

        // The popup is not put in roots. The level manager holds it in scoreEarnedCanvas.
        GameObject popup = Prefab("ScoreEarned");
        Animator popupAnim = popup.AddComponent<Animator>();
        popupAnim.enableState = "score_popup";
        popupAnim.AddClip("score_popup", 0.8f).Event("Destroyit");
        Label(popup, "ScorePopup");
        popup.AddComponent<ScoreEarnedText>();
        level.scoreEarnedCanvas = popup;

        level.bossHPPanel = Root("BossHPPanel", tag: "BossHPPanel");
        // The boss bar panel's only clip is the fade-out, tied to the panel through Off.
        level.bossHPPanel.AddComponent<Animator>().AddClip("isFadeIn", false, 0.5f).Off(level.bossHPPanel);
        level.bossHPPanel.AddComponent<BossHPPanel>();
        // The bar is built with a RectTransform from the start, so the cast below succeeds. Its
        // width of 300 matches the boss's maxHPBarWidth.
        var bar = new GameObject("BossHPBar", typeof(RectTransform)) { tag = "BossHPBar" };
        bar.transform.SetParent(level.bossHPPanel.transform);
        ((RectTransform)bar.transform).sizeDelta = new Vector2(300, 20);
        roots.Add(level.bossHPPanel);

        // In a level, Dialogs builds four add-ons and leaves their manager links unset. The level
        // manager gets the dialogs object, its script and its Animator.
        GameObject dialogs = Dialogs(roots, true);
        level.otherDialogManagerObject = dialogs;
        level.otherDialogsManager = dialogs.GetComponent<OtherDialogsManager>();
        level.otherDialogsManagerAnim = dialogs.GetComponent<Animator>();
        roots.Add(dialogs);
        return level;
    }

    static GameObject Player(LevelManager level)
    {
        // The player starts at x -6, half a unit above the ground's top, so its 1-tall box rests
        // on the ground with its bottom at -3.
        GameObject player = Root("Player", PlayerStartX, GroundTop + 0.5f, "Player", PlayerLayer);
        player.AddComponent<Animator>().AddClip("isSwimming", true, 0.3f).Event("NotSwimming");
        Box(player, 0.8f, 1, false);
        // The body is kinematic, so physics gravity does not move it. Falling and jumping come
        // from the controller's own values set below.
        player.AddComponent<Rigidbody2D>().isKinematic = true;
        // The stomp box is 0.1 tall at -0.45, spanning -0.5 to -0.4, the bottom tenth of the
        // player's body.
        Box(Child(player, "StompBox", 0, -0.45f), 0.8f, 0.1f, true);
        // The foot trigger is centred on the body's bottom edge and carries the tag Player_Foot,
        // for the objects that test it.
        Box(Child(player, "FootTrigger", 0, -0.5f, tag: "Player_Foot"), 0.6f, 0.1f, true);

        // The fireball is a prefab the controller instantiates, so it is not added to the scene's
        // roots.
        GameObject fireball = Prefab("Fireball");
        Animator fireballAnim = fireball.AddComponent<Animator>();
        fireballAnim.AddClip("isExploding", true, 0.3f).Event("DestroyIt");
        fireball.AddComponent<CircleCollider2D>().radius = 0.25f;
        fireball.GetComponent<CircleCollider2D>().isTrigger = true;
        // With gravityScale 0 its body does not fall, so it keeps its height as it flies.
        fireball.AddComponent<Rigidbody2D>().gravityScale = 0;
        fireball.AddComponent<Player_Projectile>().moveSpeed = 12;

        PlayerController controller = player.AddComponent<PlayerController>();
        controller.gravity = -30;
        controller.maxMoveSpeed = 6;
        controller.initialMoveSpeed = 1;
        controller.accRate = 10;
        controller.maxFallSpeed = -15;
        controller.jumpSpeed = 12;
        controller.earlyJumpEndModifier = 0.5f;
        controller.SwimJumpModifier = 0.5f;
        controller.WaterGravityModifier = 0.3f;
        controller.maxSwimSpeedWater = 3;
        controller.WaterWalkSpeedModifier = 0.5f;
        controller.maxFallSpeedWater = -3;
        controller.InvincibleDuration = 10;
        controller.HurtInvincibleDuration = 2;
        controller.CannotKnockBlockDuration = 0.3f;
        controller.TransitDuration = 1;
        controller.DieFreezeDuration = 0.5f;
        controller.DieJumpVelocity = 10;
        controller.DieGravity = -30;
        controller.ShootGapDuration = 0.3f;
        // Both masks hold only bit 10, which is 1024, so only colliders on the ground layer
        // (ground, walls, blocks, platforms, springs, cannons) count for these checks.
        controller.collisionMask = 1 << GroundLayer;
        controller.bottomCollisionMask = 1 << GroundLayer;
        controller.projectile = fireball;
        // The spawn point is 0.8 units ahead of the player's centre, level with it.
        controller.projectileSpawnPos = Child(player, "ProjectileSpawn", 0.8f, 0).transform;
        // These three fields are set through Set by exact name. A name that matches no field stops
        // scene building with an exception.
        Set(controller, "groundCheck", Child(player, "GroundCheck", 0, -0.5f).transform);
        Set(controller, "CollisionRadius", 0.1f);
        Set(controller, "WhatIsGround", (LayerMask)(1 << GroundLayer));
        return player;
    }

    #endregion

    #region World objects

    /// <summary>Solid ground, a wall or a platform that the player and the monsters meet.</summary>
    static GameObject Block(string name, float x, float y, float width, float height)
    {
        // A block is a root on the ground layer with a solid box, which is what the masks and the
        // monster body layer's rule look for.
        GameObject block = Root(name, x, y, layer: GroundLayer);
        Box(block, width, height, false);
        return block;
    }

    static GameObject Coin(float x, float y)
    {
        // Each coin builds its own glitter prefab, so glitters are not shared between coins.
        GameObject glitter = Prefab("CoinGlitter");
        Animator glitterAnim = glitter.AddComponent<Animator>();
        glitterAnim.enableState = "coin_glitter";
        glitterAnim.AddClip("coin_glitter", 0.3f).Event("DestroyIt");
        glitter.AddComponent<Coin_Glitter>();

        GameObject coin = Root("Coin", x, y);
        coin.AddComponent<Animator>();
        Box(coin, 0.5f, 0.5f, true);
        CollectableCoin collectable = coin.AddComponent<CollectableCoin>();
        collectable.coin_glitter = glitter;
        // spawnPos is the coin's own transform, so anything spawned for it appears where the coin
        // stands.
        collectable.spawnPos = coin.transform;
        collectable.CoinScoreValue = 100;
        return coin;
    }

    /// <summary>A box in its group: the group, the box with its animator and solid collider, and the knock trigger below it.</summary>
    static GameObject RewardBox(string name, float x, float y, RewardBox.RewardType type)
    {
        GameObject group = Root(name, x, y);
        // Only the inner block is on the ground layer. The group root stays on layer 0.
        GameObject box = Child(group, name + "Block", layer: GroundLayer);
        Animator anim = box.AddComponent<Animator>();
        anim.AddClip("isJump", true, 0.2f).Event("SetIsJumpBool");
        Box(box, 1, 1, false);
        box.AddComponent<KnockableBlock>();

        // The knock trigger is 0.8 by 0.2 at -0.55, spanning -0.65 to -0.45, so it overlaps the
        // bottom of the 1-unit block, whose edge is at -0.5.
        GameObject knock = Child(box, name + "Knock", 0, -0.55f);
        Box(knock, 0.8f, 0.2f, true);
        RewardBox reward = knock.AddComponent<RewardBox>();
        reward.rewardtype = type;
        // A coin box takes three knocks. Every other type takes one.
        reward.knocksLeft = type == global::RewardBox.RewardType.Coin ? 3 : 1;
        reward.ExpiryDuration = 5;
        reward.CoinScoreValue = 200;
        reward.spawnPoint = Child(box, "Spawn").transform;

        // Every box gets its own flying coin, food and invincible-food prefabs, whatever its
        // reward type.
        GameObject flyingCoin = Prefab("FlyingCoin");
        flyingCoin.AddComponent<Animator>();
        flyingCoin.AddComponent<FlyingCoin>().destroyTime = 0.6f;
        reward.flyingCoin = flyingCoin;

        GameObject food = Prefab("Food");
        food.AddComponent<Rigidbody2D>().isKinematic = true;
        GameObject foodBody = Child(food, "FoodBody");
        // The food's solid box starts disabled. TransformFood is then left to control it.
        Box(foodBody, 0.8f, 0.8f, false).enabled = false;
        TransformFood transformFood = foodBody.AddComponent<TransformFood>();
        transformFood.endPos = Child(food, "FoodEnd", 0, 1).transform;
        transformFood.appearSpeed = 1.5f;
        transformFood.moveSpeed = 2;
        transformFood.ScoreValue = 1000;
        // The cast points sit 0.4 and 0.6 to the right of the food's centre. The first is at the
        // edge of its 0.8-wide box, so the cast runs just outside it.
        transformFood.startPoint = Child(foodBody, "CastStart", 0.4f, 0).transform;
        transformFood.endPoint = Child(foodBody, "CastEnd", 0.6f, 0).transform;
        transformFood.layermask = 1 << GroundLayer;
        reward.transformFood = food;

        GameObject star = Prefab("InvincibleFood");
        GameObject starBody = Child(star, "InvincibleFoodBody");
        starBody.AddComponent<Animator>();
        // The invincible food's box is a trigger, unlike the food's solid one, and it also starts
        // disabled.
        Box(starBody, 0.8f, 0.8f, true).enabled = false;
        InvincibleFood invincible = starBody.AddComponent<InvincibleFood>();
        invincible.endPos = Child(star, "InvincibleFoodEnd", 0, 1).transform;
        invincible.appearSpeed = 1.5f;
        reward.invincibleFood = star;
        return group;
    }

    /// <summary>A breakable block: its group, the block with the animator, solid collider and sprite, and the trigger below it.</summary>
    static GameObject Brick(float x, float y)
    {
        GameObject group = Root("BrickGroup", x, y);
        // As with reward boxes, only the brick itself is on the ground layer.
        GameObject brick = Child(group, "Brick", layer: GroundLayer);
        Animator anim = brick.AddComponent<Animator>();
        anim.AddClip("isJump", true, 0.2f).Event("SetIsJumpBool");
        anim.AddClip("isBreak", true, 0.5f).Event("DestroyIt");
        Box(brick, 1, 1, false);
        brick.AddComponent<SpriteRenderer>();
        brick.AddComponent<KnockableBlock>();
        GameObject trigger = Child(brick, "BrickKnock", 0, -0.55f);
        Box(trigger, 0.8f, 0.2f, true);
        // The score and the breaking script sit on the trigger under the brick, not on the brick.
        trigger.AddComponent<BreakableBlock>().ScoreValue = 50;
        return group;
    }

    static GameObject Spike(float x)
    {
        // GroundTop + 0.25 with a height of 0.5 puts the spike's box from the ground's top up to
        // -2.5.
        GameObject spike = Root("Spike", x, GroundTop + 0.25f);
        Box(spike, 0.8f, 0.5f, true);
        spike.AddComponent<Spike>();
        return spike;
    }

    /// <summary>A monster as a scene holds it: a body with the rigidbody and a solid box, and the script on its child with the trigger, the stomp level and the side cast points.</summary>
    static T Monster<T>(string name, float x, float moveSpeed, float y = GroundTop + 0.5f) where T : Monster, new()
    {
        GameObject root = Root(name, x, y, layer: MonsterBodyLayer);
        // It faces the way it walks, so its side cast looks ahead.
        root.transform.localScale = new Vector3(moveSpeed > 0 ? -1 : 1, 1, 1);
        // The root's body is dynamic, unlike the player's. Layer 13 makes its box meet only the
        // ground.
        root.AddComponent<Rigidbody2D>();
        // With the default y of GroundTop + 0.5, the 1-tall box's bottom rests on the ground's
        // top.
        Box(root, 0.9f, 1, false);
        // The script object is a child on MonsterLayer, tagged MonsterBallKnock. Its trigger is a
        // little smaller than the root's solid box.
        GameObject body = Child(root, name + "Body", tag: "MonsterBallKnock", layer: MonsterLayer);
        body.AddComponent<Animator>();
        body.AddComponent<SpriteRenderer>();
        Box(body, 0.9f, 0.9f, true);
        // The stomp level is a bare point 0.2 above the body's centre.
        Child(body, "StompLevel", 0, 0.2f);
        T monster = body.AddComponent<T>();
        monster.MoveSpeed = moveSpeed;
        // Octopus and Fishy have no stomp fade, and Spiky has its spikes: a jump onto them hurts.
        monster.stompable = !(monster is Octopus || monster is Fishy || monster is Spiky);
        monster.PlayerBounceForce = 10;
        monster.WaitSecBeforeFade = 0.5f;
        monster.FadeRate = 0.05f;
        monster.KillScoreValue = 100;
        // The cast points are at local x -0.5 and -0.7. When the root's x scale is -1 they are
        // mirrored to +0.5 and +0.7.
        monster.castStartPoint = Child(body, "CastStart", -0.5f, 0).transform;
        monster.castEndPoint = Child(body, "CastEnd", -0.7f, 0).transform;
        monster.layermask = 1 << GroundLayer;
        if (monster is Snail snail)
        {
            // A snail's speed is a size: it always sets out leftward.
            root.transform.localScale = new Vector3(1, 1, 1);
            snail.swapModifier = 3;
            snail.invincibleDuration = 0.5f;
            snail.ShellDuration = 3;
            snail.BackingDuration = 1;
            snail.ScoreValueStomp = 100;
            snail.ScoreValueSwap = 200;
            snail.ScoreValueShot = 200;
            snail.layermaskswap = 1 << GroundLayer;
        }
        // This returns the script on the child, not the root. Add and Released reach the root
        // through transform.parent.
        return monster;
    }

    /// <summary>The boss activator, the boss (inactive until the activator wakes it) and its walls.</summary>
    static void BossFight(List<GameObject> roots, int bossNumber)
    {
        // The boss root stands at x 82, 20 past the activator. The walls below are at 62 and 72.
        GameObject bossRoot = Root("Boss", BossActivatorX + 20, GroundTop + 0.75f, layer: MonsterBodyLayer);
        bossRoot.AddComponent<Rigidbody2D>();
        Box(bossRoot, 1, 1, false);
        // As with monsters, the body with the script and the trigger is on MonsterLayer, while its
        // root is on the solid body layer.
        GameObject body = Child(bossRoot, "BossBody", layer: MonsterLayer);
        Animator anim = body.AddComponent<Animator>();
        anim.AddClip("isHurt", true, 0.5f).Event("NotRed");
        body.AddComponent<SpriteRenderer>();
        Box(body, 1, 1, true);
        // Both stomp-level points are bare children at the body's centre.
        Child(body, "BugStompLevel");
        Child(body, "BearStompLevel");
        Boss boss = body.AddComponent<Boss>();
        boss.BossNumber = bossNumber;
        boss.stompable = true;
        boss.isSmart = true;
        boss.PlayerBounceForce = 10;
        boss.HarmlessDuration = 0.5f;
        // 300 matches the width given to the BossHPBar under the level's BossHPPanel.
        boss.maxHPBarWidth = 300;
        (boss.bugMoveSpeed, boss.bearMoveSpeed, boss.stoneMoveSpeed) = (-2f, -2.5f, -1.5f);
        (boss.bugBossHalfSize, boss.bearBossHalfSize, boss.stoneBossHalfSize) = (1f, 1.2f, 1.4f);
        (boss.bugColSizeX, boss.bugColSizeY, boss.bugColOffsetY) = (2f, 1.2f, -0.15f);
        (boss.bearColSizeX, boss.bearColSizeY, boss.bearColOffsetY) = (2.4f, 1.6f, 0.05f);
        (boss.stoneColSizeX, boss.stoneColSizeY, boss.stoneColOffsetY) = (2.8f, 1.8f, 0.15f);
        // The two walls are bare objects with no collider. The boss only receives their transforms
        // as bounds.
        GameObject left = Root("BossLeftWall", BossActivatorX, GroundTop), right = Root("BossRightWall", BossActivatorX + 10, GroundTop);
        boss.leftmost = left.transform;
        boss.rightmost = right.transform;

        GameObject activator = Root("BossActivator", BossActivatorX, GroundTop + 0.5f);
        BossActivator bossActivator = activator.AddComponent<BossActivator>();
        bossActivator.boss = boss;
        bossActivator.bossGameObject = bossRoot;
        // The group holds the two walls, the boss and the activator. The activator gets the boss's
        // script and its root object.
        roots.AddRange(new[] { left, right, bossRoot, activator });
    }

    /// <summary>A platform on the ground's layer that shuttles between the two heights, carrying the player who stands on it.</summary>
    static GameObject MovingPlatform(float x, float y, float topY)
    {
        GameObject group = Root("MovingPlatformGroup", x, y);
        GameObject platform = Child(group, "MovingPlatform", layer: GroundLayer);
        Box(platform, 2, 0.5f, false);
        MovingPlatform moving = platform.AddComponent<MovingPlatform>();
        // Top lies topY - y above the group. For the level-6 platform, y = -3.25 and topY = -1.25,
        // so Top is 2 units up, and Bottom is the group's own origin.
        moving.Position1 = Child(group, "Top", 0, topY - y).transform;
        moving.Position2 = Child(group, "Bottom").transform;
        moving.moveSpeed = 2;
        moving.isMoving = true;
        return group;
    }

    /// <summary>A platform that sinks and comes back at the top (its script's own heights and speed).</summary>
    static GameObject CyclicPlatform(float x, float y)
    {
        // Built with Block, so the cyclic platform is on the ground layer with a solid box.
        GameObject platform = Block("CyclicPlatform", x, y, 2, 0.5f);
        platform.AddComponent<CyclicPlatform>();
        return platform;
    }

    /// <summary>A spring on the ground's layer with its foot detector on top; its clip drops the player three times, then bounces it.</summary>
    static GameObject Spring(float x)
    {
        // Centred at -3.25 and 0.5 tall, the spring's box spans -3.5 to -3, so its top is level
        // with the ground's top.
        GameObject spring = Block("Spring", x, GroundTop - 0.25f, 1, 0.5f);
        Animator anim = spring.AddComponent<Animator>();
        // The three drop events are timed at 0.1, 0.2 and 0.3 s within the 0.4 s clip.
        anim.AddClip("isStepped", true, 0.4f).Event("PlayerDrops1", 0.1f).Event("PlayerDrops2", 0.2f).Event("PlayerDrops3", 0.3f).Event("PlayerBounces");
        SpringJumper jumper = spring.AddComponent<SpringJumper>();
        (jumper.dropdistance1, jumper.dropdistance2, jumper.dropdistance3, jumper.jumpForce) = (0.1f, 0.1f, 0.1f, 20);
        // The foot detector is 0.8 by 0.8 and centred 0.25 above the spring's centre. In world
        // terms it spans -3.4 to -2.6, above the spring's top.
        Box(Child(spring, "FootDetector", 0, 0.25f), 0.8f, 0.8f, true).gameObject.AddComponent<Spring_Foot_Detector>();
        return spring;
    }

    /// <summary>A fireball that waits at its lowest point, shoots up past its highest and drops back; the group holds both points.</summary>
    static GameObject UpDownFireball(float x, float y)
    {
        GameObject group = Root("UpDownFireballGroup", x, y);
        GameObject fireball = Child(group, "UpDownFireball");
        fireball.AddComponent<Animator>();
        Box(fireball, 0.5f, 0.5f, true);
        UpDownFireball script = fireball.AddComponent<UpDownFireball>();
        script.lowestPosition = Child(group, "Lowest").transform;
        // Highest is 4 above Lowest. In level 7 the group sits at GroundTop - 2 = -5, so the
        // fireball runs between -5 and -1.
        script.highestPosition = Child(group, "Highest", 0, 4).transform;
        script.moveSpeed = 3;
        script.waitDuration = 1;
        return group;
    }

    static GameObject FireStick(float x, float y)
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
    static GameObject Cannon(float x)
    {
        // One unit square at GroundTop + 0.5, so the cannon sits on the ground as a solid block.
        GameObject cannon = Block("Cannon", x, GroundTop + 0.5f, 1, 1);
        cannon.AddComponent<SpriteRenderer>();
        GameObject shell = Prefab("Shell");
        shell.AddComponent<Rigidbody2D>().isKinematic = true;
        Box(shell, 0.8f, 0.8f, true);
        Shell shellScript = shell.AddComponent<Shell>();
        // StompPos is 0.2 above the shell's centre.
        shellScript.stompPos = Child(shell, "StompPos", 0, 0.2f).transform;
        (shellScript.moveSpeed, shellScript.fallSpeed, shellScript.PlayerBounceForce) = (-3, -5, 10);
        Cannon script = cannon.AddComponent<Cannon>();
        script.cannonNo = 1;
        (script.normalSprite, script.iceSprite) = (new Sprite("cannon"), new Sprite("cannon_ice"));
        script.shell = shell;
        // Shells spawn 0.9 to the cannon's left, outside its 1-wide box.
        script.shellSpawnPos = Child(cannon, "ShellSpawn", -0.9f, 0).transform;
        script.ShootGapDuration = 2;
        script.shellCount = 15;
        return cannon;
    }

    /// <summary>A trap hanging from its tube, in its group (a shredder removes the group); a fireball or an invincible player kills it.</summary>
    static GameObject TubeTrap(float x, float y)
    {
        GameObject group = Root("TubeTrapGroup", x, y);
        // The tube sits 1 above the group and the trap 1 below the tube, so the trap ends up at
        // the group's origin.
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

    static GameObject Bubble(float x, float y)
    {
        // Its trigger is only for the left shredder: on the pass-through layer, fireballs fly on.
        GameObject bubble = Root("Bubble", x, y, layer: PassThroughLayer);
        bubble.AddComponent<SpriteRenderer>();
        Box(bubble, 0.3f, 0.3f, true);
        bubble.AddComponent<Bubble>();
        return bubble;
    }

    /// <summary>A shredder below the level, on the camera's layer so that it also meets pass-through objects.</summary>
    static GameObject BottomShredder(float x, float y)
    {
        // Unlike the camera's shredders, this one is a fixed root. Its tag is Bottom_Shredder.
        GameObject shredder = Root("BottomShredder", x, y, "Bottom_Shredder", CameraLayer);
        Box(shredder, 200, 1, true);
        shredder.AddComponent<bottomShredder>();
        return shredder;
    }

    /// <summary>An object in a group under an ObjectActivationTrigger at its x, which releases it when the camera's activator reaches it.</summary>
    static GameObject Released(string name, GameObject target)
    {
        // The group takes the target's x and a y of 0, so the trigger's local y of GroundTop + 0.5
        // is also its world height, -2.5.
        GameObject group = Root(name + "Group", target.transform.position.x, 0);
        GameObject trigger = Child(group, name + "Trigger", 0, GroundTop + 0.5f);
        Box(trigger, 1, 1, true);
        trigger.AddComponent<ObjectActivationTrigger>().targetObject = target;
        // SetParent keeps the target's world position by default, so the target stays where it was
        // built. The caller adds the group, not the target, to roots.
        target.transform.SetParent(trigger.transform);
        return group;
    }

    /// <summary>A point that a script moves its object to or turns at.</summary>
    static Transform Marker(List<GameObject> roots, string name, float x, float y = GroundTop + 0.5f)
    {
        // A marker adds itself to roots, so callers only keep its transform.
        GameObject marker = Root(name, x, y);
        roots.Add(marker);
        return marker.transform;
    }

    /// <summary>A monster that flies or swims between two points.</summary>
    static T Looping<T>(List<GameObject> roots, string name, float x1, float x2, float y, float moveSpeed) where T : LoopingMonster, new()
    {
        // The looper starts at x1, where Point1 is also placed. Point2 is at x2, and all three
        // share the height y.
        T looper = Monster<T>(name, x1, moveSpeed, y);
        looper.Position1 = Marker(roots, name + "Point1", x1, y);
        looper.Position2 = Marker(roots, name + "Point2", x2, y);
        Add(roots, looper);
        return looper;
    }

    /// <summary>
    /// Monster&lt;T&gt; returns the script on the body child, so its parent is the root made there.
    /// That root is what joins the scene.
    /// </summary>
    static void Add(List<GameObject> roots, Monster monster) => roots.Add(monster.transform.parent.gameObject);

    /// <summary>The objects that a level adds in the free stretch between its last wall and the flag, by its number's last digit.</summary>
    static void WorldSet(List<GameObject> roots, int digit)
    {
        // Digits with no case (0, 1 and 5) add nothing here. A number ending in 5 reaches this
        // only as a multiple of 20, which Level sends to BossFight first.
        switch (digit)
        {
            case 2:
                Jumpy jumpy = Monster<Jumpy>("Jumpy", 54, -1);
                (jumpy.idleDuration, jumpy.jumpForce, jumpy.minJumpDuration) = (1, 6, 0.2f);
                // Jumpy's ground check point is half a unit below its body's centre, at its bottom
                // edge.
                Set(jumpy, "groundCheck", Child(jumpy.gameObject, "GroundCheck", 0, -0.5f).transform);
                Set(jumpy, "CollisionRadius", 0.1f);
                Set(jumpy, "WhatIsGround", (LayerMask)(1 << GroundLayer));
                Add(roots, jumpy);
                // The penguin's block is 6 wide at x 63, spanning 60 to 66 with its top at -2. The
                // penguin at y -1.5 stands on it, bounded at 60.8 and 65.2, inside both ends.
                roots.Add(Block("PenguinBlock", 63, GroundTop + 0.5f, 6, 1));
                Penguin penguin = Monster<Penguin>("Penguin", 63, -1.5f, GroundTop + 1.5f);
                penguin.isSmart = true;
                (penguin.leftmost, penguin.rightmost) = (Marker(roots, "PenguinLeft", 60.8f), Marker(roots, "PenguinRight", 65.2f));
                Add(roots, penguin);
                break;
            case 3:
                // This extra monster walks at +1.5 from x 7, near the start, unlike the others in
                // this case, which stand past the last wall.
                Add(roots, Monster<Monster>("NearMonster", 7, 1.5f));
                Looping<Birdy>(roots, "Birdy", 53, 57, GroundTop + 1.8f, 2);
                Looping<Wasp>(roots, "Wasp", 60, 64, GroundTop + 1.8f, 2);
                Add(roots, Monster<Rabbit>("Rabbit", 67, -2));
                Add(roots, Monster<Shroom>("Shroom", 71, -1.5f));
                break;
            case 4:
                roots.Add(TubeTrap(55, GroundTop + 0.7f));
                // The cannon, built as a root by Cannon, is reparented under an activation trigger
                // at x 64.
                roots.Add(Released("Cannon", Cannon(64)));
                break;
            case 6:
                roots.Add(MovingPlatform(55, GroundTop - 0.25f, GroundTop + 1.75f));
                GameObject falling = Block("FallingPlatform", 58.5f, GroundTop + 0.25f, 2, 0.5f);
                falling.AddComponent<Falling_Platform>().YVelocity = -2;
                roots.Add(falling);
                roots.Add(CyclicPlatform(64, GroundTop + 2));
                // The pit floor is centred at 60 and 14 wide, so it spans 53 to 67, the same gap
                // Level leaves between the two grounds for this digit.
                GameObject pit = Root("PitFloor", (PitLeft + PitRight) / 2, GroundTop - 2.5f);
                Box(pit, PitRight - PitLeft, 1, true);
                pit.AddComponent<Player_Killer>();
                roots.Add(pit);
                break;
            case 7:
                roots.Add(Spring(54));
                roots.Add(UpDownFireball(60, GroundTop - 2));
                GameObject stick = FireStick(66, GroundTop + 2);
                // isLong is set after FireStick returns, so this stick uses the long collider
                // numbers.
                stick.GetComponent<RotatingFireStick>().isLong = true;
                roots.Add(stick);
                break;
            case 8:
                Looping<BombBird>(roots, "BombBird", 53, 57, GroundTop + 1.8f, 2);
                Add(roots, Monster<Spiky>("Spiky", 60, -1.5f));
                // The ledge is 4 wide at x 66, spanning 64 to 68. The monster at 65 and y -1.5
                // stands on it, and the kill box at 70.5 lies past its right end.
                roots.Add(Block("Ledge", 66, GroundTop + 0.5f, 4, 1));
                Add(roots, Monster<Monster>("DumbMonster", 65, 1.5f, GroundTop + 1.5f));
                GameObject killBox = Root("KillMonsterBox", 70.5f, GroundTop + 0.5f);
                Box(killBox, 1, 1, true);
                killBox.AddComponent<KillMonsterBox>();
                roots.Add(killBox);
                break;
            case 9:
                GameObject hidden = RewardBox("HiddenBox", 54, BoxY, global::RewardBox.RewardType.Coin);
                // The first child of the block is the Knock object, since RewardBox makes it
                // before Spawn, so this lookup depends on that order.
                hidden.transform.GetChild(0).GetChild(0).GetComponent<RewardBox>().appearance = 10;
                roots.Add(hidden);
                roots.Add(RewardBox("StarBox", 58, BoxY, global::RewardBox.RewardType.Invincible));
                // A step beside the box: from it the player jumps onto the box, where the food waits.
                roots.Add(Block("StarStep", 60.5f, GroundTop + 0.5f, 1, 1));
                // Released gets the monster's root, and the group built around it is what joins
                // roots.
                roots.Add(Released("Activation", Monster<Monster>("ReleasedMonster", 64, -1.5f).transform.parent.gameObject));
                GameObject shredded = Root("ShreddedGroup", 52, GroundTop + 2);
                // The ParentShredder script goes on the child piece, with the group as the piece's
                // parent.
                Box(Child(shredded, "ShreddedPiece"), 1, 1, true).gameObject.AddComponent<ParentShredder>();
                roots.Add(shredded);
                break;
        }
    }

    /// <summary>What the levels under water add, within the first screens.</summary>
    static void UnderWater(List<GameObject> roots)
    {
        // A solid top along the level at the view's top (the camera's size is 5): swim strokes stop under it.
        roots.Add(Block("WaterTop", 60, 5.5f, 160, 1));
        // The octopus has a move speed of 0. Its three markers at x 15 sit at heights 0, 1 and
        // -2.5, and it starts with marker A as its top.
        Octopus octopus = Monster<Octopus>("Octopus", 15, 0);
        octopus.highestpositionA = Marker(roots, "OctopusTopA", 15, GroundTop + 3);
        octopus.highestpositionB = Marker(roots, "OctopusTopB", 15, GroundTop + 4);
        octopus.lowestPosition = Marker(roots, "OctopusBottom", 15);
        octopus.highestPosition = octopus.highestpositionA;
        Add(roots, octopus);
        // Fishy at 16 swims at height 0.5 with speed -2.
        Add(roots, Monster<Fishy>("Fishy", 16, -2, GroundTop + 3.5f));
        Looping<Seahorse>(roots, "Seahorse", 21, 25, GroundTop + 3, 1.5f);
        foreach (float x in new[] { 4f, 10f, 16f })
        {
            // The bubbles start at the ground's top at x 4, 10 and 16, inside the first screens.
            roots.Add(Bubble(x, GroundTop));
        }
    }

    /// <summary>A scenery object with its looping clip.</summary>
    static GameObject Scenery()
    {
        GameObject scenery = Root("Scenery", 10, 3);
        scenery.AddComponent<Animator>();
        scenery.AddComponent<MovingBGObject>();
        return scenery;
    }

    /// <summary>Three background tiles that follow the camera at half its speed.</summary>
    static GameObject Background()
    {
        // The background root sits at x 0.
        GameObject background = Root("Background");
        foreach (float x in new[] { -10f, 0f, 10f })
        {
            // The tiles sit at -10, 0 and 10, spaced by the backgroundLength of 10 set below.
            Child(background, "Tile", x);
        }
        ScrollingBackground scrolling = background.AddComponent<ScrollingBackground>();
        (scrolling.backgroundLength, scrolling.ParallaxSpeed) = (10, 0.5f);
        return background;
    }

    static GameObject Flag(float x)
    {
        GameObject flag = Root("WinningFlag", x, GroundTop + 1);
        flag.AddComponent<Animator>();
        // FixCameraPos is 8 units left of the flag, at world x 67.
        flag.AddComponent<WinningFlag>().fixCameraPos = Child(flag, "FixCameraPos", -8, 0).transform;
        return flag;
    }

    #endregion
}
