/*
 * Plays a gallery's one-time opening. LoadAndSetup instantiates the character asset under
 * m_CharacterRoot and stores the description and speaker. StartOpening then types the description
 * into m_Message one character per step, with a sound effect each step. LoadAndSetup must run
 * first, because StartOpening reads the stored description. OnDestroy destroys the instance and
 * releases the assets loaded for this object.
 */
using UnityEngine;
using System.Collections;

namespace IllustrationGallery {
public class UI_DivaGalleryOpening : MonoBehaviour
{
    [SerializeField] UILabel m_CharacterName;
    [SerializeField] UILabel m_Message;

    [SerializeField] Transform m_CharacterRoot;

    string m_MsgText = null;
    GameObject m_CharaObject = null;

    public void LoadAndSetup( DivaIllustrationGalleryModel.Param param, System.Action onComplete ) {
        StartCoroutine( _LoadAndSetup( param, onComplete ) );
    }

    private IEnumerator _LoadAndSetup( DivaIllustrationGalleryModel.Param param, System.Action onComplete ) {
        // Assetの読み込み
        yield return StartCoroutine( Singleton<ResourceManager>.I.LoadAsync( param.asset, gameObject, ( AssetModel asset ) => {
            if( asset == null ) {
                return;
            }

            // Assetがnull =読んでいるファイルが正しくない

            if( asset.asset == null ) {
                return;
            }

            // asset.assetがnullなら読んでいるファイルにAssetが含まれていない

            m_CharaObject = Instantiate( asset.asset ) as GameObject;
            m_CharaObject.transform.SetParent( m_CharacterRoot, false );
        } ) );

        m_MsgText = param.description;
        m_CharacterName.text = param.speaker;

        Util.SafeInvoke( onComplete );
    }

    public void StartOpening( float speed, System.Action onComplete )
    {
        StartCoroutine( _Opening( speed, onComplete ) );
    }

    private IEnumerator _Opening( float speed, System.Action onComplete ) {
        // 一旦はテキストを空にする
        m_Message.text = string.Empty;

        // 文字列加工
        string msg = m_MsgText.Replace( "<BR>", System.Environment.NewLine );

        // Example: "AB" gives a maxCount of 3 and shows "", "A" and "AB", each held for speed
        // seconds. An empty message still runs once and shows the empty string.
        int maxCount = msg.Length + 1;      // 最低でも1回は回す
        int count    = 0;
        while( maxCount != count ) {
            // 文字を伸ばしていく
            m_Message.text = msg.Substring( 0, count );
            ++count;

            // SE鳴らす
            Singleton<SoundManager>.I.Play(SoundManager.SE.text, false,0);

            // 指定速度待つ
            yield return new WaitForSeconds( speed );
        }

        // 最後の文字を読み終えてから回収するまでの待ち時間
        yield return new WaitForSeconds( 1f );

        // Fires one second after the full text has appeared.
        Util.SafeInvoke( onComplete );
    }

    private void OnDestroy()
    {
        if( m_CharaObject != null ) {
            Destroy( m_CharaObject );
        }

        if( Singleton<ResourceManager>.IsValid() ) {
            Singleton<ResourceManager>.I.Unload(gameObject);
        }
    }
}
}
