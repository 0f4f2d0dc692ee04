/*
 * Shows the player's quests in a panel that the Y key opens and closes, and lets the player accept
 * a quest or claim its rewards. Opening the panel rebuilds one button per quest from
 * QuestManager's active list. Clicking a button fills the detail view: talk, kill and item
 * conditions (item counts are read live from Inventory), the rewards, and an action button. The
 * button's state depends on the quest state. Claiming adds the rune reward to the player's
 * StatData, puts copies of each reward item into Inventory, notifies QuestManager and redraws the
 * detail view. currentQuest is the state these steps share.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System.Linq;

public class QuestUI : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last QuestUI to wake is the one other code reaches.
    /// </summary>
    public static QuestUI Instance;

    public GameObject selfPanel;
    public GameObject questSlotPrefab;
    public Transform slotParent;
    public TextMeshProUGUI questTitleText;
    public TextMeshProUGUI questDescription;
    public TextMeshProUGUI targetCondition;
    public TextMeshProUGUI rewardText;
    public Button questActionButton;
    public TextMeshProUGUI actionText;

    /// <summary>
    /// Set only by ShowQuestDetail. The button listeners read this field when clicked, not when
    /// they are registered, so they act on whichever quest is shown at that moment.
    /// </summary>
    private QuestData currentQuest;

    private void Awake()
    {
        Instance = this;
        // The panel starts hidden, so the first Y press opens it and builds the list.
        selfPanel?.SetActive(false);
    }
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Y))
        {
            selfPanel.SetActive(!selfPanel.activeSelf);
            if (selfPanel.activeSelf)
            {
                // The list is rebuilt only when the panel opens, so quests added while it is open
                // appear on the next open.
                ShowQuestList(QuestManager.Instance.activeQuests);
            }
        }
    }

    public void ShowQuestList(List<QuestData> quests)
    {
        // Destroy is deferred to the end of the frame, so removing children inside this loop does
        // not disturb the enumeration.
        foreach (Transform child in slotParent)
            Destroy(child.gameObject);

        foreach (QuestData quest in quests)
        {
            GameObject slot = Instantiate(questSlotPrefab, slotParent);
            var text = slot.GetComponentInChildren<TextMeshProUGUI>();
            text.text = $"[{quest.questId}] {quest.questName}";

            Button btn = slot.GetComponent<Button>();
            // The foreach variable is fresh on each pass, so each button keeps its own quest.
            btn.onClick.AddListener(() => ShowQuestDetail(quest));
        }
    }

    public void ShowQuestDetail(QuestData quest)
    {
        currentQuest = quest;
        questTitleText.text = $"[{quest.questId}] {quest.questName}";
        questDescription.text = quest.questDescription;

        // 조건 리스트
        string cond = "";

        // Conditions are listed as talk, then kill, then item targets, one line each with a
        // trailing newline.
        foreach (var talk in quest.talkTargets)
            cond += $"- {talk.npcCode}와 대화 ({(talk.isCompleted ? "완료" : "미완료")})\n";

        foreach (var kill in quest.killTargets)
            cond += $"- {kill.enemyCode} {kill.currentKill}/{kill.killCount} 처치\n";

        foreach (var item in quest.itemTargets)
        {
            var itemInfo = ItemDatabase.instance.itemDB.FirstOrDefault(i => i.id == item.itemId);
            // Uses the first inventory entry with this id, or 0 if there is none. For example,
            // holding 3 of an item the quest needs 5 of shows 3/5. An unknown id leaves the name
            // blank.
            int count = Inventory.instance.items.FirstOrDefault(i => i.item.id == item.itemId)?.count ?? 0;
            cond += $"- {itemInfo?.itemName} {count}/{item.itemCount} 수집\n";
        }
        // Trim drops the final newline. With no targets the text is empty.
        targetCondition.text = cond.Trim();


        // 보상
        string reward = $"룬: {quest.runeReward}";
        foreach (var r in quest.rewardItems)
        {
            var item = ItemDatabase.instance.itemDB.FirstOrDefault(x => x.id == r.itemId);
            reward += $"\n- {item?.itemName} x{r.count}";
        }

        rewardText.text = reward;
        UpdateActionButton();
    }

    /// <summary>
    /// The checks run in a fixed order. A finished quest never offers accept, and IsComplete is
    /// only asked of accepted quests.
    /// </summary>
    private void UpdateActionButton()
    {
        if (currentQuest.isCompleted)
        {
            actionText.text = "완료됨";
            questActionButton.interactable = false;
            questActionButton.GetComponent<Image>().color = Color.gray;
        }
        else if (!currentQuest.isAccepted)
        {
            actionText.text = "수락";
            questActionButton.interactable = true;
            questActionButton.GetComponent<Image>().color = Color.green;
            // Clearing first keeps repeated calls from stacking listeners, which would make one
            // click run the action several times.
            questActionButton.onClick.RemoveAllListeners();
            questActionButton.onClick.AddListener(() =>
            {
                currentQuest.isAccepted = true;
                QuestManager.Instance.AcceptQuestData(currentQuest);
                // Re-evaluates the quest so the button moves straight on to its next state.
                UpdateActionButton();
            });
        }
        else if (!currentQuest.IsComplete(Inventory.instance))
        {
            actionText.text = "진행 중";
            // The disabled states leave the old listener attached. Setting interactable to false
            // is what keeps it from firing.
            questActionButton.interactable = false;
            questActionButton.GetComponent<Image>().color = Color.gray;
        }
        else if (currentQuest.requiresTurnIn)
        {
            actionText.text = "NPC에게 보고";
            // Quests that need a turn-in are never completed from this panel. The button stays
            // disabled.
            questActionButton.interactable = false;
            questActionButton.GetComponent<Image>().color = Color.yellow;
        }
        else
        {
            actionText.text = "완료";
            questActionButton.interactable = true;
            questActionButton.GetComponent<Image>().color = Color.green;

            questActionButton.onClick.RemoveAllListeners();
            questActionButton.onClick.AddListener(() =>
            {
                CompleteQuest(currentQuest);
            });
        }
    }

    private void CompleteQuest(QuestData quest)
    {
        // 보상 지급 (룬)
        var stat = GameObject.FindWithTag("Player")?.GetComponent<HeroKnight>()?.statData;
        // Rune is stored as a decimal string, so it is parsed, added to and written back. For
        // example, "1500" plus 200 becomes "1700". If no player is found, no rune is granted, but
        // the items below still are.
        if (stat != null) stat.rune = (System.Numerics.BigInteger.Parse(stat.rune) + quest.runeReward).ToString();

        // 보상 아이템 지급
        foreach (var reward in quest.rewardItems)
        {
            // Reward entries whose id is not in the database are skipped.
            var item = ItemDatabase.instance.itemDB.Find(i => i.id == reward.itemId);
            if (item != null)
            {
                // Adds one item per unit: a count of 3 means three AddItem calls. Each call gets a
                // fresh Item copied from the database entry, with originData pointing back to that
                // entry.
                for (int i = 0; i < reward.count; i++)
                {
                    Inventory.instance.AddItem(new Item
                    {
                        id = item.id,
                        itemType = item.itemType,
                        itemName = item.itemName,
                        itemImage = item.itemImage,
                        description = item.description,
                        price = item.price,
                        equipType = item.equipType,
                        bonusMaxHp = item.bonusMaxHp,
                        bonusAttack = item.bonusAttack,
                        bonusDefense = item.bonusDefense,
                        bonusHpPercent = item.bonusHpPercent,
                        bonusAtkPercent = item.bonusAtkPercent,
                        bonusDefPercent = item.bonusDefPercent,
                        bonusCritRate = item.bonusCritRate,
                        bonusCritDmg = item.bonusCritDmg,
                        originData = item
                    });
                }
            }
        }

        // QuestManager is told only after the rewards are granted. The refresh then redraws the
        // button for the new quest state.
        QuestManager.Instance.CompleteQuest(quest);
        Debug.Log($"[퀘스트] '{quest.questName}' 완료 보상 지급");
        RefreshCurrentQuest();
    }

    public void RefreshCurrentQuest()
    {
        // Does nothing until a quest has been selected.
        if (currentQuest != null)
            ShowQuestDetail(currentQuest);
    }
}
