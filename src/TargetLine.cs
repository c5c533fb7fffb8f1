/*
 * Draws a short-lived arched line from parent to target with this object's LineRenderer, then
 * destroys itself. Awake caches the renderer and Start moves the object above parent. Each Update
 * rebuilds a five-point arch between the two current positions and slides the line's five
 * positions along it, with the tail lagging behind the head.
 */
using UnityEngine;

public class TargetLine : MonoBehaviour
{
    //狙いをつける
    public StageObject target;
    public StageObject parent;
    private float timer;

    LineRenderer line;

    //各点を通過するのにかかる時間
    float time = 1.0f;

    //線が消えていく時間
    float erase_time = 0.4f;

    //上げたちからのオフセット
    Vector3 offset = Vector3.up * 1.0f;	/* 地表面からのy(up)座標 */

    void Awake()
    {
        line = GetComponent<LineRenderer>();
    }

    // Use this for initialization
    void Start()
    {
        //親から少し上くらいには表示
        transform.position = parent.myTransform.position + offset;
    }

    // Update is called once per frame
    void Update()
    {
        // If either end goes missing, the line ends at once.
        if (target == null || parent == null)
        {
            Destroy(gameObject);
            return;
        }

        timer += TimeManager.I.DeltaTime3D;

        //ラインの書き終わりが1フレーム終わった時に線が消えたように見える。終わりの処理
        if (timer >= time + erase_time)
        {
            Destroy(gameObject);
            return;
        }

        //ラインの座標の部分。
        //コントロールポイントは始点終点の中心に
        //始点終点はステージオブジェクトの頭に当たる位置を
        //ステージオブジェクトから取得
        Vector3[] points = new Vector3[] { parent.myTransform.position + offset, Vector3.zero, Vector3.zero, Vector3.zero, target.myTransform.position + offset};
        // The middle three points are spaced evenly along the straight segment and lifted into an
        // arch: points 1 and 3 by distance/5, point 2 by distance/4. Example: ends 8 units apart
        // lift them 1.6, 2 and 1.6.
        Vector3 diffWeight1 = (points[points.Length - 1] - points[0]) * (1f / (points.Length - 1));
        float height = Vector3.Distance(points[0], points[points.Length - 1]);
        points[1] = points[0] + diffWeight1 * 1 + Vector3.up * (height * (1f / points.Length));
        points[2] = points[0] + diffWeight1 * 2 + Vector3.up * (height * (1f / (points.Length - 1)));
        points[3] = points[0] + diffWeight1 * 3 + Vector3.up * (height * (1f / points.Length));

        //線を書いていってるようにみせるユルユルのやつ
        float view_point = erase_time * 0.25f;
        //((n - view_point * n) / time)というかんじで消えていってる感を出してる
        line.SetPosition(0, iTween.PointOnPath(points, Mathf.Clamp01((timer - view_point * 0f) / time)));
        // view_point is 0.1, so position i trails the head by 0.1 s times i: at timer 0.5 the five
        // positions sit at path fractions 0.5 down to 0.1. Position 0 reaches the target at timer
        // 1 and position 4 at 1.4, when Update destroys the object, so the line shrinks into the
        // target.
        line.SetPosition(1, iTween.PointOnPath(points, Mathf.Clamp01((timer - view_point * 1f) / time)));
        line.SetPosition(2, iTween.PointOnPath(points, Mathf.Clamp01((timer - view_point * 2f) / time)));
        line.SetPosition(3, iTween.PointOnPath(points, Mathf.Clamp01((timer - view_point * 3f) / time)));
        line.SetPosition(4, iTween.PointOnPath(points, Mathf.Clamp01((timer - view_point * 4f) / time)));

	}

    /// <summary>
    /// The start colour is col and the end colour is the same with zero alpha, so the line fades
    /// from the head at position 0 toward the tail.
    /// </summary>
    public void SetColor(Color col)
    {
        line.SetColors(col, new Color(col.r, col.g, col.b, 0f));
    }
}
