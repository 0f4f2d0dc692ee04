using UnityEngine;

/// <summary>
/// On the player: touching a Coordinate portal moves the player to its teleportPosition and loads
/// its scene; a portal already used (onetime) does nothing.
/// </summary>
public class TeleportMap : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D other)
    {
        Coordinate portal = other.GetComponent<Coordinate>();
        if (portal == null || portal.onetime) return;

        transform.position = portal.teleportPosition;
        Debug.Log($"[TeleportMap] {portal.LoadScene}(으)로 이동: {portal.teleportPosition}");
        portal.load();
    }
}
