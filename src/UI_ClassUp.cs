/*
 * Plays a class-up presentation. Open, which is ignored while bOpen is set, starts a coroutine
 * that plays the jingle and fades the background in over 0.5 seconds. It then plays the logo
 * animation and waits for it to end before closing. Closing waits another 0.5 seconds, calls
 * m_OnComplete and then clears it.
 */
using UnityEngine;
using System.Collections;

public class UI_ClassUp : MonoBehaviour 
{
	[SerializeField]
	private UISprite bgSprite = null;

	[SerializeField]
	private GameObject buttonObject = null;

	[SerializeField]
	private Logo classupLogo = null;

	/// <summary>
	/// Set by Open and cleared when CloseRankup starts; while set, further Open calls return at
	/// once.
	/// </summary>
	private	bool					bOpen = false;

	/// <summary>
	/// One-shot callback: it is cleared after it fires, so it has to be set again before the next
	/// Open.
	/// </summary>
	public System.Action m_OnComplete = null;

	public void Open()
	{
		//演出中だったら処理終了
		if(this.bOpen)
		{
			return;
		}

		this.bOpen = true;
		this.StartCoroutine(this.ShowRankup());
	}

	private System.Collections.IEnumerator ShowRankup()
	{
		//サウンド再生
		Singleton<SoundManager>.I.Play(SoundManager.JINGLE.Rankup, false);

		//背景を暗くするやつをフェードイン
		iTween.ColorFrom(this.bgSprite.gameObject, Color.clear, 0.5f);
		// The 0.5 second wait matches the fade length, so the logo starts once the background is
		// fully shown.
		yield return new WaitForSeconds(0.5f);//背景表示の時間と合わせる

		//ロゴ演出再生
		this.classupLogo.targetAnimation.Play("Take 001");

		//ロゴアニメーションの終了まで待機
		while(this.classupLogo.targetAnimation.isPlaying)
		{
			// Checks once per frame until the logo clip stops playing.
			yield return new WaitForEndOfFrame();
		}

		//演出終了
		this.StartCoroutine(this.CloseRankup());
    }

	private System.Collections.IEnumerator CloseRankup()
	{
		// Cleared before the delay, so Open can start a new run during the closing wait.
		this.bOpen = false;

		//フェードアウトのための余白
		yield return new WaitForSeconds(0.5f);

		//演出終了イベントを叩く
		if(m_OnComplete != null)
		{
			m_OnComplete();
		}

		// Cleared after the call, so a later close with no new callback fires nothing.
		m_OnComplete = null;
	}

	//OKボタン押下
	private void OnButtonOK()
	{
		//演出中じゃなければ処理終了
		if(this.bOpen == false)
		{
			return;
		}

		this.StartCoroutine(this.CloseRankup());
	}
}
