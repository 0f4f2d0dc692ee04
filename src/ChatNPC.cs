using System.Collections.Generic;
using System.Numerics;
using UnityEngine;

/// <summary>
/// Picks one conversation per interaction, in fixed priority order: quest turn-in, quest in
/// progress, new quest offer, then the after-completion or default dialogue.
/// </summary>
public class ChatNPC : MonoBehaviour
{
    [Header("NPC 기본 정보")]
    [Tooltip("NPC의 이름입니다. 대화창에 표시됩니다.")]
    public string npcName;
    /// <summary>
    /// Must match a quest's turn-in code exactly, or turn-in never triggers for this NPC.
    /// </summary>
    [Tooltip("이 NPC의 고유 코드. 퀘스트 데이터의 Turn In Npc Code/Talk Target과 일치시켜야 합니다.")]
    public string npcCode;
    [Tooltip("플레이어가 상호작용 범위에 들어왔을 때 활성화할 UI 오브젝트입니다 (예: E 키 아이콘).")]
    public GameObject pressKeyIndicator;

    [Header("기본 대화")]
    [Tooltip("모든 퀘스트가 끝나거나, 조건이 맞지 않을 때 나올 기본 대화입니다.")]
    public Dialogue defaultDialogue;

    /// <summary>
    /// List order matters: the first matching entry wins for in-progress and offer dialogues, and
    /// the last completed entry wins for the after-completion dialogue.
    /// </summary>
    [Header("NPC가 관리할 퀘스트 목록")]
    [Tooltip("이 NPC와 관련된 모든 퀘스트를 등록하세요. 순서는 제안 우선순위가 됩니다.")]
    public List<QuestDialogueSet> questDialogues = new List<QuestDialogueSet>();
    
    [System.Serializable]
    public class QuestDialogueSet
    {
        [Tooltip("연결할 퀘스트의 ID")]
        public int questId;

        [Tooltip("이 퀘스트를 주기 전의 대화 (퀘스트를 제안함)")]
        public Dialogue dialogueBefore;
        [Tooltip("이 퀘스트를 진행 중일 때의 대화")]
        public Dialogue dialogueInProgress;
        [Tooltip("이 퀘스트를 완료한 후의 대화")]
        public Dialogue dialogueAfterCompletion;
    }
    
    // 플레이어가 상호작용 범위 안에 있는지 확인하는 변수
    private bool isPlayerInRange;

    /// <summary>
    /// A new conversation starts only while the panel is closed, so pressing E during a
    /// conversation does not restart it.
    /// </summary>
    void Update()
    {
        // 'E'키 & 플레이어가 범위 안에 있을 때
        if (isPlayerInRange && Input.GetKeyDown(KeyCode.E))
        {
            // 현재 대화창이 닫혀있을 때만 새로운 대화를 시작
            if (ChatUI.Instance != null && !ChatUI.Instance.chatPanel.activeSelf)
            {
                TriggerDialogue();
            }
        }
    }

    // 대화 시작 로직
    void TriggerDialogue()
    {
        // 1. (최우선) 완료된 퀘스트 납품 처리
        if (!string.IsNullOrEmpty(npcCode))
        {
            // Talk progress is reported before the turn-in check so that a talk objective finished
            // by this very conversation can be turned in at once.
            QuestManager.Instance.NotifyTalk(npcCode);
        }

        foreach (var quest in QuestManager.Instance.activeQuests)
        {
            // Only quests that need turn-in at this NPC and are complete against the current
            // inventory qualify; the first one found ends the interaction.
            if (quest.requiresTurnIn && quest.turnInNpcCode == npcCode && quest.IsComplete(Inventory.instance))
            {
                CompleteTurnInQuest(quest);
                // Returning here leaves the completion dialogue opened inside CompleteTurnInQuest
                // as the only conversation.
                return; // 납품 처리가 이 대화의 목적
            }
        }

        // 2. (현재 진행 중인 퀘스트 대화 - "아직 다 못 끝냈나?")
        foreach (var set in questDialogues)
        {
            // A null result means the id is not known to the quest manager, and that entry is
            // skipped.
            QuestData progressQuest = QuestManager.Instance.RequestQuest(set.questId);
            if (progressQuest != null && progressQuest.isAccepted && !progressQuest.isCompleted)
            {
                ChatUI.Instance.OpenChat(set.dialogueInProgress, npcName);
                return; // 진행 중인 퀘스트가 있으므로 이 대화가 최우선
            }
        }

        // 3. (신규 퀘스트 제안 대화 - "새로운 퀘스트가 있나?")
        foreach (var set in questDialogues)
        {
            QuestData newQuest = QuestManager.Instance.RequestQuest(set.questId);
            // 아직 수락/완료 전인 퀘스트
            if (newQuest != null && !newQuest.isAccepted && !newQuest.isCompleted)
            {
                // 선행 퀘스트가 있다면 완료되었는지 확인. 없다면 바로 통과.
                if (newQuest.prerequisiteQuestId == 0 || QuestManager.Instance.IsQuestCompleted(newQuest.prerequisiteQuestId))
                {
                    ChatUI.Instance.OpenChat(set.dialogueBefore, npcName);
                    return; // 새로운 퀘스트 제안이 있으므로 이 대화가 최우선
                }
            }
        }

        // 4. (완료 후 공용 대화 / 기본 대화)
        // 위에서 아무런 조건에도 해당하지 않았다면,
        // 마지막으로 완료한 퀘스트의 이야기를 보여주거나, 없다면 기본 대화를 띄웁니다.
        Dialogue dialogueToOpen = defaultDialogue;

        // 역순으로 순회하며 가장 최근에 완료한 퀘스트 찾기
        for (int i = questDialogues.Count - 1; i >= 0; i--)
        {
            var set = questDialogues[i];
            if (QuestManager.Instance.IsQuestCompleted(set.questId))
            {
                dialogueToOpen = set.dialogueAfterCompletion;
                break; // 마지막으로 완료한 퀘스트를 찾았으므로 즉시 중단
            }
        }
        
        ChatUI.Instance.OpenChat(dialogueToOpen, npcName);
    }
    
