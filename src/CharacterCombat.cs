using Cinemachine;
using System.Numerics;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UIElements;
using UnityEngine.UIElements.Experimental;

/// <summary>
/// Holds the stat data for this character; a field initializer builds one when no asset is assigned
/// in the inspector.
/// </summary>
public class CharacterCombat : MonoBehaviour
{
    // 스탯 데이터를 CreateAssetMenu를 통해 생성했으면 인스펙터에서 할당
    // 없으면 아래 코드로 런타임 생성
    public StatData statData = new StatData();
}
