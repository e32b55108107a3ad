/*
 * A serializable voxel with a five-byte form: the active flag, the value, then the red, green and
 * blue bytes. Alpha is not stored and always reads back as 255.
 */
using System;
using UnityEngine;

namespace PicaVoxel
{
	[Serializable]
	public struct Voxel
	{
		public const int BYTE_SIZE = 5;
		
		public bool Active;
		public byte Value;
		public Color Color;

		public Voxel(byte[] bytes)
		{
			// An array of any other length gives an inactive black voxel with value 128.
			if(bytes.Length != BYTE_SIZE)
			{
				Active = false;
				Value = 128;
				Color = Color.black;
				return;
			}

			Active = bytes[0] == 1;
			Value = bytes[1];
			Color = new Color32 ( bytes [2], bytes [3], bytes [4], 255 );
		}

		public byte[] ToBytes()
		{
		    byte[] result = new byte[BYTE_SIZE];

            // Converting to Color32 rounds each channel to a byte, so a round trip can shift the
            // colour slightly.
            Color32 c32 = Color;
            result [0] = Active ? (byte)1 : (byte)0;
            result [1] = Value;
            result [2] = c32.r;
		    result [3] = c32.g;
		    result [4] = c32.b;
            
			return result;
		}
	}	
}
