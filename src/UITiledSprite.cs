using UnityEngine;

/// <summary>
/// More efficient sprite that shows the area within a central portion, tiling the sides and filling in the edges.
/// </summary>

[ExecuteInEditMode]
public class UITiledSprite : UISlicedSprite
{
	/// <summary>
	/// Everything except the reported type is inherited from UISlicedSprite.
	/// </summary>
	override public Type type { get { return Type.Tiled; } }
}
