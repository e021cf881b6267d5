/*
 * Shows one atlas sprite on this object's renderer by setting the texture scale and offset, and
 * can size the object to the sprite's pixels.
 */
using UnityEngine;

public class AtlasSetup : MonoBehaviour
{
	public UIAtlas atlas;

	public string spriteName;

	public bool pixelPerfect = true;

	private void Awake()
	{
		SetAtlas();
	}

	public void SetAtlas()
	{
		Renderer objRenderer = base.renderer;
		Transform objTransform = base.transform;
		objRenderer.material = atlas.spriteMaterial;
		atlas.coordinates = UIAtlas.Coordinates.TexCoords;
		Rect outer = atlas.GetSprite(spriteName).outer;
		objRenderer.material.mainTextureScale = new Vector2(outer.width, outer.height);
		objRenderer.material.mainTextureOffset = new Vector2(outer.x, outer.y);
		// Reading the sprite again in pixel mode gives its size in pixels, and the atlas stays in
		// this mode afterwards.
		atlas.coordinates = UIAtlas.Coordinates.Pixels;
		outer = atlas.GetSprite(spriteName).outer;
		if (pixelPerfect)
		{
			objTransform.localScale = new Vector3(outer.width, outer.height, 1f);
			objTransform.localScale *= GameConstants.EnvironmentScale;
		}
	}
}
