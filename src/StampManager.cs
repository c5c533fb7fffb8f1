using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Co-op stamps: the player's two stamp decks (wait menu and battle, from Resources/Data/stamp_deck.json),
/// their textures, and the stamps shown over characters for a few seconds.
/// </summary>
public class StampManager : Singleton<StampManager>
{
	private const string DECK_PATH = "Data/stamp_deck";
	private const string TEXTURE_PATH = "TexturesDL/Stamp/stamp_{0:D4}.png";
	private const float SHOW_TIME = 3f;

	private class Shown
	{
		public Character chara;
		public GameObject obj;
		public float restTime;
	}

	private Dictionary<StampData.DeckType, int[]> m_Decks;
	private readonly Dictionary<int, Texture2D> m_Textures = new Dictionary<int, Texture2D>();
	private readonly List<Shown> m_Shown = new List<Shown>();

	/// <summary>True when the player has stamps to send.</summary>
	public bool CAN_USE_STAMP
	{
		get { return Decks.Count > 0; }
	}

	public int[] GetMyStampDeckIds(StampData.DeckType type)
	{
		int[] ids;
		return Decks.TryGetValue(type, out ids) ? ids : new int[0];
	}

	public Texture2D GetStampTexture(int stampId)
	{
		Texture2D texture;
		if (!m_Textures.TryGetValue(stampId, out texture) || texture == null)
		{
			texture = Singleton<ResourceManager>.I.GetAssetModelImmediate(GetTexturePath(stampId), this).asset as Texture2D;
			m_Textures[stampId] = texture;
		}
		return texture;
	}

	/// <summary>
	/// Shows the stamp over the character for a while, in place of one it shows already; the player's
	/// own (isMine) goes to the other clients in a co-op battle.
	/// </summary>
	public void ShowStampPlayer(int stampId, Character chara, bool isMine)
	{
		if (isMine && CoopManager.IsSynchronize)
		{
			Coop_Model_StampInGame packet = new Coop_Model_StampInGame();
			packet.itv = stampId;
			Singleton<CoopManager>.I.SendInGameEventPacketBroadcast(packet);
		}
		CloseStampByPlayer(chara);
		var stampObject = new GameObject("Stamp" + stampId);
		if (Singleton<UIManager>.IsValid())
		{
			stampObject.transform.parent = Singleton<UIManager>.I.UIParent.transform;
		}
		stampObject.transform.localScale = Vector3.one;
		stampObject.AddComponent<UITexture>().mainTexture = GetStampTexture(stampId);
		var shown = new Shown();
		shown.chara = chara;
		shown.obj = stampObject;
		shown.restTime = SHOW_TIME;
		m_Shown.Add(shown);
		Place(shown);
	}

	public void CloseStampByPlayer(Character chara)
	{
		for (int i = m_Shown.Count - 1; i >= 0; i--)
		{
			if (m_Shown[i].chara == chara)
			{
				Destroy(m_Shown[i].obj);
				m_Shown.RemoveAt(i);
			}
		}
	}

	/// <summary>On the way into a quest: the battle deck is loaded ahead.</summary>
	public void OnGotoInGame()
	{
		foreach (int id in GetMyStampDeckIds(StampData.DeckType.INGAME))
		{
			GetStampTexture(id);
		}
	}

	/// <summary>Unloads the stamp textures that are not in the player's battle deck.</summary>
	public void UnloadOtherIngameStamp()
	{
		var keep = new List<int>(GetMyStampDeckIds(StampData.DeckType.INGAME));
		foreach (int id in new List<int>(m_Textures.Keys))
		{
			if (!keep.Contains(id))
			{
				Singleton<ResourceManager>.I.Unload(GetTexturePath(id), this);
				m_Textures.Remove(id);
			}
		}
	}

	/// <summary>Closes every stamp and unloads every stamp texture.</summary>
	public void Unload()
	{
		foreach (Shown shown in m_Shown)
		{
			Destroy(shown.obj);
		}
		m_Shown.Clear();
		m_Textures.Clear();
		Singleton<ResourceManager>.I.Unload(this);
	}

	void Update()
	{
		for (int i = m_Shown.Count - 1; i >= 0; i--)
		{
			Shown shown = m_Shown[i];
			shown.restTime -= Time.deltaTime;
			if (shown.restTime <= 0f || shown.chara == null || shown.obj == null)
			{
				if (shown.obj != null) Destroy(shown.obj);
				m_Shown.RemoveAt(i);
				continue;
			}
			Place(shown);
		}
	}

	private static void Place(Shown shown)
	{
		if (shown.chara == null || !Singleton<CameraManager>.IsValid()) return;
		Vector3 pos = Singleton<CameraManager>.I.Get2DPosition(shown.chara.transform.position);
		pos.z = 0f;
		shown.obj.transform.position = pos;
	}

	private Dictionary<StampData.DeckType, int[]> Decks
	{
		get
		{
			if (m_Decks == null)
			{
				TextAsset data = Resources.Load<TextAsset>(DECK_PATH);
				m_Decks = data != null
					? JsonConvert.DeserializeObject<Dictionary<StampData.DeckType, int[]>>(data.text)
					: new Dictionary<StampData.DeckType, int[]>();
			}
			return m_Decks;
		}
	}

	private static string GetTexturePath(int stampId)
	{
		return string.Format(TEXTURE_PATH, stampId);
	}
}
