/*
 * Shows a building's completion or upgrade logo, positioned over the building on the 2D UI.
 * PlayLogo hides the logo, binds the target and waits for the town camera's lerp time. It then
 * picks the complete logo for level 1 and the upgrade logo otherwise, plays a jingle, fills the
 * level digits, shows the logo until its animation stops and hides it again. LateUpdate reprojects
 * the position every frame while the logo is active.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 建造物のアップグレードログ.
/// </summary>
public class CompleteLogo : MonoBehaviour {

    [SerializeField] private Logo upgradeLogo;
    [SerializeField] private Logo completeLogo;

    [SerializeField] private UISprite numSprite1;
    [SerializeField] private UISprite numSprite2;

    private Building targetBuilding = null;
    private Transform centerTransform = null;

    /// <summary>
    /// ロゴを表示する.
    /// </summary>
    public IEnumerator PlayLogo(Building target)
    {
        this.gameObject.SetActive(false);

        this.targetBuilding = target;
    
        // Uses the model's town_scalePivot child as the anchor when present, otherwise the model
        // root.
        this.centerTransform = this.targetBuilding.ModelObject.transform.FindChild("town_scalePivot");
        if (this.centerTransform == null) {
            this.centerTransform = this.targetBuilding.ModelObject.transform;
        }

        this.UpdatePosition();

        yield return new WaitForSeconds(Singleton<TownManager>.I.MainCamera.posLerpTime);

        Animation playAnimation = null;

        // 完成だった
        if (target.Info.bLevel == 1) { 
            Singleton<SoundManager>.I.Play(SoundManager.JINGLE.Build_lvup, false);
            this.upgradeLogo.animation.gameObject.SetActive(false);
            this.completeLogo.animation.gameObject.SetActive(true);
            playAnimation = this.completeLogo.animation;
        } 
        // アップグレードだ
        else 
        {
            Singleton<SoundManager>.I.Play(SoundManager.JINGLE.Build_done, false);
            this.upgradeLogo.animation.gameObject.SetActive(true);
            this.completeLogo.animation.gameObject.SetActive(false);
            playAnimation = this.upgradeLogo.animation;
        }

        playAnimation.Play(playAnimation.clip.name);

        // Below 10 one digit sprite is used, e.g. level 7 gives "townfont_07". Otherwise tens and
        // units are split, e.g. 12 gives "townfont_01" and "townfont_02".
        if (10 > target.Info.bLevel) {
            this.numSprite1.gameObject.SetActive(true);
            this.numSprite2.gameObject.SetActive(false);
            this.numSprite1.spriteName = "townfont_0" + target.Info.bLevel.ToString();
        }
        else {
            this.numSprite1.gameObject.SetActive(true);
            this.numSprite2.gameObject.SetActive(true);

            this.numSprite1.spriteName = "townfont_0" + (target.Info.bLevel / 10).ToString();
            this.numSprite2.spriteName = "townfont_0" + (target.Info.bLevel % 10).ToString();
        }

        this.UpdatePosition();

        this.gameObject.SetActive(true);

        // Polls once per frame until the chosen animation stops playing.
        while (playAnimation.isPlaying) {
            yield return new WaitForEndOfFrame();
        }

        this.gameObject.SetActive(false);
    }

    private void LateUpdate()
    {
        this.UpdatePosition();
    }

    private void UpdatePosition()
    {
        // 建造物の中心からある程度の高さを付ける.
        Vector3 pos = this.centerTransform.position;
        // Lifts the anchor by the model collider's height plus 2 world units.
        pos.y += (this.targetBuilding.ModelObject.GetComponent<BoxCollider>().size.y + 2.0f);
        
        // Projects the 3D point to viewport space with the 3D camera, then back to world space
        // with the UI camera. Zeroing z keeps the logo on the UI plane.
        Vector3 view = Singleton<CameraManager>.I.root3D.camera.WorldToViewportPoint(pos);        
        Vector3 localPos = Singleton<CameraManager>.I.root2D.camera.ViewportToWorldPoint(view);
        localPos.z = 0.0f;

        this.transform.position = localPos;
    }
}
