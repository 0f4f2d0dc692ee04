/*
 * Keeps named circle or box zones placed relative to a monster and tests a player position against
 * them. Exact-name lookups use the first matching zone and return 0 or float.MaxValue when none
 * matches. The Detect and Attack checks match by substring instead and are true if any matching
 * zone holds the player. Selected objects draw every zone in its colour.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonsterArea : MonoBehaviour
{
    public List<DetectionRange> detectionRanges = new List<DetectionRange>();

    /// <summary>
    /// A missing name yields 0, so a distance compared against it falls outside the range.
    /// </summary>
    public float GetRangeByName(string name)
    {
        foreach (var range in detectionRanges)
        {
            if (range.name == name)
                return range.GetEffectiveRange();
        }
        return 0f;
    }

    public float GetDistanceToPlayer(string name, Vector2 selfPos, Vector2 playerPos)
    {
        foreach (var range in detectionRanges)
        {
            if (range.name == name)
                return range.GetDistanceTo(selfPos, playerPos);
        }
        // float.MaxValue for an unknown name puts the player beyond any range comparison.
        return float.MaxValue;
    }

    void OnDrawGizmosSelected()
    {
        foreach (var range in detectionRanges)
        {
            Gizmos.color = range.color;
            // Gizmos draw from the object's own transform, while the checks use the monster
            // position passed in.
            Vector3 center = transform.position + (Vector3)range.offset;

            if (range.detect == DetectionRange.detectType.Cirle)
            {
                Gizmos.DrawWireSphere(center, range.radius);
            }
            else if (range.detect == DetectionRange.detectType.Box)
            {
                Gizmos.DrawWireCube(center, range.boxSize);
            }
        }
    }

    public bool IsPlayerInDetectRange(Vector2 monsterPos, Vector2 playerPos)
    {
        return CheckRangeByName(monsterPos, playerPos, "Detect");
    }

    public bool IsPlayerInAttackRange(Vector2 monsterPos, Vector2 playerPos)
    {
        return CheckRangeByName(monsterPos, playerPos, "Attack");
    }

    public bool IsPlayerInAttackRange2(Vector2 monsterPos, Vector2 playerPos)
    {
        return CheckRangeByName(monsterPos, playerPos, "Attack2");
    }

    /// <summary>
    /// Substring matching means "Attack" also matches a zone named "Attack2", so
    /// IsPlayerInAttackRange is true inside either zone.
    /// </summary>
    private bool CheckRangeByName(Vector2 monsterPos, Vector2 playerPos, string keyword)
    {
        foreach (var range in detectionRanges)
        {
            if (!string.IsNullOrEmpty(range.name) && range.name.Contains(keyword))
            {
                Vector2 center = range.GetCenter(monsterPos);
                if (range.detect == DetectionRange.detectType.Cirle)
                {
                    if (Vector2.Distance(center, playerPos) <= range.radius)
                        return true;
                }
                else if (range.detect == DetectionRange.detectType.Box)
                {
                    // Edges are inclusive: with a 2×2 box centred at the origin, a player at (1,
                    // 1) counts as inside.
                    float left = center.x - range.boxSize.x / 2f;
                    float right = center.x + range.boxSize.x / 2f;
                    float top = center.y + range.boxSize.y / 2f;
                    float bottom = center.y - range.boxSize.y / 2f;

                    if (playerPos.x >= left && playerPos.x <= right &&
                        playerPos.y >= bottom && playerPos.y <= top)
                        return true;
                }
            }
        }

        return false;
    }

    [System.Serializable]
    public class DetectionRange
    {
        public string name = "New Range";
        public enum detectType { Cirle, Box }
        public detectType detect;
        public float radius = 1f;
        public Vector2 offset = Vector2.zero;
        public Vector2 boxSize = new Vector2(2f, 2f);
        public Color color = Color.white;

        public Vector2 GetCenter(Vector2 origin)
        {
            return origin + offset;
        }

        public bool Contains(Vector2 origin, Vector2 target)
        {
            Vector2 center = GetCenter(origin);
            if (detect == detectType.Cirle)
            {
                return Vector2.Distance(center, target) <= radius;
            }
            else // Box
            {
                Vector2 half = boxSize * 0.5f;
                // Rect takes its min corner and size, so subtracting half the size centres it.
                // Rect.Contains excludes the max edges, unlike the inline check above.
                Rect rect = new Rect(center - half, boxSize);
                return rect.Contains(target);
            }
        }

        public float GetDistanceTo(Vector2 origin, Vector2 target)
        {
            if (detect == detectType.Cirle)
            {
                return Vector2.Distance(GetCenter(origin), target);
            }
            else // Box
            {
                // Boxes give no graded distance: 0 inside, float.MaxValue outside.
                return Contains(origin, target) ? 0f : float.MaxValue;
            }
        }

        public float GetEffectiveRange()
        {
            // A box reports half its diagonal, from centre to corner, so the default 2×2 box gives
            // about 1.41.
            return detect == detectType.Cirle ? radius : boxSize.magnitude * 0.5f;
        }
    }
}
