/*
 * Runs the gallery for one building. Open stores the building id and blocks input with the frontal
 * collider, then the base open sequence calls OnPreOpen, LoadData, Setup and OnPostOpen in that
 * order. OnPreOpen fades to black and closes the top and bottom menus. LoadData requests the
 * illustration gallery model for the building, and on error it retries or falls back to the
 * outgame fatal scene. OnPostOpen switches the BGM, waits for the background, plays a one-time
 * opening for the building, fades back in and releases input, and Close restores the menus and the
 * saved BGM.
 */
using UnityEngine;
using System.Collections;

namespace IllustrationGallery {
public class UI_DivaGallery : UI_Gallery
{
    public const string AssetPath = "UI/Prefabs/Town/IllustrationGallery/UI_DivaGallery";

    [SerializeField] UILabel m_CharacterName;
    [SerializeField] UI_GalleryBackground m_Background;
    [SerializeField] GameObject m_UIRoot;
    [SerializeField] UI_DivaGalleryOpening m_Opening;

    /// <summary>
    /// Set by Open before the base open sequence starts, and read by both LoadData and OnPostOpen.
    /// </summary>
    private int m_BuildingId;

    protected override void Awake() {
        base.Awake();

        // タイトルカードとBGはロード完了後に表示するので 一旦は消しておく
        m_CharacterName.text = string.Empty;
        m_UIRoot.SetActive( false );
    }

    /// <summary>
    /// Holds the BGM that was playing before the gallery switched it, and empty means there is
    /// nothing to restore. Close resets it to empty, so the next OnPostOpen saves the BGM again.
    /// </summary>
    string m_PrevBgmName = null;
    public void Open( int buildingId, System.Action onClose )
	{
        m_BuildingId = buildingId;
        // Input stays blocked until OnPostOpen has finished the fade-in.
        Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
        Open( onClose );
    }

    protected override IEnumerator OnPreOpen()
    {
        // 少し暗転する
        bool isFinished = false;
        // The 0.3 second fade to black must finish before the menus close, so the loop below waits
        // on the callback's flag.
        Singleton<TransitionManager>.I.ColorOut( Color.black, 0f, 0.3f, null, () => {
            isFinished = true;
        }, false );

        while( !isFinished ) {
            yield return null;
        }

        Singleton<OutGameManager>.I.Menu.CloseTopMenu();
        Singleton<OutGameManager>.I.Menu.CloseBottomMenu();

        m_UIRoot.SetActive( true );
    }

    protected override void LoadData(System.Action<bool> onComplete)
	{
        DivaIllustrationGalleryModel.SendParam sendParam = new DivaIllustrationGalleryModel.SendParam();
        sendParam.buildingId = m_BuildingId;

        // 通信してイラストギャラリーモデルを取ってくる
        Singleton<NetworkManager>.I.Request< DivaIllustrationGalleryModel.SendParam, DivaIllustrationGalleryModel>(
            DivaIllustrationGalleryModel.URL, sendParam, ( DivaIllustrationGalleryModel ret ) => {
            OnCompleteLoadData(ret, onComplete);
        } );
    }

    private void OnCompleteLoadData(DivaIllustrationGalleryModel ret, System.Action<bool> onComplete) {
        // On error, Yes repeats the whole request with the same callback, so onComplete fires only
        // after a later success or after No. No reports failure and changes to the outgame fatal
        // scene.
        if (ret.Error != Error.None) {
          
            Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo, ret.Error, (Dialog.Result sel) => {
                // はいを選んだ:再取得する
                if (sel == Dialog.Result.Yes) {
                    LoadData(onComplete);
                }
                // いいえを選んだ:ギャラリーを開けなかったので失敗扱い
                else {
                    Util.SafeInvoke(onComplete, false);
                    // ギャラリーから開いているので、通信エラーでギャラリーを開けられなかった場合は、アウトゲーム(タウン)起動にもどす。
                    SceneManager.ChangeOutGame( OutGameManager.Scene.Fatal);
                    return;
                }
            });

            return;
        }

        // Stored in the base field so the base Setup can build the illustration list from it once
        // onComplete has fired.
        m_IllustData = ret.result;

        SetupUI(ret.result);

        Util.SafeInvoke(onComplete, true);
    }

    protected override IEnumerator OnPostOpen() {
        // Relies on OnCompleteLoadData having stored the response's result in m_IllustData.
        DivaIllustrationGalleryModel.Param myData = (DivaIllustrationGalleryModel.Param)m_IllustData;

        // オープニング再生の有無
        bool isNeedOpening = false;
        // The opening plays only while this building id is missing from the common save data, and
        // the id is added after playback.
        isNeedOpening = !Singleton<GlobalDataManager>.I.m_CommonSaveData.IsCheckIllustGalleryOpeningBuildingId( m_BuildingId );

        // 演出中はBGMを鳴らしたい。ギャラリー閉じるときに戻したいのでいずれ書き戻す用に保存しておく
        if (string.IsNullOrEmpty(m_PrevBgmName)) {
            // The check on an empty name keeps a second OnPostOpen without a Close from
            // overwriting the saved BGM with the gallery's own track.
            m_PrevBgmName = Singleton<SoundManager>.I.m_LastBgm;
            Singleton<SoundManager>.I.Play( myData.bgm, true );
        }

        // 背景のロード完了待ち
        while( m_Background.IsLoading ) {
            yield return null;
        }

        // The title card loads while the screen is still black, so it is ready before the fade-in.
        if( isNeedOpening ) {
            // タイトルカードのロードと設定
            bool isFinished = false;
            m_Opening.gameObject.SetActive( true );
            m_Opening.LoadAndSetup( myData, () => {
                isFinished = true;
            } );

            while( !isFinished ) {
                yield return null;
            }
        }

        // 暗転を解除する
        {
            bool isFinished = false;
            Singleton<TransitionManager>.I.ColorIn( Color.black, 0f, 0.3f, null, () => {
                isFinished = true;
            } );

            while( !isFinished ) {
                yield return null;
            }
        }

        // Input is released only after the fade-in, so the opening and list can be touched from
        // here on.
        Singleton<UIManager>.I.CommonUI.FrontalCollider = false;

        if( isNeedOpening ) {
            // オープニング再生
            bool isFinished = false;
            m_Opening.StartOpening( myData.msgSpeed, () => {
                isFinished = true;
            } );

            while( !isFinished ) {
                yield return null;
            }

            // 一度再生したらもう見れない
            Singleton<GlobalDataManager>.I.m_CommonSaveData.AddIllustGalleryOpeningBuildingId( m_BuildingId );
            m_Opening.gameObject.SetActive( false );
        }
    }

    // UIをセットアップ
    private void SetupUI( DivaIllustrationGalleryModel.Param param )
	{
        m_CharacterName.text = param.charaName;
        m_Background.Setup(param.bgImg);
    }

    // 閉じる
    protected override void Close()
    {
        Singleton<OutGameManager>.I.Menu.OpenTopMenu();
        Singleton<OutGameManager>.I.Menu.OpenBottomMenu();

        // BGM戻す
        if( string.IsNullOrEmpty(m_PrevBgmName) == false) {
            Singleton<SoundManager>.I.Play( m_PrevBgmName, true );
            m_PrevBgmName = string.Empty;
        }
        base.Close();
    
    }

}
}
