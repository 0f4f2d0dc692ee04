using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The map of Scene-1..Scene-4 and SampleScene. The ground's top is y = 0 from x = -50 to 250; the
// player spawns at x = 0. NPCs, zones and the single-script objects stand left of it; the monsters
// stand right, 12 apart, each detecting the player within 5 (the boss within 8).
static class MapScene
{
    static readonly string[] maps = { "Scene-1", "Scene-2", "Scene-3", "Scene-4", "SampleScene" };

    public static void Build()
    {
        GameObject ground = Obj("Ground", 100, -0.5f);
        Box(ground, 300, 1, false);

        // Slime: SlimeAttack on its own body (collision stay, trigger enter); attacks every 5 s.
        Monster<SlimeAI>("Slime", 8, Stat("Slime", 1, 20, 8), 5, 1.2f, 0, 100)
            .gameObject.AddComponent<SlimeAttack>();

        // EliteSlime: body hitbox; the super jump (20 s) lands in the "Earthquake" hitbox.
        EliteSlimeAI elite = Monster<EliteSlimeAI>("EliteSlime", 20, Stat("EliteSlime", 2, 20, 10), 5, 1.5f, 0, 100, 100);
        elite.gameObject.AddComponent<EliteSlimeAttack>();
        elite.earthquakeEffect = Obj("Earthquake", 0, 0, elite.transform);
        elite.earthquakeEffect.SetActive(false);
        Box(elite.earthquakeEffect, 4, 1, true);
        elite.earthquakeEffect.AddComponent<EliteSlimeAttack>();

        Hit<SkeletonAttack>(Monster<SkeletonAI>("Skeleton", 32, Stat("Skeleton", 1, 25, 10), 5, 1.2f, 0, 1));
        Hit<Gol_Attack>(Monster<GolAI>("Gol", 44, Stat("Gol", 2, 20, 10), 5, 1.5f, 0, 1));

        NewGolemAI golem = Monster<NewGolemAI>("NewGolem", 56, Stat("NewGolem", 2, 20, 11), 5, 1.5f, 0, 1);
        Hit<NewGolemAttack>(golem);
        Hit<NewGolemStoneAttack>(golem, x: 1.5f).coefficient = 1.5f;

        // Prototype002: melee inside 1.5, Attack2 (20 s) and the tentacle (7.5 s) inside 4.
        Prototype002_AI proto = Monster<Prototype002_AI>("Prototype002", 68, Stat("Prototype002", 3, 20, 11), 5, 1.5f, 4, 3);
        Hit<Prototype002_Attack>(proto);
        proto.tentacle = Obj("Tentacle", 0, 0, proto.transform);
        proto.tentacle.SetActive(false);
        UnityHost.SetClips(proto.tentacle.AddComponent<Animator>(), ("Tsummon", 1f));
        Box(proto.tentacle, 1, 2, true);
        proto.tentacle.AddComponent<Prototype002_tentacleAttack>();

        AI_Spider spider = Monster<AI_Spider>("Spider", 80, Stat("Spider", 2, 15, 10), 5, 1.5f, 0, 1);
        Hit<SpiderAttack>(spider);
        Hit<SpiderAttack2>(spider);

        AI_DarkWolf wolf = Monster<AI_DarkWolf>("DarkWolf", 92, Stat("DarkWolf", 2, 15, 11), 5, 1.2f, 0, 1);
        wolf.speed = 4;
        Hit<WolfAttack>(wolf);

        // FireWorm faces left, toward the spawn; its Fireball flies that way until the worm turns.
        AI_FireWorm worm = Monster<AI_FireWorm>("FireWorm", 104, Stat("FireWorm", 2, 15, 11), 5, 2f, 0, 1);
        Hit<firewormAttack>(worm);
        worm.transform.localScale = new Vector3(-1, 1, 1);
        GameObject fireball = Obj("Fireball", 1, 0.5f, worm.transform);
        fireball.AddComponent<Animator>();
        Box(fireball, 0.5f, 0.5f, true);
        fireball.AddComponent<Fireball>().moveSpeed = 2;

        AI_NightBorne night = Monster<AI_NightBorne>("NightBorne", 116, Stat("NightBorne", 3, 20, 12), 5, 1.5f, 0, 1);
        Hit<NightBorneAttack>(night);

        // The boss: a GolAI named "Boss" (no respawn), its UI on the canvas, tagged children for
        // BossDetect ("Tag", Boss) and for the portal ("TutorialClear"). BossDetect watches the
        // arena around the boss's place from its own object, so it goes on once the boss is gone.
        GolAI boss = Monster<GolAI>("Boss", 132, Stat("Boss", 3, 40, 16), 8, 2f, 0, 5);
        Hit<Gol_Boos_Attackx>(boss, x: 1.2f).damage = 20;
        Obj("Tag", 0, 0, boss.transform).tag = "Boss";
        Obj("TutorialClear", 0, 0, boss.transform).tag = "TutorialClear";
        BossHpBar bossBar = boss.gameObject.AddComponent<BossHpBar>();
        bossBar.prfHpBar = Bar("BossHpBar");
        bossBar.bossDisplayName = "Golem King";
        GameObject arena = Obj("BossArena", 132, 0);
        arena.AddComponent<MonsterArea>().detectionRanges = new List<MonsterArea.DetectionRange> { Range("BossArena", 10) };
        arena.AddComponent<BossDetect>();

        // The portal shows once the boss is gone and leads to the next map.
        GameObject gate = Obj("PortalGate", 142, 0);
        GameObject portal = Obj("Portal", 0, 0, gate.transform);
        Box(portal, 1, 2, true);
        Coordinate coordinate = portal.AddComponent<Coordinate>();
        coordinate.teleportPosition = new Vector2(0, 1);
        coordinate.LoadScene = maps[(System.Array.IndexOf(maps, Current()) + 1) % maps.Length];
        gate.AddComponent<BossClearPotal>().potal = portal;

        // Quest 1 of the Elder: offer, in progress, after completion (shown at the turn-in), default.
        ChatNPC elder = Trigger("ChatNPC", -4).AddComponent<ChatNPC>();
        elder.npcName = elder.npcCode = "Elder";
        elder.questDialogues.Add(new ChatNPC.QuestDialogueSet
        {
            questId = 1,
            dialogueBefore = Talk(
                Node(0, "Slimes are eating our fields, traveler.", 1),
                Node(1, "Slay a slime and bring me its jelly.", -1,
                    new DialogueEvent { eventType = DialogueEventType.ProposeQuest, questId = 1, onAcceptNextNodeId = 2, onDeclineNextNodeId = 3 }),
                Node(2, "Thank you! Take this potion for the road.", -1, ItemEvent(DialogueEventType.GiveItem, 1)),
                Node(3, "Come back if you change your mind.")),
            dialogueInProgress = Talk(Node(0, "Kill a slime and bring me a Slime Jelly.")),
            dialogueAfterCompletion = Talk(
                Node(0, "The fields are safe again. Anything else?", -1, null,
                    Choice("Trade a jelly for a potion.", 1, ItemEvent(DialogueEventType.TakeItem, 100), ItemEvent(DialogueEventType.GiveItem, 1)),
                    Choice("Any other work?", 2, new DialogueEvent { eventType = DialogueEventType.AcceptQuest, questId = 2 }),
                    Choice("Farewell.", -1)),
                Node(1, "A fair trade."),
                Node(2, "Skeletons patrol the east. Defeat one for me.")),
        });
        elder.defaultDialogue = Talk(Node(0, "Hello, traveler."));

        LevelUpShrine shrine = Trigger("LevelUpShrine", -8).AddComponent<LevelUpShrine>();
        ShopNPC shop = Trigger("ShopNPC", -12).AddComponent<ShopNPC>();
        Trigger("PoisonZone", -16).AddComponent<debufftest>();
        Trigger("MiniPoisonZone", -19).AddComponent<debufftest1>();
        Trigger("BleedZone", -22).AddComponent<debufftest2>();
        Trigger("BurnZone", -25).AddComponent<debufftest4>();

        // The DarkSpell lasts while its 30 s "Spell" state plays; it is aimed at the player.
        GameObject spell = Trigger("DarkSpell", -29);
        Animator spellAnim = spell.AddComponent<Animator>();
        UnityHost.SetClips(spellAnim, ("Spell", 30f));
        DarkSpell darkSpell = spell.AddComponent<DarkSpell>();

        GameObject top = Obj("TopDownPlayer", -34, 2);
        top.AddComponent<SpriteRenderer>();
        top.AddComponent<Animator>();
        top.AddComponent<Player>();

        GameObject swim = Obj("SwimGravity", -38, 0);
        swim.AddComponent<Rigidbody2D>();
        swim.AddComponent<SwimGravity>();

        // A slide-dust effect: its animation's last event removes it.
        Obj("SlideDust", -40, 0).AddComponent<DestroyEvent_HeroKnight>();

        GameObject button = Obj("SceneButton", 0, 0);
        SeneControll scene = button.AddComponent<SeneControll>();
        scene.sceneName = "title-screen";
        button.AddComponent<Button>().onClick.AddListener(scene.ChangeScene);

        // Links into the Player scene, once both scenes are loaded and awake (on a retry, R, the
        // map is loaded before the Player scene). The spell's state starts there, after the
        // animator's OnEnable has reset it.
        UnityEngine.Events.UnityAction<Scene, LoadSceneMode> loaded = null;
        loaded = (s, mode) =>
        {
            if (ground && !UnityHost.Find("HeroKnight")) return;
            SceneManager.sceneLoaded -= loaded;
            if (!ground) return;
            foreach (MonsterDropper dropper in Object.FindObjectsOfType<MonsterDropper>())
                dropper.fieldItemPrefab = ItemDatabase.instance.fieldItemPrefab;
            bossBar.canvas = GameObject.Find("Canvas");
            shrine.levelUpPanel = UnityHost.Find("LevelUpUI");
            shop.ShopPanel = ShopUI.Instance.shopPanel;
            spellAnim.Play("Spell");
            darkSpell.Initialize(UnityHost.Find("HeroKnight").transform, night.statData);
        };
        SceneManager.sceneLoaded += loaded;
    }

