// Stand-in for NGUI (the UI package): widgets, sprites and the sprite atlas, as state only (nothing is drawn).
using System.Collections.Generic;
using UnityEngine;

public abstract class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	public Color color = Color.white;
	public Pivot pivot = Pivot.Center;

	public float alpha
	{
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}

	public Transform cachedTransform { get { return transform; } }

	// Size in units of the local scale.
	public virtual Vector2 relativeSize { get { return new Vector2(1f, 1f); } }
}

public class UILabel : UIWidget
{
	public string text = "";

	// One unit of height per line of text.
	public override Vector2 relativeSize { get { return new Vector2(1f, (text ?? "").Split('\n').Length); } }
}

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName;

	// The sprite's pixel size becomes the local scale.
	public void MakePixelPerfect ()
	{
		if (atlas == null) return;
		UIAtlas.Sprite s = atlas.spriteList.Find(x => x.name == spriteName);
		if (s != null) cachedTransform.localScale = new Vector3(s.outer.width, s.outer.height, 1f);
	}
}

public class UISlicedSprite : UISprite { }

public class UIFilledSprite : UISprite
{
	public float fillAmount = 1f;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIAtlas : MonoBehaviour
{
	public enum Coordinates { Pixels, TexCoords }

	[System.Serializable]
	public class Sprite
	{
		public string name;
		public Rect outer;	// in pixels in spriteList
	}

	public Material spriteMaterial;
	public Coordinates coordinates = Coordinates.Pixels;
	public List<Sprite> spriteList = new List<Sprite>();

	// The sprite with its rectangle in the current coordinates; TexCoords divides by the texture size.
	public Sprite GetSprite (string name)
	{
		Sprite s = spriteList.Find(x => x.name == name);
		if (s == null || coordinates == Coordinates.Pixels) return s;
		Texture tex = spriteMaterial.mainTexture;
		float w = tex.width, h = tex.height;
		Sprite t = new Sprite();
		t.name = s.name;
		t.outer = new Rect(s.outer.x / w, s.outer.y / h, s.outer.width / w, s.outer.height / h);
		return t;
	}
}
