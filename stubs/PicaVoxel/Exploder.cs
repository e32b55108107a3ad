// Stand-in for the PicaVoxel plug-in's Exploder (stubs/PicaVoxel): the voxel explosion is only logged and counted.
using System;
using UnityEngine;

namespace PicaVoxel
{
	public class Exploder : MonoBehaviour
	{
		public int explosions;

		public void Explode()
		{
			explosions++;
			Debug.Log("Explode");
		}
	}
}
