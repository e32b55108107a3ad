using UnityEngine;

/// <summary>
/// The end of a WorldSegment.
/// </summary>
public class SegmentEnd : MonoBehaviour {

    /// <summary>
    /// Hide this marker object.
    /// </summary>
    private void Awake()
    {
        // Only the marker's transform is needed, so it is hidden from the start.
        gameObject.SetActive(false);
    }
}
