using UnityEngine;
using UnityEngine.EventSystems;

public class DraggableUIHandle : MonoBehaviour, IDragHandler
{
    // 부모 UI의 RectTransform을 직접 참조합니다.
    [SerializeField]
    private RectTransform targetToMove;

    void Awake()
    {
        // 만약 인스펙터에서 targetToMove를 지정하지 않았다면, 스크립트가 붙은 오브젝트의 부모를 자동으로 찾습니다.
        if (targetToMove == null)
        {
            // Needs a parent with a RectTransform, or dragging fails with an error.
            targetToMove = transform.parent.GetComponent<RectTransform>();
        }
    }
    
    // 드래그하는 동안 계속 호출되는 함수
    public void OnDrag(PointerEventData eventData)
    {
        // 마우스가 움직인 양(eventData.delta)만큼 부모 UI의 위치를 이동시킵니다.
        targetToMove.anchoredPosition += eventData.delta;
    }
}
