/*
 * Tests for the quest and dialogue flow, driven through the GameTest helpers: Play feeds scripted
 * input, and the assertions then check chat text, UI state, quest flags and inventory counts.
 * Every test works on the single QuestManager instance and on the QuestData objects it returns.
 * Most tests first put a quest into a state directly, through AcceptQuestData, CompleteQuest or
 * the quest's own fields, and then talk to the NPC or open the quest log to see how that state is
 * shown and paid out.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class QuestTests : GameTest
{
    /// <summary>
    /// Shorthand for the singleton. Each test reads and changes this one shared manager.
    /// </summary>
    static QuestManager Quests => QuestManager.Instance;
    /// <summary>
    /// Tests change the returned quest's fields and read them back through later calls, so they
    /// expect the same object for the same id.
    /// </summary>
    static QuestData Quest(int id) => Quests.RequestQuest(id);
    static string Said => Text("DialogueText");
    /// <summary>
    /// Uses activeSelf, so this follows the chat panel's own flag and not whether its parents are
    /// active.
    /// </summary>
    static bool Chatting => Find("ChatPanel").activeSelf;

    [Fact]
    public void Q1_ConversationBranchesOnChoicesRunsTheirEventsAndCloses()
    {
        // Completing quest 1 first makes the elder open with the after-completion line, whose
        // three choices are tested here.
        Quests.CompleteQuest(Quest(1));
        Give(100);
        Play("enter ChatNPC HeroKnight", "E");
        Assert.True(Chatting);
        Assert.Equal("Elder", Text("NpcName"));
        Assert.Equal("The fields are safe again. Anything else?", Said);
        Assert.Equal(3, Find("Choices").transform.childCount);
        Play("Space");   // choices wait for a click
        Assert.True(Chatting);

        // The first choice is the trade. It takes the one item 100 given above and adds one item
        // 1.
        Play("click Choices/ChoiceButton(Clone)");
        Assert.Equal("A fair trade.", Said);
        Assert.Equal(0, Count(100));
        Assert.Equal(1, Count(1));
        Play("Space");
        Assert.False(Chatting);

        // The index [1] picks the second choice, whose event accepts quest 2.
        Play("E", "click Choices/ChoiceButton(Clone)[1]");
        Assert.Equal("Skeletons patrol the east. Defeat one for me.", Said);
        Assert.Contains(Quest(2), Quests.activeQuests);
        Play("Escape");
        Assert.False(Chatting);
    }

    [Fact]
    public void Q2_QuestOfferDeclinesOrAcceptsToTheirNodes()
    {
        Play("enter ChatNPC HeroKnight", "E");
        Assert.Equal("Slimes are eating our fields, traveler.", Said);
        // The first Space moves past the greeting. The second reaches the offer node, which then
        // ignores Space.
        Play("Space", "Space");   // the offer waits for accept or decline
        Assert.True(Find("QuestPrompt").activeSelf);
        Play("click Decline");
        Assert.Equal("Come back if you change your mind.", Said);
        Assert.False(Quest(1).isAccepted);

        // Space closes the decline node, E reopens the chat, Space reaches the offer again, and
        // this time it is accepted.
        Play("Space", "E", "Space", "click Accept");
        Assert.Equal("Thank you! Take this potion for the road.", Said);
        Assert.True(Quest(1).isAccepted);
        Assert.Contains(Quest(1), Quests.activeQuests);
        // The accept node's event hands over the potion as item 1.
        Assert.Equal(1, Count(1));
        Play("Space", "E");
        Assert.Equal("Kill a slime and bring me a Slime Jelly.", Said);
    }

    [Fact]
    public void Q3_KillTalkAndJellyThenTurnInPaysAndCompletes()
    {
        Quests.AcceptQuestData(Quest(1));
        // With attack power 100 one hit kills. The kill is counted on the hit, before the death
        // animation finishes.
        Stats.attackPower = 100;
        Play("enter HeroKnight/Player_attackHitbox Slime");
        Assert.Equal(1, Quest(1).killTargets[0].currentKill);
        Play("wait 2");   // the death animation, then the slime drops its jelly
        FieldItems jelly = Object.FindObjectsOfType<FieldItems>().Last();
        Assert.Equal(100, jelly.item.id);
        Play("enter HeroKnight FieldItem(Clone)[50]");
        Assert.Equal(1, Count(100));
        // Runes are kept as a string, so the before and after values are parsed to compare them.
        string runes = Stats.rune;

        // A single talk completes the talk target, finishes the quest, removes the jelly, gives
        // the sword and pays 300 runes.
        Play("enter ChatNPC HeroKnight", "E");
        Assert.True(Quest(1).talkTargets[0].isCompleted);
        Assert.True(Quest(1).isCompleted);
        Assert.DoesNotContain(Quest(1), Quests.activeQuests);
        Assert.Equal(0, Count(100));
        Assert.Equal(1, Count(5));
        Assert.Equal(5f, Inventory.instance.items.Find(i => i.item.id == 5).item.bonusAttack);   // the sword's own bonus
        Assert.Equal(int.Parse(runes) + 300, int.Parse(Stats.rune));
        Assert.Equal("The fields are safe again. Anything else?", Said);
    }

    [Fact]
    public void Q4_QuestLogListsActiveQuestsShowsDetailAndPays()
    {
        Quests.AcceptQuestData(Quest(1));
        Quests.AcceptQuestData(Quest(2));
        Play("Y");
        Assert.True(Find("QuestPanel").activeSelf);
        Assert.Equal(new[] { "[1] Slime Hunt", "[2] Skeleton Patrol" },
            Find("Slots").GetComponentsInChildren<TMPro.TMP_Text>().Select(t => t.text));

        Play("click Slots/QuestSlot(Clone)");
        Assert.Equal("[1] Slime Hunt", Text("Title"));
        // Conditions are listed in the order talk, kill, item, with counts shown as
        // current/required.
        Assert.Equal("- Elder와 대화 (미완료)\n- Slime 0/1 처치\n- Slime Jelly 0/1 수집", Text("Conditions"));
        Assert.Equal("룬: 300\n- Iron Sword x1", Text("Rewards"));
        Assert.Equal("진행 중", Text("ActionText"));
        // The action button stays disabled while the quest is incomplete.
        Assert.False(Get<UnityEngine.UI.Button>("ActionButton").interactable);

        Stats.attackPower = 100;
        // The skeleton kill is quest 2's only condition, so its slot then shows it ready to turn
        // in.
        Play("enter HeroKnight/Player_attackHitbox Skeleton", "click Slots/QuestSlot(Clone)[1]");
        Assert.Equal("- Skeleton 1/1 처치", Text("Conditions"));
        Assert.Equal("완료", Text("ActionText"));
        string runes = Stats.rune;
        Play("click ActionButton");
        Assert.True(Quest(2).isCompleted);
        // Turning in quest 2 pays 100 runes and one item 1.
        Assert.Equal(int.Parse(runes) + 100, int.Parse(Stats.rune));
        Assert.Equal(1, Count(1));
        Assert.Equal("완료됨", Text("ActionText"));

        Play("Y");
        Assert.False(Find("QuestPanel").activeSelf);
    }

    [Fact]
    public void ChatNPC_PicksTurnInThenInProgressThenOfferThenAfterCompletionThenDefault()
    {
        // Builds a one-node dialogue, so each branch can be told apart by its first line.
        Dialogue Line(string text) => new Dialogue { nodes = { new DialogueNode { npcDialogue = text } } };
        Get<ChatNPC>("ChatNPC").questDialogues.Add(new ChatNPC.QuestDialogueSet
            { questId = 2, dialogueBefore = Line("offer 2"), dialogueInProgress = Line("doing 2"), dialogueAfterCompletion = Line("done 2") });
        QuestData q1 = Quest(1), q2 = Quest(2);
        // Opens the chat, reads the first line, then closes it so the next Talk starts fresh.
        string Talk()
        {
            Play("E");
            string said = Said;
            ChatUI.Instance.CloseChat();
            return said;
        }
        Play("enter ChatNPC HeroKnight");
        // A prerequisite id the test never completes blocks both offers, so the default greeting
        // shows.
        q1.prerequisiteQuestId = q2.prerequisiteQuestId = 9;
        Assert.Equal("Hello, traveler.", Talk());
        q1.prerequisiteQuestId = 0;
        Assert.Equal("Slimes are eating our fields, traveler.", Talk());
        Quests.AcceptQuestData(q1);
        q2.prerequisiteQuestId = 0;
        Assert.Equal("Kill a slime and bring me a Slime Jelly.", Talk());   // before the offer of quest 2
        // The kill and the held jelly are set up here. The talk target is completed by the Talk
        // call itself.
        Quests.NotifyKill("Slime");
        Give(100);
        Assert.Equal("The fields are safe again. Anything else?", Talk());   // turned in, before "in progress"
        Assert.True(q1.isCompleted);
        Assert.Equal("offer 2", Talk());   // before quest 1's after-completion
        Quests.AcceptQuestData(q2);
        Assert.Equal("doing 2", Talk());
        Quests.CompleteQuest(q2);
        // Quest 2's set is added after quest 1's, so its after-completion line is chosen.
        Assert.Equal("done 2", Talk());   // the last completed set of the list
    }

    [Fact]
    public void QuestData_IsCompleteNeedsEveryTalkKillAndHeldItem()
    {
        QuestData q = Quest(1);
        // Raising the count to 2 means one held jelly is not enough.
        q.itemTargets[0].itemCount = 2;
        q.talkTargets[0].isCompleted = true;
        q.killTargets[0].currentKill = 1;
        Give(100);
        Assert.False(q.IsComplete(Inventory.instance));   // one jelly of two
        Give(100);
        Assert.True(q.IsComplete(Inventory.instance));
        // Each condition is undone in turn to show it alone blocks completion.
        q.killTargets[0].currentKill = 0;
        Assert.False(q.IsComplete(Inventory.instance));
        q.killTargets[0].currentKill = 1;
        q.talkTargets[0].isCompleted = false;
        Assert.False(q.IsComplete(Inventory.instance));
    }
}
