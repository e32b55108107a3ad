/*
 * A component that declares nothing beyond an empty constructor.
 */
using System;
using System.Runtime.CompilerServices;
using Boo.Lang.Runtime;
using UnityEngine;
using Prime31;

[Serializable]
public class GameCenter : MonoBehaviour
{
	public GameCenter()
	{
	}
}
