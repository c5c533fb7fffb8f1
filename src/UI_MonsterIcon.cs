/*
 * Shows one monster's thumbnail as a tappable icon. Callers configure it through chained setters
 * that each return the icon, then call Setup. Setup clears the old texture, unloads resources held
 * for this icon, and loads the thumbnail for the stored MonsterInfo, either asynchronously or
 * directly, unless m_Hatena is set. Awake sets defaults before any setter runs, OnDestroy releases
 * the texture and resources, and taps arrive through OnButton for the stored handler.
 */
using System;
using UnityEngine;

/// <summary>モンスターアイコン</summary>
public class UI_MonsterIcon : MonoBehaviour
{
	# region パラメータ定義
	/// <summary>アイコンデフォルトサイズ</summary>
	public static int						IconDefaultSize					= 128;			// 生成時のサイズ（適用先の規約）
	# endregion

	# region SerializeField定義
	[SerializeField] UITexture m_Icon				= null;							// アイコンモデル
	[SerializeField] UIButton m_Button				= null;							// タップボタン
	[SerializeField] BoxCollider m_ButtonCollider	= null;							// フリック用のボタンコライダー
	[SerializeField] GameObject m_NewIcon			= null;							// 新規アイコンオブジェ
	# endregion

	# region フィールド定義
	Action<UI_MonsterIcon> m_TapHandler				= null;							// タップイベント
	QuestModel.Param.MonsterInfo m_MonsterInfo		= null;							// モンスター情報
	bool m_RequestEnable							= false;						// リクエスト使用	※適用先がComponent指定なのでとりあえず使用する形に
	bool m_Hatena									= false;						// はてなアイコンのみ	※はてなアイコン生成時はしないので
	# endregion

	# region インターフェイス
	/// <summary>モンスターアイコンの設定</summary>
	public void Setup()
	{
		// モンスター情報が無い状態だと何もしない
		if( null == m_MonsterInfo || 0 > m_MonsterInfo.id ) return;

		// 共通のアセットパス
		var asset = AssetModel.Monster.GetThumbnailAssetPath( m_MonsterInfo.id );

		// アセットを解除
		m_Icon.mainTexture = null;
		// The texture is cleared and this owner's resources unloaded before any new load, so
		// repeated Setup calls start from an empty icon; with m_Hatena set, the icon stays empty.
		Singleton<ResourceManager>.I.Unload( this );

		// はてなアイコンが有効でなければ処理を実施
        if (!m_Hatena)
        {
			// ロードリクエストが有効
			if (m_RequestEnable)
			{
				// The icon is passed as owner, which ties this load to the Unload(this) calls in
				// Setup and OnDestroy.
				Singleton<ResourceManager>.I.LoadAsyncRequest(
					asset,
					this,
					( AssetModel asset_model ) => {											// ローカルファイルにアセットが有る場合にもコールバック呼び出しがされるみたい
						// The texture is replaced only when a model with an asset comes back;
						// otherwise the icon keeps the null texture set above.
						if( null != asset_model && asset_model.asset )
						{
							m_Icon.mainTexture = asset_model.asset as Texture2D;
						}
				} , true, false, true );
			}
			// ロードリクエストが無効
			else
			{
				// Synchronous path: a failed load leaves the cleared texture in place.
				var tex = Singleton<ResourceManager>.I.Load( asset ) as Texture2D;
				if( tex ) m_Icon.mainTexture = tex;
			}
        }
	}
	# endregion

	# region Unityイベント関数
	// オブジェ起きた時の初期化
	private void Awake()
	{
		SetHatena( false );
		SetNewIcon( false );
		SetTapEnable( false );
		SetRequestEnable( true );	// モンスター図鑑では使われているので初期値はここで
		// At IconDefaultSize the scale is 1 and the collider is 128 by 128.
		SetIconSize(IconDefaultSize);
	}
	
	// オブジェ破棄された時の削除
	private void OnDestroy()
	{
		// テクスチャ解除
		m_Icon.mainTexture = null;

		// リソースマネージャの初期化か分からないので存在チェック
		if(Singleton<ResourceManager>.IsValid())
		{
			// アセットを解除
			Singleton<ResourceManager>.I.Unload( this );
		}
	}
	# endregion

	# region プロパティ
	/// <summary>モンスター情報を取得</summary>
	public QuestModel.Param.MonsterInfo GetMonsterInfo() { return m_MonsterInfo; }
	# endregion

	# region セットアップ関連
	/// <summary>モンスター情報（各モンスターごとのマスターパラメータ）</summary>
	public UI_MonsterIcon SetMonsterInfo( QuestModel.Param.MonsterInfo monster ) { m_MonsterInfo = monster; return this; }

	/// <summary>新規アイコン</summary>
	/// <param name="newIcon">新規アイコンの有効</param>
	public UI_MonsterIcon SetNewIcon( bool newIcon ) { m_NewIcon.SetActive( newIcon ); return this; }

	/// <summary>アイコンのサイズ</summary>
	/// <param name="pixelSize">サイズ</param>
	public UI_MonsterIcon SetIconSize( int pixelSize ) { 
		// Scale is relative to IconDefaultSize: 64 pixels gives 0.5, 256 gives 2. The float cast
		// keeps 64/128 from truncating to 0.
		var scale = pixelSize / (float)IconDefaultSize;
		transform.SetLocalScale( scale, scale, 1 ); 
		// The collider gets the raw pixel size, not the scale factor.
		m_ButtonCollider.size = new Vector3( pixelSize, pixelSize, 1 );
		return this;
	}

	/// <summary>タップの有効</summary>
	/// <param name="tapEnable">有効</param>
	public UI_MonsterIcon SetTapEnable( bool tapEnable ) {
		// The button component and its collider follow the same flag, so both are on or off
		// together.
		m_Button.enabled   = tapEnable;
		m_ButtonCollider.enabled = tapEnable;
		return this;
	}

	/// <summary>タップイベント</summary>
	/// <param name="tapHandler">タップ委譲</param>
	public UI_MonsterIcon SetTapHandler( Action<UI_MonsterIcon> tapHandler ) { m_TapHandler = tapHandler; return this; }

	/// <summary>リクエスト有効</summary>
	/// <param name="requestEnable">リクエストを必要とするか</param>
	public UI_MonsterIcon SetRequestEnable( bool requestEnable ) { m_RequestEnable = requestEnable; return this; }

	/// <summary>はてなアイコン</summary>
	/// <param name="hatena">はてなアイコンか</param>
	public UI_MonsterIcon SetHatena( bool hatena ) { m_Hatena = hatena; return this; }
	# endregion

	# region [AIR] プレハブイベント関連
	void OnButton()
	{
		// Called by the prefab's button event; the handler receives this icon and can read
		// GetMonsterInfo from it.
		Util.SafeInvoke( m_TapHandler, this );
	}
	# endregion
}
