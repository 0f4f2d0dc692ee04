using UnityEngine;

/// <summary>
/// This is attached to an animator state, and it writes one parameter when that state is entered
/// and, optionally, restores it when the state is exited.
/// </summary>
public class AnimatorParameterSetter : StateMachineBehaviour
{
    [Header("설정할 파라미터 이름과 값")]
    public string parameterName; // 설정할 파라미터 이름
    public ParameterType parameterType; // 파라미터 타입 선택

    public bool setOnEnter = true; // 상태 진입 시 설정
    [Header("값 설정")]
    public bool boolValue; // Bool 값
    public int intValue; // Int 값
    public float floatValue; // Float 값

    public bool resetOnExit = false; // 상태 해제 시 초기화
    public bool defaultBool; // 초기화 시 Bool 값
    public int defaultInt; // 초기화 시 Int 값
    public float defaultFloat; // 초기화 시 Float 값

    // 상태 진입 시 동작
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (setOnEnter)
        {
            SetParameter(animator, true);
        }
    }

    // 상태 해제 시 동작
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (resetOnExit)
        {
            SetParameter(animator, false);
        }
    }

    private void SetParameter(Animator animator, bool isEntering)
    {
        switch (parameterType)
        {
            case ParameterType.Bool:
                animator.SetBool(parameterName, isEntering ? boolValue : defaultBool);
                break;
            case ParameterType.Int:
                animator.SetInteger(parameterName, isEntering ? intValue : defaultInt);
                break;
            case ParameterType.Float:
                animator.SetFloat(parameterName, isEntering ? floatValue : defaultFloat);
                break;
            // Triggers have no default value to restore, so exiting the state does nothing for
            // them even when resetOnExit is set.
            case ParameterType.Trigger:
                if (isEntering)
                {
                    animator.SetTrigger(parameterName);
                }
                break;
        }
    }

    public enum ParameterType
    {
        Bool,
        Int,
        Float,
        Trigger
    }
}
