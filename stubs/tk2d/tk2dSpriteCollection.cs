// Stand-in for the 2D toolkit's sprite collections: a collection object by name holding the data,
// and the data holding only the sprite names (there is no art).
using UnityEngine;

public class tk2dSpriteCollection : MonoBehaviour
{
	public tk2dSpriteCollectionData spriteCollection = new tk2dSpriteCollectionData();
}

public class tk2dSpriteCollectionData
{
	public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];

	/// <summary>Index of the named sprite, or -1 when the collection has none.</summary>
	public int GetSpriteIdByName(string name) {
		for (int i = 0; i < spriteDefinitions.Length; i++) {
			if (spriteDefinitions[i].name == name) return i;
		}
		return -1;
	}

	/// <summary>Adds a blank sprite of that name and returns its index.</summary>
	public int AddSprite(string name) {
		System.Array.Resize(ref spriteDefinitions, spriteDefinitions.Length + 1);
		spriteDefinitions[spriteDefinitions.Length - 1] = new tk2dSpriteDefinition { name = name };
		return spriteDefinitions.Length - 1;
	}
}

public class tk2dSpriteDefinition
{
	public string name;
}
