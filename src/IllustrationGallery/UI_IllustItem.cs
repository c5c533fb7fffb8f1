/*
 * One cell of the illustration list. Setup records the cell's index, click callback and image
 * path, and captures the panel's initial depth. Loading works as in the gallery background:
 * enabling the cell loads the texture at the path, and disabling or destroying it stops the load
 * and unloads the assets tied to this object. SetDepth, SetFadeAlpha and SetItemScale let the list
 * set each cell's draw order, darkening and size.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace IllustrationGallery {
    public class UI_IllustItem : MonoBehaviour {
        /// <summary>
        /// These values are added to the panel's initial depth by SetDepth, and a higher depth
        /// draws the panel above lower ones.
        /// </summary>
        public const int CenterDepth = 12;
        public const int SideDepth = 11;
        public const int OutViewDepth = 10;

        [SerializeField] UITexture m_Texture = null;
        [SerializeField] UITexture m_Cover = null;
        [SerializeField] UIPanel m_Panel = null;

        Coroutine m_LoadCoroutine = null;

        System.Action<UI_IllustItem> m_OnClick = null;

        string m_Path = string.Empty;

        /// <summary>
        /// SetDepth adds to this base rather than to the current depth, so repeated calls don't
        /// pile up. With a base of 5, SetDepth(12) gives 17 and then SetDepth(10) gives 15.
        /// </summary>
        int m_InitialDepth;

        public Texture Texture => m_Texture.mainTexture;
        public int Index { get; private set; }

        private void OnClick( GameObject button ) {
            if( m_OnClick != null ) {
                m_OnClick( this );
            }
        }

        /// <summary>
        /// Setup does not load anything itself. The texture loads from OnEnable, so the path takes
        /// effect only on the next enable or through Reload.
        /// </summary>
        public void Setup( int index, IllustrationGalleryModel.Illust data, System.Action<UI_IllustItem> onClick ) {
            Index = index;
            m_OnClick = onClick;

            m_Path = data.img;
            // The panel's depth is read here, so Setup has to run before any SetDepth call or the
            // shifted depth becomes the base.
            m_InitialDepth = m_Panel.depth;
        }

        public void SetDepth( int depth ) {
            m_Panel.depth = m_InitialDepth + depth;
        }

        public void SetFadeAlpha( float alpha ) {
            // A black cover whose alpha darkens the item, where 0 leaves it uncovered.
            m_Cover.color = new Color( 0, 0, 0, alpha );
        }

        public void SetItemScale( Vector3 scale ) {
            transform.localScale = scale;
        }

        public void Reload( string name ) {
            if( string.IsNullOrEmpty( m_Path ) ) {
                return;
            }

            string check = UI_ShareHouseUtil.CreateStillPath(name);
            // The comparison is against the built still path, so passing the name of the current
            // image does nothing.
            if( m_Path == check ) {
                // 同じテクスチャ
                return;
            }

            m_Texture.mainTexture = null;
            Unload();
            StopLoad();

            m_Path = UI_ShareHouseUtil.CreateStillPath(name);
            StartLoad( false );
        }

        // ロード開始
        private void StartLoad( bool isNeedStop = true ) {
            // 指定パスが空文字の場合はロードしない
            if( string.IsNullOrEmpty( m_Path ) ) {
                return;
            }

            if( isNeedStop ) {
                StopLoad();
            }
            m_LoadCoroutine = StartCoroutine( _Load() );
        }

        // ロード中断
        private void StopLoad() {
            if( m_LoadCoroutine != null ) {
                // Stops the nested LoadAsync coroutine too, then cancels the queued download by
                // the hash of the path still held in m_Path.
                StopAllCoroutines();
                m_LoadCoroutine = null;

                // 開始チェック
                if( Singleton<ResourceManager>.IsValid() && Singleton<ResourceManager>.I.m_IsExec ) {
                    int allpyHash2 = ResourceManager.CalculateDownloadHash( m_Path );
                    Singleton<ResourceManager>.I.CancelExec( allpyHash2 );
                }
            }
        }

        private IEnumerator _Load() {
            // テクスチャの読み込み
            yield return StartCoroutine( Singleton<ResourceManager>.I.LoadAsync( m_Path, gameObject, ( AssetModel asset ) => {
                if( asset == null ) {
                    return;
                }

                // Assetがnull =読んでいるファイルが正しくない

                if( asset.asset == null ) {
                    return;
                }

                // asset.assetがnullなら読んでいるファイルにTextureが含まれていない

                Texture2D tex = asset.asset as Texture2D;
                if( tex != null ) {
                    m_Texture.mainTexture = tex;
                }
            } ) );

            // Cleared once LoadAsync ends, whether or not a texture was found.
            m_LoadCoroutine = null;
        }

        // アンロード
        private void Unload() {
            if( string.IsNullOrEmpty( m_Path ) ) {
                return;
            }

            StopLoad();
            m_Texture.mainTexture = null;

            // ResourceManagerが既に破棄されている場合のケア
            if( Singleton<ResourceManager>.IsValid() == false ) {
                return;
            }

            Singleton<ResourceManager>.I.Unload( gameObject );
        }

        // OnDisable
        private void OnDisable() {
            Unload();
        }

        // OnEnable
        private void OnEnable() {
            StartLoad( true );
        }

        // OnDestroy
        private void OnDestroy() {
            // Cleared first so no click reaches the owner while the cell is being torn down.
            m_OnClick = null;
            Unload();
        }
    }
}
