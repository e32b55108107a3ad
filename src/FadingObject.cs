using UnityEngine;

/// <summary>
/// An object that exists for a set duration before destroying itself.
/// </summary>
public class FadingObject : MonoBehaviour
{
    /// <summary>
    /// How long this object will stay before self-destructing.
    /// </summary>
    [Tooltip("How long this object will stay before self-destructing.")]
    [SerializeField]
    public float _fadeTime;

	protected virtual void Awake()
	{
		// Turns the duration into an absolute end time; the field holds a time of day after Awake.
		_fadeTime += Time.time;
	}

    protected virtual void Update()
    {
        if (Time.time >= _fadeTime)
        {
            Destroy(gameObject);
        }
    }
}
