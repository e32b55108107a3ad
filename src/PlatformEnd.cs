using UnityEngine;

/// <summary>
/// Define the end points for the world's moving platforms. If show is false, the object's renderer is disabled.
/// </summary>
public class PlatformEnd : MonoBehaviour {
    [Tooltip("Whether this object should be rendered or not.")]
    [SerializeField]
    public bool Show;

    void Awake()
    {
        // Objects without a Renderer are left as they are, so Show has no effect on them.
        if (GetComponent<Renderer>() != null)
        {
            GetComponent<Renderer>().enabled = Show;
        }
    }
}
