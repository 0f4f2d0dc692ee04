using UnityEngine;

/// <summary>
/// Projectile that moves along its parent's facing. It disappears if the parent turns around, after
/// 10 units of travel, or when the animation sets "end".
/// </summary>
public class Fireball : MonoBehaviour
{
    public float moveSpeed = 5f;
    private Animator animator;
    private Transform parentTransform;
    private float defaultX; // 초기 위치 저장
    private bool isHit = false;

    private Transform originalParent;
    private float initialDirectionX; // 발사 순간의 방향 저장

    void Start()
    {
        animator = GetComponent<Animator>();
        parentTransform = transform.parent;
        // Start runs only once, so defaultX stays the spawn offset for every reuse of the object.
        defaultX = transform.localPosition.x;
    }

    // 오브젝트가 다시 활성화될 때 방향을 저장
    void OnEnable()
    {
        if (transform.parent != null)
        {
            // The facing is captured on every activation, so a reused fireball follows the latest
            // shot direction.
            initialDirectionX = Mathf.Sign(transform.parent.localScale.x); // 방향 저장
        }
        isHit = false;
    }

    void Update()
    {
        // 이동 로직
        if (!isHit && parentTransform != null)
        {
            // 발사된 파이어볼에 저장된 방향과 현재 방향이 다르면 즉시 비활성화
            if (Mathf.Sign(parentTransform.localScale.x) != initialDirectionX)
            {
                Deactivate();
                return; // 이동 중단
            }

            float directionX = parentTransform.localScale.x > 0 ? 1f : -1f;
            transform.position += new Vector3(directionX * moveSpeed * Time.deltaTime, 0, 0);
        }

        // 일정 거리 이상 이동하면 연출 없이 비활성화
        if (Mathf.Abs(transform.localPosition.x - defaultX) > 10f)
        {
            Deactivate();
        }

        // 애니메이션 종료 후 비활성화
        if (animator.GetBool("end"))
        {
            Deactivate();
        }
    }

    // 충돌 감지
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            isHit = true;
            // Stopping movement lets the "boom" animation play in place. Deactivation then waits
            // for the "end" flag.
            animator.SetTrigger("boom");

        }
    }

    void Deactivate()
    {
        isHit = false;
        gameObject.SetActive(false);
        // The position resets after SetActive(false), ready for the next activation.
        transform.localPosition = new Vector3(defaultX, transform.localPosition.y, transform.localPosition.z); // 초기 위치 복원
    }
}
