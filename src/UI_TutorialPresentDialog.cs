/*
 * Shows a tutorial-reward dialog with a main texture and several sub-textures, opened and closed
 * by two tweens on the anchor object. Init fills the textures and hides the dialog. Open plays the
 * open tween, whose finish refreshes draw calls. Close stores a result and plays the close tween,
 * and OnCloseComplete hides the object and passes that result to the stored handler.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using Candlelight;
using Candlelight.UI;

public class UI_TutorialPresentDialog : MonoBehaviour
{
	[SerializeField] GameObject m_AnchorObject;
	// 背景スプライト
	[SerializeField] UISprite m_SpriteBG;
	[SerializeField] UIButton m_ButtonOK;
	[SerializeField] UITexture m_TopTexture;
	[SerializeField] List<UITexture> m_SubTextureList;

	UITweener m_TweenOpen;
	UITweener m_TweenClose;
	public UITweener TweenClose { get { return m_TweenClose; } }

	public System.Action<Dialog.Result> m_CompleteHandle;

	Dialog.Result m_Result;

	public static SubTexturePath subTexturePath
	{
		get
		{
			// A new instance is returned on each access, so callers never share the type and
			// on/off state set by Get.
			return new SubTexturePath();
		}
	}

	void Awake()
	{
		UITweener[] tweens = m_AnchorObject.gameObject.GetComponents<UITweener>();
		// Needs at least two UITweener components on the anchor object: the first opens the dialog
		// and the second closes it.
		m_TweenOpen = tweens[0];
		m_TweenClose = tweens[1];
		// The string must match the private method's name for the delegate to reach it.
		onCompleteOpen = new EventDelegate(this, "RefleshDrawCalls");
	}
	
	public void Init(Texture2D mainTexture, List<Texture2D> listTexture)
	{
		m_TopTexture.mainTexture = mainTexture;
		m_TopTexture.width = mainTexture.width;
		m_TopTexture.height = mainTexture.height;
	    
		gameObject.SetActive(false);

		// 渡ってきた配列分サブテクスチャにセット
		foreach (var subTex in m_SubTextureList)
		{
			// Entries are matched by position, so listTexture needs at least as many entries as
			// m_SubTextureList; any extra entries go unused.
			int index = m_SubTextureList.IndexOf(subTex);
			subTex.mainTexture = listTexture[index];
		}
	}

	// 表示しているか.
	public bool IsEnable()
	{
		return gameObject.activeInHierarchy;
	}

	// 開く.
	public void Open(System.Action<Dialog.Result> onComplete = null)
	{
		// 開くアクションを作っておく
		System.Action<Dialog.Result> ShowObj = (ret) =>
		{
			m_CompleteHandle = onComplete;

			// 最初に表示をさせる必要がある
			gameObject.SetActive(true);
			m_ButtonOK.collider.enabled = m_ButtonOK.isEnabled = true;			
			m_TweenOpen.enabled = true;
			m_TweenOpen.ResetToBeginning();
			m_TweenOpen.PlayForward();

			
			// The same delegate is reused on every open, so this check keeps it from being
			// registered more than once.
			if (!m_TweenOpen.onFinished.Contains(onCompleteOpen))
			{
				m_TweenOpen.onFinished.Add(onCompleteOpen);
			}
		};

		// If the dialog is already visible, it first closes with No. ShowObj is chained after the
		// existing handler, so reopening waits until that handler has received the close result.
		if (IsEnable())
		{
			// ダイアログを閉じてもらってから、これから決めた方の表示を開始する.
			Close(Dialog.Result.No);
			iTween.StopAndCompleteByName(m_AnchorObject.gameObject, "dialog");
			m_CompleteHandle += ShowObj;
		}
		else
		{
			ShowObj(Dialog.Result.None);
		}
	}
	
	private EventDelegate onCompleteOpen;

	private void RefleshDrawCalls()
	{
		List<UIPanel> panels = new List<UIPanel>();
		
		// Collects each distinct panel that draws a widget under the dialog and skips widgets that
		// have no draw call yet.
		foreach( UIWidget w in GetComponentsInChildren< UIWidget >() )
		{
			if( w.drawCall == null )
			{
				continue;
			}
			
			if( !panels.Contains( w.drawCall.panel ) )
			{
				panels.Add( w.drawCall.panel );
			}
		}
		
		foreach( UIPanel p in panels )
		{
			p.Update();
			p.SetDirty();
			p.Refresh();
		}
	}

	public void OnOpenComplete()
	{		
	}

	public void Close(Dialog.Result result)
	{
		m_Result = result;
		
		m_ButtonOK.collider.enabled = m_ButtonOK.isEnabled = false;
	    	    
		m_TweenClose.enabled = true;
		m_TweenClose.ResetToBeginning();
		m_TweenClose.PlayForward();
	}

	public void OnCloseComplete()
	{
		gameObject.SetActive(false);
		
		if (m_CompleteHandle != null)
		{
			// 1回リザルト保存して
			var complete = m_CompleteHandle;
			m_CompleteHandle = null;
			// 終わる
			complete(m_Result);
		}
	}

	public void OnButton(GameObject buttonObj)
	{
		// どのボタンが押されたか
		switch (buttonObj.name)
		{
			case "Button OK":
				Close(Dialog.Result.Yes);
				break;
		}
	}

	public class SubTexturePath
	{
		private const string IMG_BASE_PATH = "OutGame/KR_TutorialPresent/UI_tutorialbonus_{0}_{1}.png";
		
		public enum OnOff
		{
			ON = 0,
			OFF
		}

		private TutorialPresentModel.TutorialType m_tutorialType;
		private OnOff m_OnOff;

		private string m_onOffStr
		{
			get
			{
				var str = m_OnOff == OnOff.ON ? "on" : "off";
				return str;
			}
		}

		private string imgPath
		{
			get
			{
				// First throws if tutorialTypeDataList has no entry for the type; the entry's
				// image name and "on" or "off" fill the two slots of IMG_BASE_PATH.
				var imgName = TutorialPresentModel.tutorialTypeDataList.Where(t => t.tutorialType == m_tutorialType).First().imgName;
				
				return string.Format(IMG_BASE_PATH, imgName, m_onOffStr);
			}
		}

		public string Get(TutorialPresentModel.TutorialType tutorialType, OnOff onOff)
		{
			m_tutorialType = tutorialType;
			m_OnOff = onOff;
			return imgPath;
		}
	}
}
