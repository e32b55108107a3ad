using UnityEngine;

/// <summary>
/// The start of a WorldSegment.
/// </summary>
public class SegmentStart : MonoBehaviour {

    /// <summary>
    /// Hide this marker object.
    /// </summary>
    private void Awake()
    {
        // Only the marker's transform is needed, so it is hidden from the start.
        gameObject.SetActive(false);
    }
}
