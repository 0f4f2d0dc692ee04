/*
 * Moves a top-down character by adding the horizontal and vertical input axes straight to its
 * position each frame, and plays a timed normal attack while the left mouse button is held.
 * Starting an attack clears canMove, which freezes both movement and further attacks until
 * Nomal_AttackDelay restores it and chooses the follow-up animator state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Player : MonoBehaviour
{
    [Header("이동속도 조절")]
    [SerializeField, Range(1f, 30f)] private float moveSpeed = 10f;
    bool canMove = true;
    private float moveX;
    private float moveY;
    public Animator anim;

    private SpriteRenderer spriter;

    // Start is called before the first frame update
    void Start()
    {
        if(anim == null)
            anim = GetComponent<Animator>();
        spriter = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        if (canMove == true) {
            // The step is axis × moveSpeed × deltaTime: at axis 1, speed 10 and 0.016 s per frame,
            // the character moves 0.16 units that frame.
            moveX = Input.GetAxis("Horizontal") * moveSpeed * Time.deltaTime;
            moveY = Input.GetAxis("Vertical") * moveSpeed * Time.deltaTime;

            // Only a nonzero horizontal step changes the flip, so the sprite keeps its last facing
            // while moving purely vertically or standing still.
            if (moveX != 0)
            {
                spriter.flipX = (moveX < 0);
            }

            bool isRun = (moveX != 0) || (moveY != 0);
            anim.SetBool("Run", isRun);

            transform.position = new Vector2(transform.position.x + moveX, transform.position.y + moveY);
        }

        // GetMouseButton is true on every frame the button is held, so holding it starts a new
        // attack each time the 0.425 s lock ends.
        if (Input.GetMouseButton(0) && canMove == true)
        {
            anim.SetBool("Normal_Attack", true);
            anim.SetInteger("StandAndMove", -1);
            canMove = false;
            StartCoroutine(Nomal_AttackDelay(0.425f));
        }

        // Escape quits on any frame, attacking or not.
        if (Input.GetKeyDown(KeyCode.Escape))
            Application.Quit();
    }

    IEnumerator Nomal_AttackDelay(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);

        canMove = true;

        // moveX and moveY are not recomputed while canMove is false, so this tests the step from
        // the frame the attack began, not current input.
        if (moveX != 0 || moveY != 0)
        {
            anim.SetInteger("StandAndMove", 1);
            anim.SetBool("Normal_Attack", false);
        }
        else
        {
            anim.SetInteger("StandAndMove", 0);
            anim.SetBool("Normal_Attack", false);
        }
    }
}
