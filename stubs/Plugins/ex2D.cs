// Stand-in for the ex2D sprite plug-in: atlases of named elements, and planes/sprites that keep their size, anchor, scale, tint and shown element.
using System;
using UnityEngine;

/// <summary>An atlas: the named elements (sprites) packed into one texture.</summary>
public partial class exAtlas : ScriptableObject
{
	[Serializable]
	public partial class Element
	{
		public string name;
	}

	public Element[] elements = new Element[0];

	/// <summary>The index of the element with the given name, or -1.</summary>
	public int GetIndexByName(string name)
	{
		for (int i = 0; i < elements.Length; i++)
			if (elements[i] != null && elements[i].name == name) return i;
		return -1;
	}
}

/// <summary>A rectangle drawn in the scene: its size and which point of it sits at the object's position.</summary>
public partial class exPlane : MonoBehaviour
{
	public enum Anchor { TopLeft, TopCenter, TopRight, MidLeft, MidCenter, MidRight, BotLeft, BotCenter, BotRight }

	[SerializeField] Anchor m_Anchor = Anchor.MidCenter;
	[SerializeField] float m_Width;
	[SerializeField] float m_Height;

	public Anchor anchor { get { return m_Anchor; } set { m_Anchor = value; } }
	public float width { get { return m_Width; } set { m_Width = value; } }
	public float height { get { return m_Height; } set { m_Height = value; } }
}

/// <summary>What every ex2D sprite has: a scale of its own (mirroring by negative values) and a tint.</summary>
public partial class exSpriteBase : exPlane
{
	[SerializeField] Vector2 m_Scale = Vector2.one;
	[SerializeField] Color m_Color = Color.white;

	public Vector2 scale { get { return m_Scale; } set { m_Scale = value; } }
	public Color color { get { return m_Color; } set { m_Color = value; } }
}

/// <summary>A sprite showing one element of an atlas.</summary>
public partial class exSprite : exSpriteBase
{
	[SerializeField] exAtlas m_Atlas;
	[SerializeField] int m_Index = -1;

	public exAtlas atlas { get { return m_Atlas; } }
	public int index { get { return m_Index; } }

	/// <summary>Shows the element at the index of the atlas (an index outside the atlas, such as -1, shows nothing).</summary>
	public void SetSprite(exAtlas atlas, int index, bool useTextureOffset)
	{
		m_Atlas = atlas;
		m_Index = index;
	}

	/// <summary>Rebuilds the sprite's mesh now rather than at the end of the frame; there is no mesh to rebuild here.</summary>
	public void Commit() { }
}

/// <summary>A sprite stretched as a nine-slice border.</summary>
public partial class exSpriteBorder : exSpriteBase { }
