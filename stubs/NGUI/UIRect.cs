// Stand-in for the NGUI kit's widgets: UIRect, UIWidget, UILabel, UISprite, UITexture, UIPanel,
// UIDrawCall, UIAtlas and UIFont. Widgets keep their text, sprite, size and colour; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public abstract partial class UIRect : MonoBehaviour
{
	public partial class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;
		public AnchorPoint() { }
		public AnchorPoint(float relative) { this.relative = relative; }
		public void Set(Transform target, float relative, float absolute)
		{
			this.target = target;
			this.relative = relative;
			this.absolute = Mathf.FloorToInt(absolute + 0.5f);
		}
	}

	public AnchorPoint leftAnchor = new AnchorPoint(0f);
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint(0f);
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	public abstract float alpha { get; set; }
	public Transform cachedTransform { get { return transform; } }
	public GameObject cachedGameObject { get { return gameObject; } }
	public bool isAnchored { get { return leftAnchor.target || rightAnchor.target || topAnchor.target || bottomAnchor.target; } }

	public void SetAnchor(Transform t)
	{
		leftAnchor.target = rightAnchor.target = topAnchor.target = bottomAnchor.target = t;
	}
	public void SetAnchor(GameObject go) { SetAnchor(go == null ? null : go.transform); }
	public virtual void SetDirty() { }
	/// <summary>
	/// Empty here, so anchored widgets are never moved; NGUI's UpdateAnchors repositions the rect
	/// from its anchor targets.
	/// </summary>
	public void UpdateAnchors() { }
}

public partial class UIDrawCall
{
	public UIPanel panel;
	public bool mReset;
	public bool mRebuildMat;
	public int renderQueue;
}

public partial class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth;
	UIDrawCall mDrawCall;

	public Color color { get { return mColor; } set { mColor = value; } }
	public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public virtual Pivot pivot { get { return mPivot; } set { mPivot = value; } }
	public int width { get { return mWidth; } set { mWidth = Mathf.Max(2, value); } }
	public int height { get { return mHeight; } set { mHeight = Mathf.Max(2, value); } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }
	public bool isVisible { get { return enabled && gameObject.activeInHierarchy && mColor.a > 0.001f; } }
	public virtual Material material { get; set; }
	public virtual Texture mainTexture { get { var m = material; return m == null ? null : m.mainTexture; } set { } }
	public virtual Shader shader { get { var m = material; return m == null ? null : m.shader; } set { } }
	public UIPanel panel { get { return GetComponentInParent<UIPanel>(); } }

	/// <summary>The draw call of the panel that draws this widget; none while the widget is outside a panel.</summary>
	public UIDrawCall drawCall
	{
		get
		{
			var p = panel;
			if (p == null) return null;
			// The draw call is made up here and kept for each panel, and it is replaced only when
			// the widget's parent panel changes; in NGUI the panel assigns draw calls when it
			// batches its widgets.
			if (mDrawCall == null || mDrawCall.panel != p) mDrawCall = new UIDrawCall { panel = p };
			return mDrawCall;
		}
	}

	/// <summary>Corners of the widget in local space: x left, y bottom, z right, w top.</summary>
	public virtual Vector4 drawingDimensions
	{
		get
		{
			Vector2 offset = pivotOffset;
			float x0 = -offset.x * mWidth, y0 = -offset.y * mHeight;
			return new Vector4(x0, y0, x0 + mWidth, y0 + mHeight);
		}
	}
	public Vector2 pivotOffset
	{
		get
		{
			int p = (int)mPivot;
			float x = p % 3 == 0 ? 0f : (p % 3 == 1 ? 0.5f : 1f);
			float y = p / 3 == 0 ? 1f : (p / 3 == 1 ? 0.5f : 0f);
			return new Vector2(x, y);
		}
	}

	public virtual void MakePixelPerfect()
	{
		var p = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), p.z);
		transform.localScale = new Vector3(1f, 1f, transform.localScale.z);
	}
	/// <summary>
	/// Does nothing here; in NGUI this flags the widget so that its panel rebuilds its geometry.
	/// </summary>
	public void MarkAsChanged() { }
	public void Update() { }
}

public partial class UILabel : UIWidget
{
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }
	public enum Effect { None, Shadow, Outline }

	[SerializeField] protected string mText = "";
	[SerializeField] protected Overflow mOverflow = Overflow.ShrinkContent;
	[SerializeField] protected int mFontSize = 16;
	[SerializeField] protected UIFont mFont;

	public string text
	{
		get { return mText; }
		set
		{
			mText = value ?? "";
			if (mOverflow == Overflow.ResizeFreely || mOverflow == Overflow.ResizeHeight) CalculateBounds();
		}
	}
	public Overflow overflowMethod { get { return mOverflow; } set { mOverflow = value; } }
	public Effect effectStyle { get; set; }
	public Color effectColor { get; set; } = Color.black;
	public Vector2 effectDistance { get; set; } = Vector2.one;
	public bool supportEncoding { get; set; } = true;
	public int fontSize { get { return mFontSize; } set { mFontSize = value; } }
	public int maxLineCount { get; set; }
	public int spacingY { get; set; }
	public UIFont bitmapFont { get { return mFont; } set { mFont = value; } }
	public UIFont font { get { return mFont; } set { mFont = value; } }
	/// <summary>
	/// Returns the raw text, while NGUI gives the text after wrapping and symbol processing for the
	/// label's size.
	/// </summary>
	public string processedText { get { return mText; } }

	/// <summary>Sizes the label to its text: one line of fontSize per line of text (the width too when it resizes freely).</summary>
	public void CalculateBounds()
	{
		string[] lines = mText.Split('\n');
		if (mOverflow == Overflow.ResizeFreely)
		{
			int longest = 0;
			foreach (var l in lines) longest = Mathf.Max(longest, l.Length);
			// Width is the character count times fontSize, not measured from the font's glyphs as
			// NGUI does: lines "ab" and "abcd" at size 16 give width 64 and, with spacingY 0,
			// height 32.
			width = Mathf.Max(2, longest * mFontSize);
		}
		if (mOverflow == Overflow.ResizeFreely || mOverflow == Overflow.ResizeHeight)
			height = Mathf.Max(2, lines.Length * (mFontSize + spacingY));
	}
	public override void MakePixelPerfect() { base.MakePixelPerfect(); CalculateBounds(); }
}

