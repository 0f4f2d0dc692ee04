/*
 * Defines the serializable data for the conversation graph that ChatUI walks. A Dialogue holds
 * nodes that are found by nodeId, and each node leads on through its choices or its
 * directNextNodeId. Events attached to nodes or to choices change quests and the inventory.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DialogueEvent
{
    public DialogueEventType eventType;

    [Tooltip("이벤트가 퀘스트일 경우, QuestManager에 있는 퀘스트 ID")]
    public int questId;
    [Tooltip("이벤트가 아이템일 경우, 아이템 ID와 개수")]
    public int itemId;
    public int itemCount;

    [Tooltip("ProposeQuest 이벤트에서 '수락'했을 때 다음으로 연결될 노드 ID. -1이면 대화 종료.")]
    public int onAcceptNextNodeId = -1;
    [Tooltip("ProposeQuest 이벤트에서 '거절'했을 때 다음으로 연결될 노드 ID. -1이면 대화 종료.")]
    public int onDeclineNextNodeId = -1;
}

[System.Serializable]
public class PlayerChoice
{
    [Tooltip("플레이어에게 보여질 선택지 문구")]
    public string choiceText;

    [Tooltip("이 선택지를 골랐을 때 다음에 연결될 대화 노드의 ID")]
    public int nextNodeId;

    [Tooltip("이 선택지를 골랐을 때 실행될 이벤트 목록입니다.")]
    public List<DialogueEvent> eventsOnSelect = new List<DialogueEvent>();
}

[System.Serializable]
public class DialogueNode
{
    [Tooltip("이 노드의 고유 ID")]
    public int nodeId;

    [Tooltip("NPC의 대사")]
    [TextArea]
    public string npcDialogue;

    [Tooltip("이 대사가 끝난 후 보여줄 플레이어 선택지 목록")]
    public List<PlayerChoice> choices = new List<PlayerChoice>();

    [Tooltip("선택지 없이 다음으로 바로 넘어갈 경우, 연결될 노드의 ID. -1이면 대화 종료.")]
    public int directNextNodeId = -1;

    [Tooltip("이 대사가 출력된 직후 실행될 이벤트 목록입니다.")]
    public List<DialogueEvent> eventsOnDisplay = new List<DialogueEvent>();
}

[System.Serializable]
public class Dialogue
{
    [Tooltip("대화가 시작될 노드의 ID")]
    public int startNodeId;
    public List<DialogueNode> nodes = new List<DialogueNode>();
}

/// <summary>
/// Unity stores enum fields as their integer values, so reordering these entries changes the
/// meaning of events that are already saved.
/// </summary>
public enum DialogueEventType
{
    ProposeQuest, // 퀘스트 제안 (수락/거절 창)
    AcceptQuest,  // 퀘스트 바로 수락
    TakeItem,     // 아이템 회수
    GiveItem      // 아이템 지급
}
