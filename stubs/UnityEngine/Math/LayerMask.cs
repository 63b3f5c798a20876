// Stand-in for UnityEngine.LayerMask (Unity engine, not available here): a fixed layer table with the names the game uses.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct LayerMask
	{
		/// <summary>
		/// These names are fixed here; Unity reads layer names from project settings, so a layer
		/// named only there gives -1 and an empty name in this stub.
		/// </summary>
		private static readonly string[] s_Layers = new string[32];

		static LayerMask()
		{
			s_Layers[0] = "Default";
			s_Layers[1] = "TransparentFX";
			s_Layers[2] = "Ignore Raycast";
			s_Layers[4] = "Water";
			s_Layers[5] = "UI";
			s_Layers[8] = "Player";
			s_Layers[9] = "Wall";
			s_Layers[10] = "Bomb";
			s_Layers[11] = "Explosion";
			s_Layers[12] = "HitArea";
		}

		private int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

		public static int NameToLayer(string layerName)
		{
			for (int i = 0; i < s_Layers.Length; i++)
			{
				if (s_Layers[i] != null && s_Layers[i] == layerName)
				{
					return i;
				}
			}
			return -1;
		}

		public static string LayerToName(int layer)
		{
			return layer >= 0 && layer < s_Layers.Length && s_Layers[layer] != null ? s_Layers[layer] : string.Empty;
		}

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string n in layerNames)
			{
				int l = NameToLayer(n);
				if (l >= 0)
				{
					mask |= 1 << l;
				}
			}
			return mask;
		}
	}
}