    /// <summary>
    /// Order: remove items, pay runes and items, mark complete, then show the dialogue; the quest
    /// is marked complete even when no player is found to pay.
    /// </summary>
    private void CompleteTurnInQuest(QuestData quest)
    {
        // 납품 아이템 회수
        foreach (var it in quest.itemTargets)
        {
            Inventory.instance.RemoveItem(it.itemId, it.itemCount);
        }
        
        // 보상 지급
        StatData stat = GameObject.FindWithTag("Player")?.GetComponent<HeroKnight>()?.statData;
        if (stat != null)
        {
            // Runes are kept as a decimal string and added with BigInteger so large totals do not
            // overflow, e.g. "900" plus 250 gives "1150". Parse throws if the string is not a
            // number.
            stat.rune = (BigInteger.Parse(stat.rune) + quest.runeReward).ToString();
        }
        foreach (var reward in quest.rewardItems)
        {
            // Reward ids missing from the database are skipped with no message.
            var rewardTemplate = ItemDatabase.instance.itemDB.Find(i => i.id == reward.itemId);
            if (rewardTemplate != null)
            {
                for (int i = 0; i < reward.count; i++)
                {
                    // Each unit is a separate copy, so count 3 adds three item objects, with the
                    // equipment fields as QuestUI copies them.
                    var rewardItem = new Item
                    {
                        id = rewardTemplate.id,
                        itemType = rewardTemplate.itemType,
                        itemName = rewardTemplate.itemName,
                        itemImage = rewardTemplate.itemImage,
                        description = rewardTemplate.description,
                        price = rewardTemplate.price,
                        equipType = rewardTemplate.equipType,
                        bonusMaxHp = rewardTemplate.bonusMaxHp,
                        bonusAttack = rewardTemplate.bonusAttack,
                        bonusDefense = rewardTemplate.bonusDefense,
                        bonusHpPercent = rewardTemplate.bonusHpPercent,
                        bonusAtkPercent = rewardTemplate.bonusAtkPercent,
                        bonusDefPercent = rewardTemplate.bonusDefPercent,
                        bonusCritRate = rewardTemplate.bonusCritRate,
                        bonusCritDmg = rewardTemplate.bonusCritDmg,
                        originData = rewardTemplate
                    };
                    Inventory.instance.AddItem(rewardItem);
                }
            }
        }

        // 퀘스트 완료 처리
        QuestManager.Instance.CompleteQuest(quest);
        Debug.Log($"[퀘스트 완료] '{quest.questName}' 아이템을 전달하고 퀘스트를 완료했습니다.");

        // 완료 후 대화 설정
        var completedDialogueSet = questDialogues.Find(set => set.questId == quest.questId);
        // If this NPC has no dialogue set for the quest, the turn-in shows no dialogue at all.
        if (completedDialogueSet != null)
        {
            // 납품 완료 후 바로 완료 대화를 보여줍니다.
            ChatUI.Instance.OpenChat(completedDialogueSet.dialogueAfterCompletion, npcName);
        }
    }

    // ===================================================
    //       상호작용 감지 로직
    // ===================================================
    void OnTriggerEnter2D(Collider2D other)
    {
        // Only objects tagged Player toggle the range flag and the key hint.
        if (other.CompareTag("Player"))
        {
            isPlayerInRange = true;
            if (pressKeyIndicator != null)
            {
                pressKeyIndicator.SetActive(true);
            }
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            isPlayerInRange = false;
            if (pressKeyIndicator != null)
            {
                pressKeyIndicator.SetActive(false);
            }
        }
    }
}
