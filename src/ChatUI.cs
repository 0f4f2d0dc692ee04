/*
 * Runs one on-screen conversation as a walk through a Dialogue's nodes, keeping the current
 * dialogue and node as shared state between keyboard input, buttons and events. OpenChat shows the
 * panel and enters the start node. DisplayNode looks a node up by id, clears the old buttons and
 * quest prompt, then runs the node's display events. If those events put up a quest prompt, its
 * accept or decline button picks the next node. Otherwise choice buttons appear, or with no
 * choices Space follows directNextNodeId. A next id of -1 or an unknown id ends the chat through
 * CloseChat, and Escape closes it at any time.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ChatUI : MonoBehaviour
{
    /// <summary>
    /// Set by the first ChatUI to wake; any later one destroys its own game object, so one instance
    /// serves all callers.
    /// </summary>
    public static ChatUI Instance;

    [Header("기본 UI")]
    public GameObject chatPanel;
    public TMP_Text npcNameText;
    public TMP_Text dialogueText;

    [Header("선택지 UI (동적 생성)")]
    public Transform choiceParent;
    public GameObject choiceButtonPrefab;

    [Header("퀘스트 제안 UI (이벤트용)")]
    public GameObject questPromptPanel;
    public Button acceptButton;
    public Button declineButton;

    /// <summary>
    /// Both are null whenever the chat is closed, and Update's Space handling relies on currentNode
    /// being null then.
    /// </summary>
    private Dialogue currentDialogue;
    private DialogueNode currentNode;

    void Awake()
    {
        if (Instance == null) { Instance = this; }
        else { Destroy(gameObject); }
        chatPanel.SetActive(false);
    }

    void Update()
    {
        // Space only advances nodes without choices and without a shown quest prompt; those wait
        // for a button.
        if (chatPanel.activeSelf && currentNode != null && currentNode.choices.Count == 0 && !questPromptPanel.activeSelf && Input.GetKeyDown(KeyCode.Space))
        {
            if (currentNode.directNextNodeId != -1) { DisplayNode(currentNode.directNextNodeId); }
            else { CloseChat(); }
        }
        // Escape is checked on its own, so it closes the chat even while choices or a quest prompt
        // are waiting.
        if (chatPanel.activeSelf && Input.GetKeyDown(KeyCode.Escape)) { CloseChat(); }
    }

    public void OpenChat(Dialogue dialogue, string npc_name)
    {
        // A null dialogue or one with no nodes leaves the panel and the current state unchanged.
        if (dialogue == null || dialogue.nodes.Count == 0)
        {
            Debug.LogWarning("실행할 Dialogue 데이터가 없습니다.");
            return;
        }
        currentDialogue = dialogue;
        npcNameText.text = npc_name;
        chatPanel.SetActive(true);
        DisplayNode(currentDialogue.startNodeId);
    }

    private void DisplayNode(int nodeId)
    {
        // Nodes are found by id rather than list index; if two nodes share an id, the first in the
        // list wins.
        currentNode = currentDialogue.nodes.FirstOrDefault(node => node.nodeId == nodeId);
        if (currentNode == null)
        {
            Debug.LogError($"ID {nodeId}를 가진 DialogueNode를 찾을 수 없습니다. 대화를 종료합니다.");
            CloseChat();
            return;
        }

        dialogueText.text = currentNode.npcDialogue;

        // The previous node's buttons and prompt are cleared before the new node's events run, so
        // nothing from it stays clickable.
        foreach (Transform child in choiceParent) { Destroy(child.gameObject); }
        choiceParent.gameObject.SetActive(false);
        questPromptPanel.SetActive(false);

        // Choice buttons are built only when no quest prompt went up, so a node with both shows
        // just the prompt.
        if (!ExecuteEvents(currentNode.eventsOnDisplay) && currentNode.choices.Count > 0)
        {
            DisplayChoices(currentNode.choices);
        }
    }

    /// <summary>
    /// Every event runs in order, even after a prompt is shown. The result is true only when a
    /// ProposeQuest event opened the prompt; a proposal for a quest already accepted or completed
    /// is skipped and does not count.
    /// </summary>
    private bool ExecuteEvents(List<DialogueEvent> events)
    {
        bool questPromptShown = false;
        if (events == null || events.Count == 0) return false;

        foreach (var ev in events)
        {
            switch (ev.eventType)
            {
                case DialogueEventType.ProposeQuest:
                    QuestData proposedQuest = QuestManager.Instance.RequestQuest(ev.questId);
                    if (proposedQuest != null && !proposedQuest.isAccepted && !proposedQuest.isCompleted)
                    {
                        ShowQuestPrompt(proposedQuest, ev);
                        questPromptShown = true;
                    }
                    break;
                case DialogueEventType.AcceptQuest:
                    QuestData quest = QuestManager.Instance.RequestQuest(ev.questId);
                    if (quest != null && !quest.isAccepted)
                    {
                        QuestManager.Instance.AcceptQuestData(quest);
                    }
                    break;
                // 아이템 회수
                case DialogueEventType.TakeItem:
                    Inventory.instance.RemoveItem(ev.itemId, ev.itemCount);
                    break;
                case DialogueEventType.GiveItem:
                    Item itemTemplateToGive = ItemDatabase.instance.itemDB.FirstOrDefault(i => i.id == ev.itemId);
                    if (itemTemplateToGive != null)
                    {
                        // Each unit is its own Item copy with originData pointing at the template,
                        // so a count of 3 adds three items and a count of 0 adds none. An unknown
                        // id adds nothing.
                        for (int i = 0; i < ev.itemCount; i++)
                        {
                            var itemToAdd = new Item
                            {
                                id = itemTemplateToGive.id, itemType = itemTemplateToGive.itemType, itemName = itemTemplateToGive.itemName,
                                equipType = itemTemplateToGive.equipType, itemImage = itemTemplateToGive.itemImage, description = itemTemplateToGive.description, price = itemTemplateToGive.price,
                                bonusMaxHp = itemTemplateToGive.bonusMaxHp, bonusAttack = itemTemplateToGive.bonusAttack, bonusDefense = itemTemplateToGive.bonusDefense,
                                bonusHpPercent = itemTemplateToGive.bonusHpPercent, bonusAtkPercent = itemTemplateToGive.bonusAtkPercent,
                                bonusDefPercent = itemTemplateToGive.bonusDefPercent, bonusCritRate = itemTemplateToGive.bonusCritRate,
                                bonusCritDmg = itemTemplateToGive.bonusCritDmg, originData = itemTemplateToGive
                            };
                            Inventory.instance.AddItem(itemToAdd);
                        }
                    }
                    break;
            }
        }
        return questPromptShown;
    }

    private void DisplayChoices(List<PlayerChoice> choices)
    {
        choiceParent.gameObject.SetActive(true);
        foreach (var choice in choices)
        {
            GameObject buttonGO = Instantiate(choiceButtonPrefab, choiceParent);
            buttonGO.GetComponentInChildren<TMP_Text>().text = choice.choiceText;
            buttonGO.GetComponent<Button>().onClick.AddListener(() => {
                // If one of the choice's events opened a quest prompt, moving on waits for the
                // prompt's buttons instead of following nextNodeId.
                if (!ExecuteEvents(choice.eventsOnSelect))
                {
                    if (choice.nextNodeId != -1) { DisplayNode(choice.nextNodeId); }
                    else { CloseChat(); }
                }
            });
        }
    }

    private void ShowQuestPrompt(QuestData quest, DialogueEvent proposeEvent)
    {
        questPromptPanel.SetActive(true);
        // Listeners are replaced, not stacked. When several proposals show from one event list,
        // the last one's ids decide where accept and decline lead.
        acceptButton.onClick.RemoveAllListeners();
        acceptButton.onClick.AddListener(() => {
            QuestManager.Instance.AcceptQuestData(quest);
            if (proposeEvent.onAcceptNextNodeId != -1) { DisplayNode(proposeEvent.onAcceptNextNodeId); }
            else { CloseChat(); }
        });

        declineButton.onClick.RemoveAllListeners();
        declineButton.onClick.AddListener(() => {
            if (proposeEvent.onDeclineNextNodeId != -1) { DisplayNode(proposeEvent.onDeclineNextNodeId); }
            else { CloseChat(); }
        });
    }

    public void CloseChat()
    {
        chatPanel.SetActive(false);
        currentDialogue = null;
        currentNode = null;
    }
}