public partial class UISprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled, Advanced }

	[SerializeField] protected UIAtlas mAtlas;
	[SerializeField] protected string mSpriteName = "";
	[SerializeField] protected float mFillAmount = 1f;

	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value ?? ""; } }
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
	public Type type { get; set; }
	public bool isValid { get { return mAtlas != null && mAtlas.GetSprite(mSpriteName) != null; } }
	public override Material material { get { return mAtlas == null ? null : mAtlas.spriteMaterial; } set { } }
	public UISpriteData GetAtlasSprite() { return mAtlas == null ? null : mAtlas.GetSprite(mSpriteName); }

	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		var sp = GetAtlasSprite();
		if (sp != null) { width = sp.width; height = sp.height; }
	}
}

public partial class UITexture : UIWidget
{
	[SerializeField] protected Texture mTexture;
	[SerializeField] protected Material mMat;
	[SerializeField] protected Shader mShader;

	public override Texture mainTexture { get { return mTexture != null ? mTexture : (mMat != null ? mMat.mainTexture : null); } set { mTexture = value; } }
	public override Material material { get { return mMat; } set { mMat = value; } }
	public override Shader shader { get { return mShader != null ? mShader : (mMat != null ? mMat.shader : null); } set { mShader = value; } }
	public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);

	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		if (mainTexture != null) { width = mainTexture.width; height = mainTexture.height; }
	}
}

public partial class UIPanel : UIRect
{
	public enum Clipping { None, TextureMask, SoftClip, ConstrainButDontClip }

	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth;
	[SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
	[SerializeField] Clipping mClipping = Clipping.None;

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public int sortingOrder { get; set; }
	public int startingRenderQueue { get; set; } = 3000;
	public Clipping clipping { get { return mClipping; } set { mClipping = value; } }
	/// <summary>The clipped area: x, y centre, z width, w height.</summary>
	public Vector4 baseClipRegion { get { return mClipRange; } set { mClipRange = value; } }
	public Vector4 clipRange { get { return mClipRange; } set { mClipRange = value; } }
	public Vector2 clipOffset { get; set; }
	public Vector2 clipSoftness { get; set; }
	public float width { get { return mClipping == Clipping.None ? Screen.width : mClipRange.z; } }
	public float height { get { return mClipping == Clipping.None ? Screen.height : mClipRange.w; } }
	/// <summary>How many times the panel was asked to rebuild its draw calls.</summary>
	public int RefreshCount { get; private set; }

	/// <summary>
	/// Only the counter changes and no draw calls are rebuilt, unlike NGUI's Refresh.
	/// </summary>
	public void Refresh() { RefreshCount++; }
	public void Update() { }
	public override void SetDirty() { RefreshCount++; }
	public List<UIWidget> widgets
	{
		get
		{
			var list = new List<UIWidget>();
			// A fresh list is built on each read from the child widgets whose nearest panel is
			// this one, so adding to it or removing from it changes nothing; NGUI keeps a live
			// list that the panel fills as widgets register.
			foreach (var w in GetComponentsInChildren<UIWidget>(true)) if (w.panel == this) list.Add(w);
			return list;
		}
	}
}

public partial class UISpriteData
{
	public string name = "Sprite";
	public int x, y, width, height;
	public int borderLeft, borderRight, borderTop, borderBottom;
}

public partial class UIAtlas : MonoBehaviour
{
	[SerializeField] Material material;
	[SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();
	[SerializeField] UIAtlas mReplacement;

	public Material spriteMaterial { get { return mReplacement != null ? mReplacement.spriteMaterial : material; } set { material = value; } }
	public Texture texture { get { var m = spriteMaterial; return m == null ? null : m.mainTexture; } }
	public List<UISpriteData> spriteList { get { return mReplacement != null ? mReplacement.spriteList : mSprites; } set { mSprites = value; } }
	public UIAtlas replacement { get { return mReplacement; } set { mReplacement = value == this ? null : value; } }
	public UISpriteData GetSprite(string name)
	{
		foreach (var s in spriteList) if (s.name == name) return s;
		return null;
	}
}

public partial class UIFont : MonoBehaviour
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] UIFont mReplacement;
	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
	public UIFont replacement { get { return mReplacement; } set { mReplacement = value == this ? null : value; } }
	public int defaultSize { get; set; } = 16;
}
