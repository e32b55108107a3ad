using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A list of segments from which one will be spawned at random, like spawn point stuff.
/// </summary>
public class SegmentList : ScriptableObject
{
    /// <summary>
    /// Chance weighting with a segment to spawn.
    /// </summary>
    [System.Serializable]
    public struct SegmentOption
    {
        /// <summary>
        /// The segment to spawn if this option is taken.
        /// </summary>
        public WorldSegment Segment;
        /// <summary>
        /// Its weighting
        /// </summary>
        public float Chance;
    }

    /// <summary>
    /// The saved segments.
    /// </summary>
    [SerializeField]
    public List<SegmentOption> Segments = new List<SegmentOption>();
}
