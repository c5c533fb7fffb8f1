/*
 * Runs the share-house screen overlay. It shows a set of UI panels by playing their open tweens,
 * or hides them with their close tweens, depending on whether status is loaded, the area is at
 * Home and no roulette is playing. It also toggles an option menu, which closes on taps that hit
 * no UI collider. Setup caches the share-house status and the current area and reruns whenever
 * GlobalDataManager reports a status change. The help and top-view handlers close the menu first.
 * Those two and view mode do nothing while the camera is being controlled or roulette plays.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class UI_ShareHouse3 : MonoBehaviour
{
    [SerializeField]
    private GameObject[] m_uiBase;

    [SerializeField]
    private GameObject m_optionRoot;
    UITweener m_optionOpen;
    UITweener m_optionClose;
    bool m_optionOpened;

    ShareHouseStatusModel.Param m_status;
    UI_Area m_area;
    bool m_uiOpened;

    protected List<UITweener> m_openTween = new List<UITweener>();
    protected List<UITweener> m_closeTween = new List<UITweener>();

    protected void Start()
    {
        // Each m_uiBase object and the option root need at least two UITweener components: the
        // first opens and the second closes.
        foreach (var go in m_uiBase)
        {
            UITweener[] tweens = go.gameObject.GetComponents<UITweener>();
            m_openTween.Add(tweens[0]);
            m_closeTween.Add(tweens[1]);
        }

        UITweener[] uiTweens = m_optionRoot.GetComponents<UITweener>();
        m_optionOpen = uiTweens[0];
        m_optionClose = uiTweens[1];

        // Rewinds the open tween so the option menu starts in its closed pose.
        m_optionOpen.ResetToBeginning();
        m_optionOpened = false;

        // モデル情報
        GlobalDataManager gm = Singleton<GlobalDataManager>.I;
        gm.OnChangeSharehouseStatus += Setup;
        Setup();
    }

    private void OnEnable()
    {
        // OnEnable runs before Start on the first enable, so the tweens may not be cached yet;
        // later enables reset the menu to closed.
        if (m_optionOpen != null)
        {
            m_optionOpen.ResetToBeginning();
            m_optionOpen.enabled = false;
        }
        if (m_optionClose != null)
        {
            m_optionClose.enabled = false;
        }
        m_optionOpened = false;

        // Subscribed here and removed in OnDisable, so taps are handled only while enabled.
        Gesture.onShortTapE += OnTap;
    }

    private void OnDisable()
    {
        Gesture.onShortTapE -= OnTap;
    }

    protected void OnDestroy()
    {
        // The manager may already be gone during teardown, so the unsubscribe is guarded.
        if (Singleton<GlobalDataManager>.IsValid())
        {
            Singleton<GlobalDataManager>.I.OnChangeSharehouseStatus -= Setup;
        }
    }

    private void Setup()
    {
        var status = Singleton<GlobalDataManager>.I.ShareHouseStatus;
        // Until a non-null status arrives, m_status stays null and Update keeps the panels hidden.
        if (status == null)
        {
            return;
        }

        // This cast throws if the current group is not a UI_Area.
        m_area = (UI_Area)Singleton<OutGameManager>.I.CurrentGroup;
        m_status = status;
    }

    protected void Update()
    {
        bool showUI = (m_status != null) && m_area && (m_area.CurrentPlace == UI_Area.PlaceBits.Home) &&
            !(Singleton<OutGameManager>.IsValid() && Singleton<OutGameManager>.I.IsPlayingRoulette());
        // Tweens restart only when visibility changes, not every frame. When showing, the open
        // tweens are enabled and played from the start while the close tweens are disabled, and
        // the reverse when hiding.
        if (showUI != m_uiOpened)
        {
            foreach (var tween in m_openTween)
            {
                tween.enabled = showUI;
                if (!tween.enabled)
                {
                    continue;
                }
                tween.ResetToBeginning();
                tween.PlayForward();
            }
            foreach (var tween in m_closeTween)
            {
                tween.enabled = !showUI;
                if (!tween.enabled)
                {
                    continue;
                }
                tween.ResetToBeginning();
                tween.PlayForward();
            }
            m_uiOpened = showUI;
        }

        // ヘルプ表示フラグを強制的に消す
        if (m_area != null && m_area.AreaWVBtn != null)
        {
            // Runs every frame, so the hide flag is reapplied even if something else clears it.
            m_area.AreaWVBtn.SetHideFlag(true);
        }
    }

    private void OnTap(Vector2 pos)
    {
        // Taps landing on a UI collider do not close the menu.
        if (UICamera.lastHit.collider != null)
        {
            return;
        }
        if (!m_optionOpened)
        {
            return;
        }
        CloseOption();
    }

    private void OnOption()
    {
        // Flips the menu state, then enables and replays only the matching tween from its start,
        // disabling the other.
        m_optionOpened = !m_optionOpened;
        m_optionOpen.enabled = m_optionOpened;
        if (m_optionOpen.enabled)
        {
            m_optionOpen.ResetToBeginning();
            m_optionOpen.PlayForward();
        }
        m_optionClose.enabled = !m_optionOpened;
        if (m_optionClose.enabled)
        {
            m_optionClose.ResetToBeginning();
            m_optionClose.PlayForward();
        }
    }

    private void CloseOption()
    {
        // Forcing the state to opened makes the toggle in OnOption always end closed and play the
        // close tween, even if the menu was already closed.
        m_optionOpened = true;
        OnOption();
    }

    protected void OnHelp()
    {
        CloseOption();

        // カメラ操作中はメニューを表示しない
        if (m_area.m_MapInfo.IsCameraControl())
        {
            return;
        }
        if (Singleton<OutGameManager>.IsValid() && Singleton<OutGameManager>.I.IsPlayingRoulette())
        {
            return;
        }

        if (m_area.AreaWVBtn != null)
        {
            m_area.AreaWVBtn.OnButton(gameObject);
        }
    }

    protected void OnTopView()
    {
        CloseOption();

        // カメラ操作中はメニューを表示しない
        if (m_area.m_MapInfo.IsCameraControl())
        {
            return;
        }
        if (Singleton<OutGameManager>.IsValid() && Singleton<OutGameManager>.I.IsPlayingRoulette())
        {
            return;
        }

        // Uses the first model object that yields a map camera transform; if none does, the camera
        // is not moved.
        var camTrans = m_area.m_modelObjects.Select(mo => mo.Value.GetMapCameraTransform()).FirstOrDefault(m => m != null);
        if (camTrans != null)
        {
            m_area.m_MapInfo.MoveTo(camTrans, 1f);
        }
    }


    private void OnViewMode()
    {
        // カメラ操作中はメニューを表示しない
        if (m_area.m_MapInfo.IsCameraControl())
        {
            return;
        }
        if (Singleton<OutGameManager>.IsValid() && Singleton<OutGameManager>.I.IsPlayingRoulette())
        {
            return;
        }

        // Unlike the other handlers, this reads the area afresh and leaves the option menu as it
        // is.
        UI_Area area = (UI_Area)Singleton<OutGameManager>.I.CurrentGroup;

        GameObject go = new GameObject("viewMode");
        go.transform.parent = area.transform;
        // The new view-mode object is parented under the area and its component stored on it.
        area.m_AreaViewMode = go.AddComponent<UI_AreaViewMode>();
    }
}
