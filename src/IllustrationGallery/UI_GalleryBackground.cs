/*
 * Loads a texture by path through ResourceManager into the UITexture on this object. Setup stores
 * the path and starts a load, and IsLoading stays true while that load's coroutine is tracked.
 * Disabling or destroying the object stops any load and unloads the assets tied to this object.
 * Enabling it starts the load again from the stored path. Reload switches to a still path built
 * from a name and does nothing when that path is already loaded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace IllustrationGallery {
    [RequireComponent(typeof(UITexture))]
    public class UI_GalleryBackground : MonoBehaviour {
        UITexture m_Texture = null;
        Coroutine m_LoadCoroutine = null;

        string m_Path = string.Empty;

        /// <summary>
        /// True from StartLoad until _Load finishes or StopLoad clears the handle, and
        /// UI_DivaGallery polls it before fading in.
        /// </summary>
        public bool IsLoading => m_LoadCoroutine != null;

        void Awake() {
            m_Texture = GetComponent<UITexture>();
        }

        public void Setup( string path ) {
            m_Path = path;

            // 読む
            StartLoad( false );
        }

        public void Reload( string name ) {
            // Reload does nothing before Setup has given a path.
            if( string.IsNullOrEmpty( m_Path ) ) {
                return;
            }

            string check = UI_ShareHouseUtil.CreateStillPath(name);
            if( m_Path == check ) {
                // 同じテクスチャ
                return;
            }

            // The old texture is cleared and unloaded while m_Path still holds the old path, so
            // any pending download for it is cancelled by the right hash.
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
                // StopAllCoroutines also stops the nested LoadAsync coroutine. The download still
                // queued in ResourceManager is then cancelled by the hash of m_Path, so m_Path
                // must still be the path being loaded.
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

            // Cleared once LoadAsync ends, whether or not a texture was set.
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
            // Passing true stops a load that is still tracked before a fresh one starts.
            StartLoad( true );
        }

        // OnDestroy
        private void OnDestroy() {
            Unload();
        }
    }
}
