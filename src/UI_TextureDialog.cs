/*
 * Shows one or more images, loaded by path, in a paged popup with page dots, previous/next buttons
 * and a cancel button. Open hides the content, raises the frontal collider and asks the resource
 * manager to load every path with this component as owner. The load callback then fills
 * m_TextureList, sizes the texture for page 1, builds the dots and buttons, and reveals the
 * content. MovePage and the button callbacks page through that list and keep m_NowPage, the
 * buttons and the dots in step. Close runs the caller's onClose, unloads what was loaded for this
 * owner and hides the dialog.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UI_TextureDialog : MonoBehaviour {
	/// <summary>
	/// Spacing in local units between page dots, which are centred on the texture: for 3 pages the
	/// x positions are -40, 0 and 40.
	/// </summary>
	private const float	PAGE_DOT_MARGIN = 40;

	[SerializeField]
	private GameObject	m_MenuBase	= null;
	[SerializeField]
	private GameObject	m_Window	= null;
	[SerializeField]
	private GameObject	m_WindowCaption	= null;
	[SerializeField]
	private UITexture	m_Texture	= null;
	[SerializeField]
	private UILabel		m_LabelCaption = null;
	[SerializeField]
	private GameObject	m_CaptionBG = null;
	[SerializeField]
	private UIButton	m_ButtonCancel	= null;

	[SerializeField]
	private UISprite	m_OriginPageDot	= null;
	[SerializeField]
	private UIButton	m_ButtonPrev = null;
	[SerializeField]
	private UIButton	m_ButtonNext = null;

	/// <summary>
	/// Holds only the assets that loaded as Texture2D, in path order; page n shows element n-1.
	/// </summary>
	List<UnityEngine.Texture>	m_TextureList = new List<UnityEngine.Texture>();
	List<UISprite>				m_PageDotList = null;

	System.Action				m_OnClose = null;

	int							m_NowPage = 1;
	int							m_MaxPage = 0;


	public enum CaptionBgType
	{
		None,
		Default,
	}



	public virtual void Open( string path, System.Action onClose = null )
	{
		List<string> pathList = new List<string>();
		pathList.Add( path );

		OpenImpl( pathList, onClose );
	}

	public virtual void Open( List<string> pathList, System.Action onClose = null )
	{
		OpenImpl( pathList, onClose );
	}

	/// <summary>
	/// Only the request is made here: the dialog becomes active at once with its content hidden,
	/// and the callback fills it in later.
	/// </summary>
	protected virtual void OpenImpl( List<string> pathList, System.Action onClose = null )
	{
		m_OnClose = onClose;

		m_TextureList.Clear();
		m_NowPage = 1;

		// 基板が消えた時に処理を中断してMenuBaseを非表示
		m_MenuBase.SetActive( false );
		// コライダー有効化
		Singleton<UIManager>.I.CommonUI.FrontalCollider = true;

		Singleton<ResourceManager>.I.LoadAsyncRequest( pathList, this, ( AssetsModel assets ) => {
			if ( this != null ) {
				// On a load error the collider is turned off and the dialog closes at once.
				if ( assets.Error != App.Network.Error.NONE ) {
					Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
					Close();
					return;
				}

				for ( int i = 0; i < pathList.Count; i ++ ) {
					// Assets that are not a Texture2D become null through the as cast and are
					// skipped, so the page count can be smaller than pathList.Count.
					UnityEngine.Texture img = assets.results[ pathList[ i ] ].asset as Texture2D;
					if ( img != null ) {
						m_TextureList.Add( img );
					}
				}

				if ( Util.Empty( m_TextureList ) ) {
					Close();
					return;
				}

				m_Texture.mainTexture = m_TextureList[0];
				// Width stays fixed and height follows the image's aspect ratio: a 1024x512 image
				// in an 800-wide texture gets height 800 / 1024 * 512 = 400.
				m_Texture.height = (int)( (float)m_Texture.width / (float)m_TextureList[0].width * m_TextureList[0].height );
				m_MaxPage = m_TextureList.Count;

				MakePageDot();

				SetupButton();

				m_MenuBase.SetActive( true );
				// コライダー無効化
				Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
			}
			else {
				Close();
			}
		} );

		m_WindowCaption.SetActive( false );

		this.gameObject.SetActive( true );
	}

	/// <summary>
	/// onClose is cleared after it runs, so a repeated Close does not call it twice; the unload
	/// releases what was requested with this dialog as owner.
	/// </summary>
	public virtual void Close()
	{
		Util.SafeInvoke( m_OnClose );
		m_OnClose = null;

		Singleton<ResourceManager>.I.Unload( this );

		this.gameObject.SetActive( false );
	}

	public virtual void MovePage( int page )
	{
		// Out-of-range pages are ignored, which is what stops Next going past the last page and
		// Prev going before the first.
		if ( page < 1 || m_TextureList.Count < page ) {
			return;
		}

		m_NowPage = page;

		UnityEngine.Texture tex = m_TextureList[ m_NowPage - 1 ];

		m_Texture.mainTexture = tex;
		m_Texture.height = (int)( (float)m_Texture.width / (float)tex.width * tex.height );

		UpdateButtonState();

		UpdatePageDot( m_PageDotList.Count );
	}

	private void SetupButton()
	{
		if ( m_MaxPage > 1 ) {
			m_ButtonPrev.gameObject.SetActive( true );
			m_ButtonNext.gameObject.SetActive( true );

			m_ButtonCancel.gameObject.SetActive( false );

			UpdateButtonState();

			// Cancel is moved onto Next's spot so that on the last page, where Next hides and
			// Cancel shows, Cancel appears in the same place.
			m_ButtonCancel.transform.position = m_ButtonNext.transform.position;
		}
		else {
			m_ButtonPrev.gameObject.SetActive( false );
			m_ButtonNext.gameObject.SetActive( false );

			m_ButtonCancel.gameObject.SetActive( true );

			UpdateButtonState();

			var dist = m_ButtonCancel.transform.position;
			// With a single page, Cancel is centred at world x 0 and keeps its height and depth.
			m_ButtonCancel.transform.position = new Vector3( 0, dist.y, dist.z );
		}
	}

	private void UpdateButtonState()
	{
		// Prev is disabled but stays visible on page 1, while Next and Cancel swap visibility so
		// that only the last page offers Cancel.
		m_ButtonPrev.isEnabled = m_NowPage > 1;

		m_ButtonNext.gameObject.SetActive(  m_NowPage < m_MaxPage );
		m_ButtonCancel.gameObject.SetActive( m_NowPage == m_MaxPage );
	}

	public void SetCaption( string caption, CaptionBgType captionBgType )
	{
		m_LabelCaption.text = caption;
		// A null or empty caption hides the caption window; the background setting is applied
		// either way.
		m_WindowCaption.SetActive( !string.IsNullOrEmpty( caption ) );
		SetCaptionBg( captionBgType );
	}

	private void SetCaptionBg( CaptionBgType type )
	{
		bool isActiveBG = ( type != CaptionBgType.None ) ? true : false;

		m_CaptionBG.SetActive( isActiveBG );
	}

	private void MakePageDot()
	{
		// A single page gets an empty list and no dots.
		m_PageDotList = new List<UISprite>();

		int pages = m_TextureList.Count;
		if ( pages <= 1 ) {
			return;
		}

		for ( int i = 0; i < pages; i++ ) {

			GameObject go = Instantiate( m_OriginPageDot.gameObject ) as GameObject;
			go.name = string.Format( "PageDot{0}", i );
			go.transform.SetSiblingIndex( i );
			go.transform.SetParent( m_Texture.transform, false );
			go.transform.localPosition = new Vector3(
				( i * PAGE_DOT_MARGIN - ( pages - 1 ) * PAGE_DOT_MARGIN / 2 ),
				0,
				0
			);
			go.SetActive( true );

			UISprite dot = go.GetComponent<UISprite>();
			m_PageDotList.Add( dot );
		}

		UpdatePageDot( pages );
	}

	private void UpdatePageDot( int num )
	{
		for ( int i = 0; i < num; i++ ) {
			m_PageDotList[ i ].spriteName = "img_dot_off";
		}

		m_PageDotList[ m_NowPage - 1 ].spriteName = "img_dot_on";
	}

#region CALLBACK

	// Call by Button( btn_cancel ) (Edit Manually)
	void OnButtonCancel()
	{
		Close();
	}

	// Call by Button( btn_next ) (Edit Manually)
	void OnButtonNextPage()
	{
		MovePage( m_NowPage + 1 );
	}

	// Call by Button( btn_prev ) (Edit Manually)
	void OnButtonPrevPage()
	{
		MovePage( m_NowPage - 1 );
	}
#endregion
}
