/*
 * Describes a quest as serializable data: its talk, kill and item goals, rewards, prerequisite,
 * turn-in settings, and accepted and completed flags. IsComplete checks all three kinds of goal
 * against the goal records and the inventory; QuestManager updates the talk and kill records.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class TalkTarget
{
    public string npcCode;
    public bool isCompleted;
}

[System.Serializable]
public class KillTarget
{
    public string enemyCode;
    public int killCount;
    /// <summary>
    /// Raised by QuestManager.NotifyKill and held at killCount at most.
    /// </summary>
    public int currentKill;
}

[System.Serializable]
public class ItemTarget
{
    public int itemId;
    public int itemCount;
}

[System.Serializable]
public class RewardItem
{
    public int itemId;
    public int count;
}

[System.Serializable]
public class QuestData
{
    [Header("기본 정보")]
    public int questId;
    public string questName;
    [TextArea]
    public string questDescription;
    [Tooltip("선행 퀘스트 ID. 0이면 없음")]
    public int prerequisiteQuestId;

    [Header("납품")]
    public bool requiresTurnIn;
    [Tooltip("보고할 NPC의 npcCode")]
    public string turnInNpcCode;

    [Header("목표")]
    public List<TalkTarget> talkTargets = new List<TalkTarget>();
    public List<KillTarget> killTargets = new List<KillTarget>();
    public List<ItemTarget> itemTargets = new List<ItemTarget>();

    [Header("보상")]
    public int runeReward;
    public List<RewardItem> rewardItems = new List<RewardItem>();

    [Header("상태")]
    public bool isAccepted;
    public bool isCompleted;

    // 대화, 처치 목표를 모두 채우고 인벤토리에 납품 아이템을 모두 가지고 있으면 true
    public bool IsComplete(Inventory inventory)
    {
        // All returns true on an empty list, so a kind of goal the quest lacks always passes. An
        // item goal adds up the counts of every inventory entry with that id; for example, entries
        // of 2 and 3 meet an itemCount of 5. Items are only counted here, not removed.
        return talkTargets.All(t => t.isCompleted)
            && killTargets.All(k => k.currentKill >= k.killCount)
            && itemTargets.All(it => inventory.items.Where(i => i.item.id == it.itemId).Sum(i => i.count) >= it.itemCount);
    }
}
