// Stand-in for 2D Toolkit's sprites (tk2dSprite, tk2dSlicedSprite, tk2dTiledSprite, their sprite
// collections, tk2dSpriteFromTexture). Nothing is drawn; a sprite keeps which definition it shows,
// its colour, scale and size. Only what the game calls.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteDefinition
{
	public string name;
	internal Vector2 size; // in world units
}

public class tk2dSpriteCollectionData : UnityEngine.Object
{
	// The game's own sprite collections are art that is absent: sprites share one collection that
	// learns each name as it is set, as a blank 100 x 100 sprite. Definition 0 is the unnamed sprite
	// a blank object shows.
	internal static readonly tk2dSpriteCollectionData Shared = new tk2dSpriteCollectionData("");

	internal readonly List<tk2dSpriteDefinition> spriteDefinitions = new List<tk2dSpriteDefinition>();

	internal tk2dSpriteCollectionData(string firstName, Vector2 size = default)
	{
		name = firstName;
		spriteDefinitions.Add(new tk2dSpriteDefinition { name = firstName, size = size });
	}

	internal int IdOf(string name)
	{
		int id = spriteDefinitions.FindIndex(d => d.name == name);
		if (id >= 0 || this != Shared) return id;
		spriteDefinitions.Add(new tk2dSpriteDefinition { name = name, size = new Vector2(100f, 100f) });
		return spriteDefinitions.Count - 1;
	}
}

public abstract class tk2dBaseSprite : MonoBehaviour
{
	[SerializeField] tk2dSpriteCollectionData collection = tk2dSpriteCollectionData.Shared;
	[SerializeField] int _spriteId;
	[SerializeField] Color _color = Color.white;
	[SerializeField] Vector3 _scale = Vector3.one;

	public Color color { get => _color; set => _color = value; }
	public Vector3 scale { get => _scale; set => _scale = value; }
	public tk2dSpriteCollectionData Collection => collection;
	public int spriteId => _spriteId;

	public void SetSprite(string spriteName)
	{
		int id = collection.IdOf(spriteName);
		if (id < 0) Debug.LogError("SetSprite - Sprite not found in collection: " + spriteName);
		else _spriteId = id;
	}

	public void SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
	{
		collection = newCollection;
		_spriteId = newSpriteId;
	}

	public tk2dSpriteDefinition GetCurrentSpriteDef() => collection.spriteDefinitions[_spriteId];

	// Local bounds of the sprite: its definition's size times the sprite's scale.
	public Bounds GetBounds()
	{
		Vector2 size = GetCurrentSpriteDef().size;
		return new Bounds(Vector3.zero, new Vector3(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y), 0f));
	}
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite
{
	[SerializeField] Vector2 _dimensions;
	public Vector2 dimensions { get => _dimensions; set => _dimensions = value; }
}

public class tk2dTiledSprite : tk2dBaseSprite
{
	[SerializeField] Vector2 _dimensions;
	public Vector2 dimensions { get => _dimensions; set => _dimensions = value; }
}

[Serializable]
public class tk2dSpriteCollectionSize
{
	public float pixelsPerMeter = 100f; // Unity's usual 100 pixels per unit
}

// Makes a one-sprite collection from a texture for the sprite on the same object.
public class tk2dSpriteFromTexture : MonoBehaviour
{
	public Texture texture;
	public tk2dSpriteCollectionSize spriteCollectionSize = new tk2dSpriteCollectionSize();

	public void ForceBuild()
	{
		tk2dBaseSprite sprite = GetComponent<tk2dBaseSprite>();
		if (sprite == null || texture == null) return;
		float ppm = spriteCollectionSize.pixelsPerMeter;
		sprite.SetSprite(new tk2dSpriteCollectionData(texture.name, new Vector2(texture.width / ppm, texture.height / ppm)), 0);
	}
}