    // The map being built: the last loaded of the map scenes.
    static string Current()
    {
        string name = maps[0];
        for (int i = 0; i < SceneManager.sceneCount; i++)
            if (maps.Contains(SceneManager.GetSceneAt(i).name)) name = SceneManager.GetSceneAt(i).name;
        return name;
    }

    // A monster at x on the ground: tag "monster", body, animator (its "Hurt" clip), the AI with its
    // stats, health, buffs, the MonsterArea ranges (AttackArea2 where attack2 > 0), its drops and its
    // HP bar (the boss has BossHpBar instead).
    static T Monster<T>(string name, float x, StatData stat, float detect, float attack, float attack2, params int[] drops) where T : MonsterBase
    {
        GameObject go = Obj(name, x, 0);
        go.tag = "monster";
        go.AddComponent<Rigidbody2D>();
        UnityHost.SetClips(go.AddComponent<Animator>(), ("Hurt", 0.5f));
        Box(go, 1, 1, false).offset = new Vector2(0, 0.5f);
        T ai = go.AddComponent<T>();
        ai.statData = stat;
        go.AddComponent<Player3hp>();
        go.AddComponent<BuffManager>();
        var ranges = new List<MonsterArea.DetectionRange> { Range("DetectArea", detect), Range("AttackArea", attack) };
        if (attack2 > 0) ranges.Add(Range("AttackArea2", attack2));
        go.AddComponent<MonsterArea>().detectionRanges = ranges;
        go.AddComponent<MonsterDropTable>().dropTable = drops.Select(id => new DropItem { itemId = id }).ToList();
        go.AddComponent<MonsterDropper>();
        if (name != "Boss") go.AddComponent<EnemyHpBar>().prfHpBar = Bar(name + "HpBar");
        return ai;
    }

