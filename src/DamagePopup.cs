/*
 * Shows a floating damage number that rises, fades and removes itself. Create loads the prefab
 * from Resources, instantiates it and calls Setup, and Update then animates the values that Setup
 * sets.
 */
using UnityEngine;
using TMPro;

public class DamagePopup : MonoBehaviour
{
    private TextMeshPro textMesh;
    private Color textColor;
    private float moveYSpeed = 2f;
    private float disappearTimer;

    public static void Create(Vector3 position, float damageAmount, bool isCritical)
    {
        GameObject prefab = Resources.Load<GameObject>("DamagePopup");
        if (prefab == null)
        {
            Debug.LogError("Resources 폴더에 DamagePopup 프리팹이 없습니다!");
            return;
        }
        GameObject popUp = Object.Instantiate(prefab, position, Quaternion.identity);
        popUp.GetComponent<DamagePopup>().Setup(damageAmount, isCritical);
    }

    void Awake()
    {
        textMesh = GetComponent<TextMeshPro>();
    }

    public void Setup(float damageAmount, bool isCritical)
    {
        // F0 rounds to a whole number, so 12.6 shows as 13.
        textMesh.text = damageAmount.ToString("F0");
        if (isCritical)
        {
            textMesh.fontSize = 6;
            textMesh.color = Color.red;
        }
        else
        {
            textMesh.fontSize = 4;
            textMesh.color = Color.yellow;
        }
        // A separate copy of the color is kept so that Update can lower its alpha and write it
        // back each frame.
        textColor = textMesh.color;
        disappearTimer = .5f;
    }

    void Update()
    {
        transform.position += new Vector3(0, moveYSpeed) * Time.deltaTime;

        // The number stays fully opaque for 0.5 seconds, then its alpha falls by 3 per second, so
        // a popup starting at alpha 1 is gone after about 0.83 seconds.
        disappearTimer -= Time.deltaTime;
        if (disappearTimer < 0)
        {
            float disappearSpeed = 3f;
            textColor.a -= disappearSpeed * Time.deltaTime;
            textMesh.color = textColor;
            if (textColor.a < 0)
            {
                Destroy(gameObject);
            }
        }
    }
}
