// Stand-in of 2D Toolkit's sprites (tk2dBaseSprite, tk2dSprite, tk2dSlicedSprite): art is a name only.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	string mSpriteName;
	Color mColor = Color.white;

	/// The name of the sprite shown now.
	public string spriteName { get { return mSpriteName; } }
	public Color color { get { return mColor; } set { mColor = value; } }

	public void SetSprite(string name) { mSpriteName = name; }

	/// One texel to one pixel: with no sprite collection here, there is no size to change.
	public void MakePixelPerfect() { }
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
	Vector2 mDimensions = new Vector2(50, 50);
	/// Size in pixels.
	public Vector2 dimensions { get { return mDimensions; } set { mDimensions = value; } }
}