    // An HP bar prefab with the "hp_bar" child that EnemyHpBar and BossHpBar fill; named after its
    // monster, so that the screen tells the bars apart.
    static GameObject Bar(string name)
    {
        GameObject bar = UnityHost.Prefab(name);
        bar.AddComponent<Image>();
        Obj("hp_bar", 0, 0, bar.transform).AddComponent<Image>();
        return bar;
    }

    // Base stats; each level above 1 adds 20 HP, 2 attack and 0.5 defense (StatData.LevelBonus), and
    // health 0 makes InitStats fill it to that maximum.
    static StatData Stat(string code, int level, float hp, float attack)
    {
        return new StatData { enemyCode = code, level = level, maxHealth = hp, health = 0, attackPower = attack, defense = 0 };
    }

    static MonsterArea.DetectionRange Range(string name, float radius)
    {
        return new MonsterArea.DetectionRange { name = name, radius = radius };
    }

    // A monster's hitbox: a trigger child in front of it, named after its script.
    static T Hit<T>(Component owner, float x = 0.8f) where T : Component
    {
        GameObject go = Obj(typeof(T).Name, x, 0.5f, owner.transform);
        Box(go, 1, 1, true);
        return go.AddComponent<T>();
    }

    // A touch zone on the ground (NPCs, shrine, debuff zones).
    static GameObject Trigger(string name, float x)
    {
        GameObject go = Obj(name, x, 0);
        Box(go, 1.5f, 2, true).offset = new Vector2(0, 1);
        return go;
    }

    static GameObject Obj(string name, float x, float y, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static BoxCollider2D Box(GameObject go, float w, float h, bool trigger)
    {
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(w, h);
        box.isTrigger = trigger;
        return box;
    }

    static Dialogue Talk(params DialogueNode[] nodes)
    {
        return new Dialogue { startNodeId = 0, nodes = nodes.ToList() };
    }

    // A node; next -1 ends the conversation (Space), choices wait for a click.
    static DialogueNode Node(int id, string text, int next = -1, DialogueEvent onDisplay = null, params PlayerChoice[] choices)
    {
        var node = new DialogueNode { nodeId = id, npcDialogue = text, directNextNodeId = next, choices = choices.ToList() };
        if (onDisplay != null) node.eventsOnDisplay.Add(onDisplay);
        return node;
    }

    static PlayerChoice Choice(string text, int next, params DialogueEvent[] onSelect)
    {
        return new PlayerChoice { choiceText = text, nextNodeId = next, eventsOnSelect = onSelect.ToList() };
    }

    static DialogueEvent ItemEvent(DialogueEventType type, int itemId)
    {
        return new DialogueEvent { eventType = type, itemId = itemId, itemCount = 1 };
    }
}
