using System;

/// <summary>
/// Empty marker component with no behaviour of its own.
/// </summary>
[Serializable]
public class Coin : UnityEngine.MonoBehaviour
{
}
