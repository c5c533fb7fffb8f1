/*
 * Drives one login-slot button. While its light is active, it keeps a ping-pong alpha tween on it.
 * SetRewardCountSprite shows a reward count as digit sprites, with a multiply sign placed by the
 * digit count. PlayStampEffect shrinks the stamp icon into place and then passes the callback to
 * iTween.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UI_LoginSlotButtonKr : MonoBehaviour
{
	private const float COUNT_WIDTH = -10f;

	public int index;
	public UISprite m_ribbonIcon;
	public UISprite m_itemIcon;
	public UISprite m_stampIcon;
	public List<UISprite>m_CountSpriteList;
	public UISprite	m_MultiplyTexture;
	public UITexture m_light;
	public UILabel m_timer;
	public GameObject m_Particle;
	public GameObject m_newLight;

	void Update()
	{
		// No tween work is done while the light is hidden in the hierarchy.
		if (!m_light.gameObject.activeInHierarchy) {
			return;
		}
		TweenColor tc = m_light.GetComponent<TweenColor> ();
		if (tc == null) {
			tc = m_light.gameObject.AddComponent<TweenColor> ();
		}

		tc.style = UITweener.Style.PingPong;
		tc.duration = 1.0f;
		tc.from = new Color (1f, 1f, 1f, 0.8f);
		tc.to = new Color (1f, 1f, 1f, 0f);
	}

	/// <summary>
	/// 報酬数を文字列に分解して設定します
	/// </summary>
	/// <param name="num">Number.</param>
	public void SetRewardCountSprite( int num )
	{
		// 受け取った個数がStringで何文字あるか
		string text		= num.ToString();
		int		max_len	= text.Length;

		for( int i = 0; i < m_CountSpriteList.Count; i++ )
		{
			// i 文字目を表示する
			int index = max_len - 1 - i;
			// Slot 0 gets the last digit, so digits fill from the right: 25 puts "5" in slot 0 and
			// "2" in slot 1. With 3 slots, 1234 shows only 234, and slots past the digit count are
			// left unchanged.
			if( 0 <= index )
			{
				UISprite sprite = m_CountSpriteList[i];

				sprite.spriteName = "login_nanber_" + text.Substring( index, 1 );
				sprite.gameObject.SetActive( true );
			}
		}

		// ×の位置を調整、表示を開始
		Vector3 pos = m_MultiplyTexture.gameObject.transform.localPosition;
		
		// Moves the sign 10 units left per digit, so 3 digits put it at x = -30, keeping its y and
		// z.
		m_MultiplyTexture.gameObject.transform.localPosition = new Vector3( COUNT_WIDTH * max_len, pos.y, pos.z );
		m_MultiplyTexture.gameObject.SetActive( true );

	}

	private void KR_SetWidgetColor(UIWidget widget, Color color)
	{
		if (widget.color != color)
		{
			widget.color = color;   
		}
	}

	/// <summary>
	/// 受け取ったアニメーション
	/// </summary>
	public void PlayStampEffect( Action onComplete )
	{
		Vector3 from = new Vector3( 1, 1, 1 );

		// The stamp starts at 5x scale, then after a 0.15 s delay eases in and out to scale 1 over
		// 0.12 s.
		m_stampIcon.transform.localScale = new Vector3( 5, 5, 1 );
		m_stampIcon.gameObject.SetActive( true );
		iTween.ScaleTo( m_stampIcon.gameObject,
		                iTween.Hash( "delay",			0.15f,
		            "scale",			from,
		            "islocal",			true,
		            "easetype",			iTween.EaseType.easeInOutQuad,
		            "time",				0.12f,
		            "oncomplete",		onComplete,
		            "oncompletetarget",	this.gameObject ) );
	}

	private void KR_SetActive(GameObject obj, bool flg)
	{
		if (obj.activeSelf != flg)
		{
			obj.SetActive(flg);   
		}
	}

}
