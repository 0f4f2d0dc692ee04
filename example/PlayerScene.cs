/*
 * Builds the persistent "Player" scene in code: the hero with its body, sensors, hitboxes and
 * skill children; a main camera and a Cinemachine camera; a canvas with buff icons, rune text,
 * inventory, quick slots and the chat, quest, level-up, shop and menu panels; and the audio,
 * respawn, quest and item-database managers. Build creates the canvas before the hero because Hero
 * puts the skill-effect image and the HP-bar owner on it. Ui fills the quick-slot receivers of the
 * HeroKnight that Hero returns. Panels whose components need their references early are built on
 * an inactive object and switched on only after wiring, because Unity runs Awake of a component on
 * an inactive object only once that object becomes active.
 */
using System.Collections.Generic;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// The "Player" scene: the hero, the cameras, the canvas and the managers.
static class PlayerScene
{
    public static void Build()
    {
        // The map scene's load handler and Runner both find the hero by the name "HeroKnight", so
        // this name must not change.
        GameObject hero = Obj("HeroKnight");
        hero.tag = "Player";
        // Starts one unit above the ground's top at y = 0; Runner.Start then steps frames until
        // the hero stops falling.
        hero.transform.position = new Vector3(0, 1, 0);
        // The canvas exists before Hero runs because Hero parents the skill-effect image to it and
        // stores it as the hero's HP-bar canvas.
        Transform canvas = new GameObject("Canvas").AddComponent<Canvas>().transform;
        HeroKnight hk = Hero(hero, canvas);

        GameObject cam = Obj("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.AddComponent<PlayerCameraActivator>();
        // Screen reports this orthographic size as the "Player Camera" lens, so it reads 5 until
        // something changes it.
        Obj("Player Camera").AddComponent<CinemachineVirtualCamera>().m_Lens.OrthographicSize = 5;

        // Ui needs the HeroKnight so it can fill hk.quickSlots with the receivers it creates.
        Ui(canvas, hk);

        GameObject audio = Obj("AudioManager");
        audio.AddComponent<AudioSource>();
        audio.AddComponent<AudioManager>().defaultClip = Scenes.Clip("Pixel 1");
        Obj("MonsterRespawnManager").AddComponent<MonsterRespawnManager>();
        QuestManager qm = Obj("QuestManager").AddComponent<QuestManager>();
        qm.quests = Quests();
        // This must run after Hero, which added the Player3hp that GetComponent finds here.
        hero.GetComponent<Player3hp>().QuestManager = qm;
        ItemDatabase db = Obj("ItemDatabase").AddComponent<ItemDatabase>();
        db.itemDB = Items();
        // The map's load handler later copies this prefab into every MonsterDropper it finds.
        db.fieldItemPrefab = FieldItem();
        db.pos = new Vector3[50];
        // Fifty spots 2 units apart: i = 0 gives x = -49 and i = 49 gives x = 49, all at y = 0.5,
        // just above the ground's top.
        for (int i = 0; i < 50; i++) db.pos[i] = new Vector3(i * 2f - 49f, 0.5f, 0);
    }

    // The player and its children: sensors, hitboxes, windmill and the ultimate's slash.
    static HeroKnight Hero(GameObject hero, Transform canvas)
    {
        hero.AddComponent<SpriteRenderer>();
        hero.AddComponent<AudioSource>();
        Rigidbody2D body = hero.AddComponent<Rigidbody2D>();
        // Freezing rotation keeps the body upright when collisions would otherwise spin it.
        body.freezeRotation = true;
        // Its "Roll" state raises "Rolling" while it plays.
        UnityHost.AddStateBehaviour(hero.AddComponent<Animator>(), "Roll", new AnimatorParameterSetter
            { parameterName = "Rolling", parameterType = AnimatorParameterSetter.ParameterType.Bool, boolValue = true, resetOnExit = true });
        BoxCollider2D box = hero.AddComponent<BoxCollider2D>();
        box.size = new Vector2(0.6f, 1.3f);
        // An offset of half the 1.3 height puts the box's bottom at the pivot (0.65 - 0.65 = 0),
        // so the hero's position is its feet.
        box.offset = new Vector2(0, 0.65f);
        HeroKnight hk = hero.AddComponent<HeroKnight>();
        // Player3hp and HeroKnight share one StatData instance, so damage or level changes made
        // through either appear in both and in Screen, which reads hk.statData.
        hero.AddComponent<Player3hp>().statData = hk.statData = new StatData();
        hero.AddComponent<BuffManager>();
        hero.AddComponent<Inventory>();
        hero.AddComponent<TeleportMap>();

        // The ground sensor sits at the feet. The wall sensors sit at x = ±0.35, just past the
        // body's half-width of 0.3, at heights 0.3 and 1.
        Part(hero, "GroundSensor", 0, 0).AddComponent<Sensor_HeroKnight>();
        Part(hero, "WallSensor_R1", 0.35f, 0.3f).AddComponent<Sensor_HeroKnight>();
        Part(hero, "WallSensor_R2", 0.35f, 1f).AddComponent<Sensor_HeroKnight>();
        Part(hero, "WallSensor_L1", -0.35f, 0.3f).AddComponent<Sensor_HeroKnight>();
        Part(hero, "WallSensor_L2", -0.35f, 1f).AddComponent<Sensor_HeroKnight>();
        // The four attack hitboxes reach further out one step at a time, from 1.0 to 1.3, all at
        // chest height 0.7. Only the fourth gets the special-attack script.
        hk.Player_attackHitbox = Part(hero, "Player_attackHitbox", 1f, 0.7f);
        hk.Player_attackHitbox2 = Part(hero, "Player_attackHitbox2", 1.1f, 0.7f);
        hk.Player_attackHitbox3 = Part(hero, "Player_attackHitbox3", 1.2f, 0.7f);
        hk.Player_attackHitbox4 = Part(hero, "Player_attackHitbox4", 1.3f, 0.7f);
        hk.Player_attackHitbox.AddComponent<PlayerAttackHitbox>();
        hk.Player_attackHitbox2.AddComponent<PlayerAttackHitbox>();
        hk.Player_attackHitbox3.AddComponent<PlayerAttackHitbox>();
        hk.Player_attackHitbox4.AddComponent<PlayerSpecialAttackHitbox>();
        // The windmill and slash children start inactive, unlike the sensors and hitboxes.
        hk.windMill = Part(hero, "windMill", 0, 0.7f, false);
        WindMillAttack wind = hk.windMill.AddComponent<WindMillAttack>();
        wind.coefficient = 0.5f;
        wind.pullForce = 3f;
        GameObject slash = Part(hero, "Slash", 2f, 0.7f, false);
        slash.AddComponent<PlayerUltSkill>().SlashDamage = 3f;
        // The skill effect holds the slash object and an image on the canvas; the hero reaches it
        // through skillEffectManager.
        SkillCaptureEffect effect = hero.AddComponent<SkillCaptureEffect>();
        effect.slash = slash;
        effect.effectImage = Img("SkillEffect", canvas);
        hk.skillEffectManager = effect;

        hk.canvas = canvas.gameObject;
        // An HP-bar prefab whose "hp_bar" child image is the part that gets filled, the same
        // layout as the monsters' bars.
        hk.prfHpBar = UnityHost.Prefab("bghp_bar");
        hk.prfHpBar.AddComponent<Image>();
        Img("hp_bar", hk.prfHpBar.transform);
        // All seven sound fields share one clip.
        hk.jumpSfx = hk.attack1Sfx = hk.attack2Sfx = hk.attack3Sfx = hk.UltAttackSfx = hk.move1Sfx = hk.move2Sfx = Scenes.Clip("sfx");
        return hk;
    }

    // A trigger child of the player at a local position.
    static GameObject Part(GameObject hero, string name, float x, float y, bool active = true)
    {
        // Part passes active to Obj, which deactivates before parenting; the local position is set
        // after SetParent keeps local values.
        GameObject go = Obj(name, hero.transform, active);
        go.transform.localPosition = new Vector3(x, y, 0);
        go.AddComponent<BoxCollider2D>().isTrigger = true;
        return go;
    }

    static void Ui(Transform canvas, HeroKnight hk)
    {
        // Nine icon images give the buff display its slots.
        BuffIcon buffIcon = Obj("BuffIcons", canvas).AddComponent<BuffIcon>();
        // One texture per debuff, so that an icon tells which debuff it shows.
        buffIcon.miniPoison = new Texture2D(16, 16);
        buffIcon.Poison = new Texture2D(16, 16);
        buffIcon.Burn = new Texture2D(16, 16);
        buffIcon.Bleed = new Texture2D(16, 16);
        for (int i = 1; i <= 9; i++) Img("icon" + i, buffIcon.transform);

        RuneUI runeUI = Obj("RuneUI", canvas).AddComponent<RuneUI>();
        runeUI.runeText = Label("RuneText", runeUI.transform);
        // The rune UI's target object is its own text label.
        runeUI.targetObject = runeUI.runeText.gameObject;

        // The inventory window: dragged by its handle; its slots show the inventory.
        Transform inventory = Img("Inventory", canvas).transform;
        // Runner's drag command moves this handle by an "x,y" offset.
        Img("Handle", inventory).gameObject.AddComponent<DraggableUIHandle>();
        for (int i = 1; i <= 12; i++)
        {
            Slot slot = Img("Slot" + i, inventory).gameObject.AddComponent<Slot>();
            // Slot indices are zero-based: Slot1 is index 0 and Slot12 is index 11.
            slot.slotIndex = i - 1;
            slot.itemIcon = Img("Icon", slot.transform);
            slot.itemCountText = Label("Count", slot.transform);
        }

        var quickSlots = new QuickSlotUI[4];
        hk.quickSlots = new QuickSlotReceiver[4];
        // Each quick-slot object carries both the display (QuickSlotUI) and the receiver the hero
        // holds, with the same index 0 to 3.
        for (int i = 0; i < 4; i++)
        {
            GameObject q = Img("QuickSlot" + (i + 1), canvas).gameObject;
            quickSlots[i] = q.AddComponent<QuickSlotUI>();
            quickSlots[i].itemIcon = Img("Icon", q.transform);
            quickSlots[i].itemCountText = Label("Count", q.transform);
            hk.quickSlots[i] = q.AddComponent<QuickSlotReceiver>();
            hk.quickSlots[i].slotIndex = i;
        }
        // The manager is built inactive and activated only after quickSlotUIs is set, so its Awake
        // sees the array.
        GameObject qsm = Obj("QuickSlotManager", null, false);
        qsm.AddComponent<QuickSlotManager>().quickSlotUIs = quickSlots;
        qsm.SetActive(true);

        // The hero gets the inner ChatPanel that Chat returns, not the ChatUI object.
        hk.ChatPanel = Chat(canvas);
        Quest(canvas);
        LevelUp(canvas);
        Shop(canvas);
        Menus(canvas);
    }

    static GameObject Chat(Transform canvas)
    {
        // Inactive while its fields are assigned; activated at the end of Chat.
        GameObject go = Obj("ChatUI", canvas, false);
        ChatUI chat = go.AddComponent<ChatUI>();
        chat.chatPanel = Img("ChatPanel", go.transform).gameObject;
        Transform panel = chat.chatPanel.transform;
        chat.npcNameText = Label("NpcName", panel);
        chat.dialogueText = Label("DialogueText", panel);
        chat.choiceParent = Obj("Choices", panel).transform;
        chat.choiceButtonPrefab = Labelled(UnityHost.Prefab("ChoiceButton"));
        chat.questPromptPanel = Img("QuestPrompt", panel).gameObject;
        // Btn adds no listener for a null action, so these buttons start with no listener.
        chat.acceptButton = Btn("Accept", chat.questPromptPanel.transform, null);
        chat.declineButton = Btn("Decline", chat.questPromptPanel.transform, null);
        go.SetActive(true);
        return chat.chatPanel;
    }

    static void Quest(Transform canvas)
    {
        // Same pattern as ChatUI: built inactive, wired, then activated.
        GameObject go = Obj("QuestUI", canvas, false);
        QuestUI ui = go.AddComponent<QuestUI>();
        ui.selfPanel = Img("QuestPanel", go.transform).gameObject;
        Transform panel = ui.selfPanel.transform;
        ui.slotParent = Obj("Slots", panel).transform;
        ui.questSlotPrefab = Labelled(UnityHost.Prefab("QuestSlot"));
        ui.questTitleText = Label("Title", panel);
        ui.questDescription = Label("Description", panel);
        ui.targetCondition = Label("Conditions", panel);
        ui.rewardText = Label("Rewards", panel);
        ui.questActionButton = Btn("ActionButton", panel, null);
        ui.actionText = Label("ActionText", ui.questActionButton.transform);
        go.SetActive(true);
    }

    static void LevelUp(Transform canvas)
    {
        // Unlike the other panels, this one stays hidden after Build; the map's load handler finds
        // it by name and gives it to the shrine as its panel.
        GameObject go = Img("LevelUpUI", canvas).gameObject;
        go.SetActive(false);
        LevelUpUI ui = go.AddComponent<LevelUpUI>();
        Transform p = go.transform;
        ui.currentLevelText = Label("CurrentLevel", p);
        ui.targetLevelText = Label("TargetLevel", p);
        ui.ownedRuneText = Label("OwnedRune", p);
        ui.requiredRuneText = Label("RequiredRune", p);
        ui.currentHpText = Label("CurrentHp", p);
        ui.projectedHpText = Label("ProjectedHp", p);
        ui.currentMpText = Label("CurrentMp", p);
        ui.projectedMpText = Label("ProjectedMp", p);
        ui.currentAtkText = Label("CurrentAtk", p);
        ui.projectedAtkText = Label("ProjectedAtk", p);
        ui.currentDefText = Label("CurrentDef", p);
        ui.projectedDefText = Label("ProjectedDef", p);
        // The four buttons call LevelUpUI's methods directly through their onClick listeners.
        Btn("Plus", p, ui.IncreaseLevel);
        Btn("Minus", p, ui.DecreaseLevel);
        Btn("Confirm", p, ui.ConfirmLevelUp);
        Btn("Cancel", p, ui.Cancel);
    }

    static void Shop(Transform canvas)
    {
        GameObject go = Obj("ShopUI", canvas, false);
        ShopUI shop = go.AddComponent<ShopUI>();
        shop.shopPanel = Img("ShopPanel", go.transform).gameObject;
        shop.content = Obj("Content", shop.shopPanel.transform).transform;
        // Dropping an inventory item on this "Sell" image reaches the ShopSellReceiver.
        Img("Sell", shop.shopPanel.transform).gameObject.AddComponent<ShopSellReceiver>();
        // The row prefab has Name, Price and Buy children; Runner addresses its copies by path,
        // such as Content/Row(Clone)[2]/Buy.
        GameObject row = UnityHost.Prefab("Row");
        row.AddComponent<Image>();
        Label("Name", row.transform);
        Label("Price", row.transform);
        Btn("Buy", row.transform, null);
        shop.rowPrefab = row;
        go.SetActive(true);
    }

    // Pause, options and exit panels; pauseUI updates before optionUI and ExitGame.
    static void Menus(Transform canvas)
    {
        // The three panels are created active, wired to the managers below, and then hidden at the
        // end of Menus.
        GameObject pause = Img("PauseMenu", canvas).gameObject;
        GameObject options = Img("OptionsPanel", canvas).gameObject;
        GameObject exit = Img("ExitPanel", canvas).gameObject;
        GameObject go = Obj("UIManager", canvas);
        UIManager manager = go.AddComponent<UIManager>();
        pauseUI pauseUi = go.AddComponent<pauseUI>();
        pauseUi.pauseMenuUI = pause;
        pauseUi.exitCheckUI = exit;
        pauseUi.uiManager = manager;
        optionUI option = go.AddComponent<optionUI>();
        option.OptionUI = options;
        option.pauseMenuUI = pause;
        option.uiManager = manager;
        ExitGame exitGame = go.AddComponent<ExitGame>();
        exitGame.ExitCheckUI = exit;
        exitGame.pauseMenuUI = pause;
        exitGame.uiManager = manager;

        Btn("Resume", pause.transform, pauseUi.Resume);
        Btn("Options", pause.transform, option.QuitCheck);
        Btn("Exit", pause.transform, exitGame.QuitCheck);
        // Background music starts at full volume and sound effects at half.
        VolumeSlider("BGMSlider", options.transform, SliderType.BGM, 1f);
        VolumeSlider("SFXSlider", options.transform, SliderType.SFX, 0.5f);
        Btn("Close", options.transform, option.DeactivateCheck);
        Btn("Quit", exit.transform, pauseUi.QuitGame);
        Btn("Cancel", exit.transform, exitGame.DeactivateCheck);
        pause.SetActive(false);
        options.SetActive(false);
        exit.SetActive(false);
    }

    static void VolumeSlider(string name, Transform parent, SliderType type, float value)
    {
        Slider slider = Obj(name, parent).AddComponent<Slider>();
        // The value is set before OptionSliderUI exists, so it is the value that component first
        // sees.
        slider.value = value;
        OptionSliderUI ui = slider.gameObject.AddComponent<OptionSliderUI>();
        ui.slider = slider;
        ui.valueText = Label("Label", slider.transform);
        ui.sliderType = type;
    }

    /// <summary>
    /// A shared placeholder sprite. Items sets it before any Entry call reads it.
    /// </summary>
    static Sprite blank;

    static List<Item> Items()
    {
        // A 1×1 texture with a centred pivot gives every item the same image.
        blank = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
        // Item ids are not contiguous. Id 100, Slime Jelly, is the item quest 1 asks for and the
        // Elder takes in trade.
        return new List<Item>
        {
            Entry(1, "Red Potion", ItemType.Consumables, 10),
            Entry(3, "Blue Potion", ItemType.Consumables, 20),
            Entry(5, "Iron Sword", ItemType.Equipment, 100, EquipType.Weapon, atk: 5),
            Entry(8, "Leather Cap", ItemType.Equipment, 50, EquipType.Head, def: 2),
            Entry(66, "Leather Armor", ItemType.Equipment, 120, EquipType.Chest, def: 4),
            Entry(70, "Leather Pants", ItemType.Equipment, 80, EquipType.Leg, def: 3),
            Entry(71, "Leather Boots", ItemType.Equipment, 60, EquipType.Foot, def: 1),
            Entry(74, "Silver Ring", ItemType.Equipment, 150, EquipType.Etc, atk: 2),
            Entry(75, "Elixir", ItemType.Consumables, 40),
            Entry(76, "Antidote", ItemType.Consumables, 15),
            Entry(77, "Big Red Potion", ItemType.Consumables, 30),
            Entry(100, "Slime Jelly", ItemType.Etc, 5),
        };
    }

    static Item Entry(int id, string name, ItemType type, int price, EquipType equip = EquipType.Etc, float atk = 0, float def = 0)
    {
        // Each item's description repeats its name.
        return new Item { id = id, itemName = name, itemType = type, price = price, equipType = equip,
            bonusAttack = atk, bonusDefense = def, itemImage = blank, description = name };
    }

    static GameObject FieldItem()
    {
        GameObject prefab = UnityHost.Prefab("FieldItem");
        prefab.AddComponent<BoxCollider2D>().isTrigger = true;
        // FieldItems draws through the SpriteRenderer on the same prefab.
        prefab.AddComponent<FieldItems>().image = prefab.AddComponent<SpriteRenderer>();
        return prefab;
    }

    static List<QuestData> Quests()
    {
        // Quest 1 completes through a turn-in at the Elder: kill one Slime, talk to the Elder and
        // hold one item 100. It rewards 300 runes and one item 5, the Iron Sword.
        var slimeHunt = new QuestData
        {
            questId = 1, questName = "Slime Hunt", questDescription = "Defeat a slime, bring its jelly and talk to the Elder.",
            requiresTurnIn = true, turnInNpcCode = "Elder", runeReward = 300,
            killTargets = { new KillTarget { enemyCode = "Slime", killCount = 1 } },
            talkTargets = { new TalkTarget { npcCode = "Elder" } },
            itemTargets = { new ItemTarget { itemId = 100, itemCount = 1 } },
            rewardItems = { new RewardItem { itemId = 5, count = 1 } },
        };
        // Quest 2 needs no turn-in; the Elder's "Any other work?" choice accepts it. It rewards
        // 100 runes and a Red Potion.
        var patrol = new QuestData
        {
            questId = 2, questName = "Skeleton Patrol", questDescription = "Defeat a skeleton.", runeReward = 100,
            killTargets = { new KillTarget { enemyCode = "Skeleton", killCount = 1 } },
            rewardItems = { new RewardItem { itemId = 1, count = 1 } },
        };
        return new List<QuestData> { slimeHunt, patrol };
    }

    // --- small builders ---

    static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        // Deactivating before SetParent means the object is never active under its parent until
        // the caller chooses.
        if (!active) go.SetActive(false);
        // Passing false keeps the local position, rotation and scale instead of preserving world
        // placement.
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    static Image Img(string name, Transform parent)
    {
        return Obj(name, parent).AddComponent<Image>();
    }

    static TextMeshProUGUI Label(string name, Transform parent)
    {
        return Obj(name, parent).AddComponent<TextMeshProUGUI>();
    }

    static Button Btn(string name, Transform parent, UnityAction onClick)
    {
        GameObject go = Img(name, parent).gameObject;
        Button button = go.AddComponent<Button>();
        // A null onClick leaves the button without a listener, so the component that owns it can
        // wire it.
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    // A button prefab with a "Text" label, as ChatUI and QuestUI fill it.
    static GameObject Labelled(GameObject prefab)
    {
        prefab.AddComponent<Image>();
        prefab.AddComponent<Button>();
        // ChatUI and QuestUI fill this "Text" label in each copy of the prefab.
        Label("Text", prefab.transform);
        return prefab;
    }
}
