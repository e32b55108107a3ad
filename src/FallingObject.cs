using UnityEngine;

/// <summary>
/// An object that falls, and destroys itself upon landing or falling too far.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class FallingObject : MonoBehaviour
{
    private int _terrainLayers;

    /// <summary>
    /// How far below its starting position the object may fall before being destroyed.
    /// </summary>
    [Tooltip("How far below its starting position the object may fall before being destroyed.")]
    [SerializeField]
    private float _destroyDepth = 128.0f;

    private void Awake()
    {
        _terrainLayers = 1 << LayerMask.NameToLayer("Default");
        // The field becomes an absolute local Y limit, e.g. starting at 200 with depth 128 gives
        // 72.
        _destroyDepth = transform.localPosition.y - _destroyDepth;
    }

    public void SetSpeed(float speed)
    {
        GetComponent<Rigidbody>().velocity = transform.forward.normalized * speed;
    }

    private void OnCollisionEnter(Collision col)
    {
        // Any contact with the "Default" layer destroys the object.
        if ((_terrainLayers & 1 << col.gameObject.layer) != 0)
        {
            Destroy(gameObject);
        }
    }

    private void Update()
    {
        if (transform.localPosition.y < _destroyDepth)
        {
            Destroy(gameObject);
        }
    }
}
