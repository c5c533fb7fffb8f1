/*
 * Shows the status panel for the share-house characters. Open rewrites fixed captions and fills
 * the profile labels with a template. _Open then requests the status, stores it globally, and lays
 * out one selectable item per character along with a main portrait. Selecting a character fills
 * the profile labels from its comma-separated description and loads its portrait.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;
using System.Collections;

public class UI_ShareHouse2Status : UI_ShareHouseSnsViewBase
{
	[SerializeField]
	private UI_ShareHouseStatusItem m_item;
	[SerializeField]
	private UI_ShareHouseStatusItem m_item6chara;
	[SerializeField]
	private UILabel[] m_paramLebels;
	[SerializeField]
	private UITexture m_chara;
	[SerializeField]
	private UILabel m_charaName;
	[SerializeField]
	private GameObject m_paramBase;

	private Action m_OnClose;

	private readonly List<UI_ShareHouseStatusItem> m_items = new List<UI_ShareHouseStatusItem>();

	public override bool CanClose()
	{
		return true;
	}

	public void Open(Action onClose, Action onComplete)
	{
		{
			var headerLabel = transform.FindChild("HeaderCenter/Label");
			if (headerLabel != null)
			{
				headerLabel.GetComponent<UILabel>().text = "절친도";
			}

			var texts = transform.GetComponentsInChildren<UILabel>();
			for (var i = 0; i < texts.Length; ++i)
			{
				// Only the first label matching both name and text is rewritten.
				if (texts[i].name == "Label" && texts[i].text == "キャラタップでプロフィールが見られます")
				{
					texts[i].text = "캐릭터를 탭하면 프로필을 확인할 수 있습니다";
					break;
				}
			}

			// Alternates headings with empty value slots, giving eighteen entries; labels beyond
			// that count keep their text.
			var minsne = new string[]
			{
				"★나이", string.Empty,
				"★키", string.Empty,
				"★출신지", string.Empty,
				"★취미", string.Empty,
				"★특기", string.Empty,
				"★좋아하는 음식", string.Empty,
				"★싫어하는 음식", string.Empty,
				"★직업", string.Empty,
				"★쉐어하우스에서의 목표", string.Empty,
			};

			for (var i = 0; i < m_paramLebels.Length; ++i)
			{
				if (i >= minsne.Length)
				{
					break;
				}

				m_paramLebels[i].text = minsne[i];
			}
				
		}

		m_OnClose = onClose;
		StartCoroutine(_Open(onComplete));
	}

	private IEnumerator _Open(Action onComplete)
	{
		m_chara.gameObject.SetActive(false);
		m_charaName.text = string.Empty;
		ShareHouseStatusModel.Param param = null;
		var isFinished = false;
		// Polls each frame until the status callback fires; a null result stops here and
		// onComplete is never called.
		ShareHouseStatusModel.RequestStatus(data =>
		{
			isFinished = true;
			param = data;
		});

		while (!isFinished)
		{
			yield return null;
		}

		if (param == null)
		{
			yield break;
		}

		GlobalDataManager.I.SetSharehouseStatus(param);

		var prefab = m_item;
		var pos = new Vector3(-280f, -270f, 0);
		var interval = new Vector3(140f, 0, 0f);
		// Six characters use the narrower prefab and spacing, so x runs -300, -180, -60, 60, 180,
		// 300; otherwise x starts at -280 and steps by 140.
		if (param.characters.Length == 6)
		{
			prefab = m_item6chara;
			pos = new Vector3(-300f, -270f, 0);
			interval = new Vector3(120f, 0, 0f);
		}

		var charaPaths = param.characters.Select(o => o.GetTextureAssetPath()).ToList();
		// The portrait path is appended last, so the first entries still line up with
		// param.characters by index.
		charaPaths.Add(param.GetStatusTextureAssetPath());
		ResourceManager.I.LoadAsyncRequest(charaPaths, this, (assets) =>
		{
			if (!this)
			{
				return;
			}

			for (var i = 0; i < param.characters.Length; ++i)
			{
				var texture = assets.results[charaPaths[i]].asset as Texture2D;
				var character = param.characters[i];
				var item = (GameObject)Instantiate(prefab.gameObject);
				item.transform.SetParent(this.transform, false);
				item.transform.localPosition = pos;
				pos += interval;
				var ui = item.GetComponent<UI_ShareHouseStatusItem>();
				ui.Setup(character, OnSelect, texture);
				m_items.Add(ui);
			}

			var tex = assets.results[param.GetStatusTextureAssetPath()].asset as Texture2D;
			m_chara.mainTexture = tex;
			m_chara.gameObject.SetActive(true);

			// Runs only after every item and the portrait exist.
			Util.SafeInvoke(onComplete);
		});
	}

	private void OnSelect(ShareHouseStatusModel.EventCharactorModel model)
	{
		foreach (var item in m_items)
		{
			item.SetSelect(item.Model == model);
		}

		m_charaName.text = model.statusName;
		// With no description, the name changes but the labels, parameter base and portrait stay
		// as they were.
		if (string.IsNullOrEmpty(model.statusDescription))
		{
			return;
		}

		m_paramBase.SetActive(true);

		// Pieces fill the labels in order; extra pieces are dropped, and labels past the last
		// piece keep their earlier text.
		var param = model.statusDescription.Split(',');
		for (var i = 0; i < m_paramLebels.Length; ++i)
		{
			if (i >= param.Length)
			{
				break;
			}

			m_paramLebels[i].text = param[i];
		}

		var path = model.GetStatusTextureAssetPath();
		ResourceManager.I.LoadAsyncRequest(path, this, (asset) =>
		{
			if (!this)
			{
				return;
			}

			m_chara.mainTexture = asset.asset as Texture2D;
			m_chara.gameObject.SetActive(true);
		});
	}

	private void OnClose(GameObject button)
	{
		Util.SafeInvoke(m_OnClose);
	}

	private void OnClickHelp(GameObject button)
	{
		if (!GlobalDataManager.IsValid())
		{
			return;
		}

		if (GlobalDataManager.I.ShareHouseStatus == null)
		{
			return;
		}

		if (string.IsNullOrEmpty(GlobalDataManager.I.ShareHouseStatus.statusHelp))
		{
			return;
		}

		// The stored help key is turned into a URL before opening; any missing manager, status or
		// key leaves this a no-op.
		var url = GlobalDataManager.GetNotificationUrl(GlobalDataManager.I.ShareHouseStatus.statusHelp);
		NotificationManager.I.Open(url, null);
	}
}
