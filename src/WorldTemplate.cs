/*
 * Keeps every awoken template in a static list for lookup by WorldIndex; each holds segment lists
 * whose distance limits WorldSpawner scales to choose one.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorldTemplate : MonoBehaviour {
    [System.Serializable]
    public struct SegmentListInfo {
        public SegmentList List;
        public float MaximumDistance;
    }

    private static readonly List<WorldTemplate> _templates = new List<WorldTemplate>();

    [SerializeField]
    public int WorldIndex;
    [SerializeField]
    public List<SegmentListInfo> Lists = new List<SegmentListInfo>();


    /// <summary>
    /// Linear search returning the last match, logging an error on duplicates, and null when none
    /// has awoken.
    /// </summary>
    public static WorldTemplate GetWorld(int worldIndex) {
        WorldTemplate result = null;

        for (int i = 0; i < _templates.Count; i++) {
            if (_templates[i].WorldIndex == worldIndex) {
                if (result != null) {
                    Debug.LogError("Two or more world templates have the same index.");
                }
                result = _templates[i];
            }
        }

        return result;
    }

    private void Awake() {
        _templates.Add(this);
    }
}
