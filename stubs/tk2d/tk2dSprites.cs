// Stand-in for the 2D toolkit's sprites: they keep their state (collection, sprite, color, scale,
// sliced size and anchor) and draw nothing. The art is a blank placeholder square.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour, tk2dRuntime.ISpriteCollectionForceBuild
{
	public enum Anchor { LowerLeft, LowerCenter, LowerRight, MiddleLeft, MiddleCenter, MiddleRight, UpperLeft, UpperCenter, UpperRight }

	/// <summary>Side of the blank placeholder art, in units at scale 1.</summary>
	public const float PlaceholderSize = 100f;

	public tk2dSpriteCollectionData Collection;
	public int spriteId = -1;
	public Color color = new Color(1f, 1f, 1f, 1f);
	public Vector3 scale = new Vector3(1f, 1f, 1f);

	/// <summary>Shows the named sprite of the current collection.</summary>
	public bool SetSprite(string name) {
		return SetSprite(Collection, name);
	}

	/// <summary>
	/// Shows the named sprite of the given collection. Every name has placeholder art, so a name the
	/// collection lacks is added to it; a sprite with no collection yet gets one of its own.
	/// </summary>
	public bool SetSprite(tk2dSpriteCollectionData collection, string name) {
		Collection = collection ?? Collection ?? new tk2dSpriteCollectionData();
		spriteId = Collection.GetSpriteIdByName(name);
		if (spriteId < 0) spriteId = Collection.AddSprite(name);
		return true;
	}

	/// <summary>Local bounds of the placeholder art, including the sprite scale.</summary>
	public Bounds GetBounds() {
		Vector2 size = Size();
		return new Bounds(Center(size), new Vector3(size.x, size.y, 0f));
	}

	public Bounds GetUntrimmedBounds() {
		return GetBounds();
	}

	protected virtual Vector2 Size() {
		return new Vector2(PlaceholderSize * scale.x, PlaceholderSize * scale.y);
	}

	protected virtual Vector3 Center(Vector2 size) {
		return Vector3.zero;
	}

	public bool UsesSpriteCollection(tk2dSpriteCollectionData spriteCollection) {
		return Collection == spriteCollection;
	}

	public void ForceBuild() {
	}
}

public class tk2dSprite : tk2dBaseSprite
{
}

/// <summary>A sprite drawn at any size: dimensions (times scale) replace the placeholder size.</summary>
public class tk2dSlicedSprite : tk2dBaseSprite
{
	public Vector2 dimensions = new Vector2(PlaceholderSize, PlaceholderSize);
	public Anchor anchor = Anchor.MiddleCenter;

	protected override Vector2 Size() {
		return new Vector2(dimensions.x * scale.x, dimensions.y * scale.y);
	}

	/// <summary>The anchor is the point at the object's origin: a lower-left anchor puts the center up and right.</summary>
	protected override Vector3 Center(Vector2 size) {
		int column = (int)anchor % 3, row = (int)anchor / 3;
		return new Vector3(size.x * (1 - column) / 2f, size.y * (1 - row) / 2f, 0f);
	}
}

public class tk2dClippedSprite : tk2dBaseSprite
{
}
