using System;
using UnityEngine;

[System.Serializable]
[System.Flags]
/// <summary>
/// Flags for a tile
/// </summary>
public enum tk2dTileFlags
{
	/// <summary>
	/// The flips sit in bits 24 and 25, leaving the lower bits free for other tile data.
	/// </summary>
	None = 0,
	FlipX = 1 << 24,
	FlipY = 1 << 25,
}
