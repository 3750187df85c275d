// Stand-in for the asset-store library SensorToolkit's RangeSensor2D: on a child of the UFO, it finds
// the active objects with an enabled Collider2D within range, leaving out its own UFO, and, where the
// prefab sets TagFilter, only those tags.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SensorToolkit
{
    public class RangeSensor2D : MonoBehaviour
    {
        public float SensorRange = 1;
        public string[] TagFilter;
        List<GameObject> detected = new();

        public void Pulse()
        {
            var root = transform;
            while (root.parent != null) root = root.parent;
            var own = root.All().ToHashSet();
            detected = FindObjectsOfType<Collider2D>()
                .Where(c => c.enabled && !own.Contains(c.transform) && (TagFilter == null || TagFilter.Contains(c.tag))
                    && Vector2.Distance(c.transform.position, transform.position) <= SensorRange)
                .Select(c => c.gameObject).Distinct().ToList();
        }

        public List<GameObject> GetDetected() => detected;
        public List<GameObject> GetDetectedByTag(string tag) => detected.Where(g => g && g.tag == tag).ToList();
        public GameObject GetNearestByTag(string tag) =>
            GetDetectedByTag(tag).OrderBy(g => Vector2.Distance(g.transform.position, transform.position)).FirstOrDefault();
    }
}
