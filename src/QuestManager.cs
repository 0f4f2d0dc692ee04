/*
 * Holds every quest and the subset that is accepted but unfinished, and moves quests between the
 * two lists. Accepting adds a quest to activeQuests once; completing sets its flag and removes it.
 * Kill and talk notifications only touch goal records in active quests, so progress before
 * acceptance or after completion is not counted.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuestManager : MonoBehaviour
{
    public static QuestManager Instance;

    [Tooltip("게임의 모든 퀘스트")]
    public List<QuestData> quests = new List<QuestData>();
    [Tooltip("수락했고 아직 완료하지 않은 퀘스트")]
    public List<QuestData> activeQuests = new List<QuestData>();

    private void Awake()
    {
        Instance = this;
    }

    // 없는 ID면 null
    public QuestData RequestQuest(int questId)
    {
        // If two quests share an id, the first one in the list wins.
        return quests.Find(q => q.questId == questId);
    }

    // QuestUI marks isAccepted before calling, so only the list membership decides whether to add.
    public void AcceptQuestData(QuestData quest)
    {
        quest.isAccepted = true;
        // The Contains check stops a second accept from adding the quest again, which would make
        // NotifyKill count each kill twice for it.
        if (!activeQuests.Contains(quest))
        {
            activeQuests.Add(quest);
            Debug.Log($"[퀘스트 수락] '{quest.questName}'");
        }
    }

    public void CompleteQuest(QuestData quest)
    {
        quest.isCompleted = true;
        // Remove does nothing for a quest that is not in the list, so completing a quest twice
        // only sets the flag again.
        activeQuests.Remove(quest);
        Debug.Log($"[퀘스트] '{quest.questName}' 완료 처리");
    }

    public bool IsQuestCompleted(int questId)
    {
        QuestData quest = RequestQuest(questId);
        return quest != null && quest.isCompleted;
    }

    // 진행 중인 퀘스트의 처치 목표 갱신 (목표 수를 넘지 않음)
    public void NotifyKill(string enemyCode)
    {
        foreach (var quest in activeQuests)
        {
            foreach (var kill in quest.killTargets)
            {
                // The currentKill < killCount check caps progress; at 3/3, further kills leave it
                // at 3. Several targets with the same code in one quest each advance.
                if (kill.enemyCode == enemyCode && kill.currentKill < kill.killCount)
                {
                    kill.currentKill++;
                    Debug.Log($"[퀘스트] '{quest.questName}' {enemyCode} {kill.currentKill}/{kill.killCount}");
                }
            }
        }
    }

    // 진행 중인 퀘스트의 대화 목표 완료
    public void NotifyTalk(string npcCode)
    {
        foreach (var quest in activeQuests)
        {
            foreach (var talk in quest.talkTargets)
            {
                if (talk.npcCode == npcCode && !talk.isCompleted)
                {
                    talk.isCompleted = true;
                    Debug.Log($"[퀘스트] '{quest.questName}' {npcCode}와 대화 완료");
                }
            }
        }
    }
}
