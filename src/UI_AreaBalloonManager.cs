/*
 * Creates screen-space balloons for map objects and moves them each frame to follow those objects.
 * It projects each tracked object's position from the map camera through the UI camera. Setup must
 * run before LateUpdate, because both cameras are read there. Balloons behind the map camera are
 * hidden, and nearer objects get higher depths so their balloons draw above farther ones.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class UI_AreaBalloonManager : MonoBehaviour
{
    protected Camera m_targetCamera;
    protected Camera m_uiCamera;

    protected List<BalloonObject> m_balloons = new List<BalloonObject>();

    public void Setup(Camera objCam, Camera uiCam)
    {
        m_targetCamera = objCam;
        m_uiCamera     = uiCam;
    }

    /// <summary>
    /// Chooses a prefab by checking the model's type, then its animation, then its icon. It returns
    /// null and creates nothing for NoTouchLocation models, for animated models with no new quest
    /// at their locations, and for models with neither animation nor icon.
    /// </summary>
    public UI_AreaBalloon AddBalloon(Transform obj, QuestListModel.ModelPosition model, Action onButton)
    {
        GameObject go;
        if (model.type == "ShareHouse_Build")
        {
            go = (GameObject)GameObject.Instantiate(Resources.Load("UI/Prefabs/Area/ShareHouse/UI_ShareHouseBuildingBalloon"));
        }
        else if (model.type == "NoTouchLocation")
        {
            return null;
        }
        else if (!string.IsNullOrEmpty(model.animation))
        {
            // 在表示できる条件をチェック
            var param = Singleton<GlobalDataManager>.I.m_CurrentArea.questList;

            var locationsIds = new List<int>();
            if (model.type == "Location")
            {
                // A Location value is a single location id, and a MultiLocation value is a group
                // id that is expanded to its location ids. int.Parse throws if the value is not a
                // number.
                locationsIds.Add(int.Parse(model.value));
            }
            if (model.type == "MultiLocation")
            {
                locationsIds.AddRange(param.GetLocationIdsFromGroupId(int.Parse(model.value)));
            }

            // Any other type leaves the id list empty, so no quest matches and no balloon is made.
            var quests = param.quests.Where(q => locationsIds.Contains(q.locationId)).ToList();
            var questsToPlay = quests.Where(q => Singleton<GlobalDataManager>.I.m_CommonSaveData.IsCheckQuestNew(q, quests)).ToArray();
            if (questsToPlay.Length == 0)
                return null;

            go = (GameObject)GameObject.Instantiate(Resources.Load("UI/Prefabs/UI_AreaAnimationBalloon"));
        }
        else if (!string.IsNullOrEmpty(model.icon))
        {
            go = (GameObject)GameObject.Instantiate(Resources.Load("UI/Prefabs/UI_AreaBalloon"));
        }
        else
        {
            return null;
        }

        // Balloons live under the manager and are scaled uniformly by iconScale.
        go.transform.SetParent(transform);
        go.transform.localScale = new Vector3(model.iconScale, model.iconScale, model.iconScale);

        var balloon = go.GetComponent<UI_AreaBalloon>();
        balloon.SetOffset(new Vector3(model.iconPosX, model.iconPosY, model.iconPosZ));
        balloon.SetUp(model.icon, onButton);


        BalloonObject bo = new BalloonObject();
        bo.target  = obj;
        bo.balloon = balloon;

        m_balloons.Add(bo);

        return bo.balloon;
    }

    protected void LateUpdate()
    {
        for (int i = 0; i < m_balloons.Count; ++i)
        {
            // カメラとの距離を計算
            BalloonObject data = m_balloons[i];

            Vector3 dist = m_balloons[i].target.position - m_targetCamera.transform.position;
            data.distance = dist.sqrMagnitude;

            // BalloonObject is a struct, so the updated copy must be written back into the list,
            // or the new distance would be lost before sorting.
            m_balloons[i] = data;

            // カメラ内にいるかどうか
            float inner = Vector3.Dot(dist, m_targetCamera.transform.forward);
            // A positive dot product with the camera's forward means the object lies in front of
            // the camera.
            data.balloon.gameObject.SetActive(0 < inner);
        }

        // 距離ソートして描画順を決める
        int depth = -1;
        // Balloons are ordered nearest first by squared distance. Depth goes -10, -20, -30 and so
        // on, so nearer balloons keep the higher depth and draw on top.
        foreach (BalloonObject b in m_balloons.OrderBy((b) => { return b.distance; }))
        {
            // テレポが出る位置を狙ってあげる
            var tpos = b.target.transform.position;
            // The offset is scaled by the UI manager's height ratio before it is added in world
            // space.
            tpos += b.balloon.GetOffset() * Singleton<UIManager>.I.DefaultPerActiveHeightRatio;

            // マップ座標にある位置をNGUI座標に変換
            Vector3 viewPos = m_targetCamera.WorldToViewportPoint(tpos);
            Vector3 worldPos = m_uiCamera.ViewportToWorldPoint(viewPos);
            // Zeroing z keeps every balloon on the UI plane, whatever depth the viewport point
            // had.
            worldPos.z = 0.0f;
            b.balloon.gameObject.transform.position = worldPos;
            b.balloon.SetDepth(depth * 10);

            depth--;
        }
    }

    /// <summary>
    /// Pairs a tracked transform with its balloon and the last squared camera distance, which is
    /// used for sorting.
    /// </summary>
    protected struct BalloonObject
    {
        public Transform   target;
        public UI_AreaBalloon balloon;
        public float       distance;
    }
}
