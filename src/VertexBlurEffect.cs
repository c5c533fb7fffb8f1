/*
 * Builds a ribbon mesh that trails behind two moving points, A and B. Start fills all 26 vertices
 * with the current A and B positions, each divided component-wise by P's world scale. Each Update
 * then shifts a four-sample history of those positions, and AddTriangle fills the gaps between
 * samples with cubic Hermite curve points. UpdateTriangle then rebuilds the mesh from the result.
 * Even vertex indices belong to A's trail and odd ones to B's, running from the newest sample at
 * 0/1 to the oldest at 24/25. LateUpdate moves this object to the origin and zeroes the rotation's
 * x, y and z, so the stored positions are not offset by this object's position.
 */
using UnityEngine;

public class VertexBlurEffect : MonoBehaviour {

    /// <summary>
    /// Created in Start and given to the MeshFilter; its vertices, UVs and triangles are replaced
    /// every frame.
    /// </summary>
    Mesh mesh;
    [SerializeField]
    private Transform P;
    [SerializeField]
    private Transform A;
    [SerializeField]
    private Transform B;
    /// <summary>
    /// 13 columns of an A vertex (even index) and a B vertex (odd index). Indices 0/1, 8/9, 16/17
    /// and 24/25 hold sampled positions from newest to oldest, and the nine columns between them
    /// hold curve points.
    /// </summary>
    Vector3[] m_Allvert;
    //保存ADdn的两两中点坐标
    Vector3[] m_VertVec;
    /// <summary>
    /// Eighteen curve points, three per gap on each side, copied into m_Allvert at the end of
    /// AddTriangle.
    /// </summary>
    Vector3[] vertexLine;
    /// <summary>
    /// Set in AddTriangle to about t³, t², t for t = 0.75, 0.5 and 0.25 (0.42 ≈ 0.421875, 0.015 ≈
    /// 0.015625).
    /// </summary>
    float[] t3;
    void Start () {
        m_Allvert = new Vector3[2 * 13];
        m_VertVec = new Vector3[2 * 5];
        mesh = new Mesh();
        // Requires a MeshFilter on this object; GetComponent returns null otherwise and this line
        // throws.
        GetComponent<MeshFilter>().sharedMesh = mesh;
        Vector3 A_Tocp = new Vector3();
        Vector3 B_Tocp = new Vector3();
        // A component of P's scale that is zero gives an infinite or NaN coordinate, since float
        // division does not throw.
        A_Tocp.x = A.position.x / P.lossyScale.x;
        A_Tocp.y = A.position.y / P.lossyScale.y;
        A_Tocp.z = A.position.z / P.lossyScale.z;
        B_Tocp.x = B.position.x / P.lossyScale.x;
        B_Tocp.y = B.position.y / P.lossyScale.y;
        B_Tocp.z = B.position.z / P.lossyScale.z;
        // Every column starts at the same A and B, so the ribbon lies flat on the A–B segment
        // until the points move and the history shifts.
        m_Allvert[25] = B_Tocp;
        m_Allvert[24] = A_Tocp;
        m_Allvert[23] = B_Tocp;
        m_Allvert[22] = A_Tocp;
        m_Allvert[21] = B_Tocp;
        m_Allvert[20] = A_Tocp;
        m_Allvert[19] = B_Tocp;
        m_Allvert[18] = A_Tocp;
        m_Allvert[17] = B_Tocp;
        m_Allvert[16] = A_Tocp;
        m_Allvert[15] = B_Tocp;
        m_Allvert[14] = A_Tocp;
        m_Allvert[13] = B_Tocp;
        m_Allvert[12] = A_Tocp;
        m_Allvert[11] = B_Tocp;
        m_Allvert[10] = A_Tocp;
        m_Allvert[9] = B_Tocp;
        m_Allvert[8] = A_Tocp;
        m_Allvert[7] = B_Tocp;
        m_Allvert[6] = A_Tocp;
        m_Allvert[5] = B_Tocp;
        m_Allvert[4] = A_Tocp;
        m_Allvert[3] = B_Tocp;
        m_Allvert[2] = A_Tocp;
        m_Allvert[1] = B_Tocp;
        m_Allvert[0] = A_Tocp;
    }

	void Update () {
        // AddTriangle must run first so UpdateTriangle uploads this frame's positions.
        AddTriangle();
        UpdateTriangle();

    }


    //动态添加三角面
    void AddTriangle()
    {
        Vector3 A_Tocp = new Vector3();
        Vector3 B_Tocp = new Vector3();
        A_Tocp.x = A.position.x / P.lossyScale.x;
        A_Tocp.y = A.position.y / P.lossyScale.y;
        A_Tocp.z = A.position.z / P.lossyScale.z;
        B_Tocp.x = B.position.x / P.lossyScale.x;
        B_Tocp.y = B.position.y / P.lossyScale.y;
        B_Tocp.z = B.position.z / P.lossyScale.z;
        // Shifts oldest first: 24/25 take 16/17 before 16/17 are overwritten, and so on down.
        // Reversing the order would copy one sample into every slot. Each sample moves one slot
        // back per frame and is dropped after reaching 24/25.
        m_Allvert[25] = m_Allvert[17];
        m_Allvert[24] = m_Allvert[16];
        m_Allvert[17] = m_Allvert[9];
        m_Allvert[16] = m_Allvert[8];
        m_Allvert[9] = m_Allvert[1];
        m_Allvert[8] = m_Allvert[0];
        m_Allvert[1] = B_Tocp;
        m_Allvert[0] = A_Tocp;
        //计算中点的向量，方向从小到大
        m_VertVec[5] = (m_Allvert[25] - m_Allvert[17]) / 2;
        m_VertVec[3] = (m_Allvert[17] - m_Allvert[9]) / 2;
        // [5] and [3] are half the chords of B's two older gaps; [7] averages them, and [1], its
        // negation, is the start tangent at the newest sample 1 in the curve below.
        m_VertVec[7] = (m_VertVec[5] + m_VertVec[3]) / 2;
        m_VertVec[1] = m_VertVec[7] * -1;
        // Same tangents for A's side, using even indices and m_VertVec[4], [2], [6], [0].
        m_VertVec[4] = (m_Allvert[24] - m_Allvert[16]) / 2;
        m_VertVec[2] = (m_Allvert[16] - m_Allvert[8]) / 2;
        m_VertVec[6] = (m_VertVec[4] + m_VertVec[2]) / 2;
        m_VertVec[0] = m_VertVec[6] * -1;
        // Rebuilt on every call.
        t3 = new float[9] { 0.42f, 0.56f, 0.75f, 0.125f, 0.25f, 0.5f, 0.015f, 0.06f, 0.25f };
        vertexLine = new Vector3[2 * 9];
        // Each point is the cubic Hermite form (2p0−2p1+m0+m1)t³ + (−3p0+3p1−2m0−m1)t² + m0·t +
        // p0, here with p0 = sample 16, p1 = sample 24, m0 = [4], m1 = [6]. For example, p0 =
        // (0,0,0), p1 = (2,0,0), m0 = m1 = (1,0,0) at t = 0.5 gives −2·0.125 + 3·0.25 + 0.5 = 1,
        // the midpoint.
        vertexLine[16] = (2 * m_Allvert[16] - 2 * m_Allvert[24] + m_VertVec[4] + m_VertVec[6]) * t3[0] + (-3 * m_Allvert[16] + 3 * m_Allvert[24] - 2 * m_VertVec[4] - m_VertVec[6]) * t3[1] + m_VertVec[4] * t3[2] + m_Allvert[16];
        vertexLine[14] = (2 * m_Allvert[16] - 2 * m_Allvert[24] + m_VertVec[4] + m_VertVec[6]) * t3[3] + (-3 * m_Allvert[16] + 3 * m_Allvert[24] - 2 * m_VertVec[4] - m_VertVec[6]) * t3[4] + m_VertVec[4] * t3[5] + m_Allvert[16];
        vertexLine[12] = (2 * m_Allvert[16] - 2 * m_Allvert[24] + m_VertVec[4] + m_VertVec[6]) * t3[6] + (-3 * m_Allvert[16] + 3 * m_Allvert[24] - 2 * m_VertVec[4] - m_VertVec[6]) * t3[7] + m_VertVec[4] * t3[8] + m_Allvert[16];
        // Gap between samples 8 and 16, tangents [2] and [4].
        vertexLine[10] = (2 * m_Allvert[8] - 2 * m_Allvert[16] + m_VertVec[2] + m_VertVec[4]) * t3[0] + (-3 * m_Allvert[8] + 3 * m_Allvert[16] - 2 * m_VertVec[2] - m_VertVec[4]) * t3[1] + m_VertVec[2] * t3[2] + m_Allvert[8];
        vertexLine[8] = (2 * m_Allvert[8] - 2 * m_Allvert[16] + m_VertVec[2] + m_VertVec[4]) * t3[3] + (-3 * m_Allvert[8] + 3 * m_Allvert[16] - 2 * m_VertVec[2] - m_VertVec[4]) * t3[4] + m_VertVec[2] * t3[5] + m_Allvert[8];
        vertexLine[6] = (2 * m_Allvert[8] - 2 * m_Allvert[16] + m_VertVec[2] + m_VertVec[4]) * t3[6] + (-3 * m_Allvert[8] + 3 * m_Allvert[16] - 2 * m_VertVec[2] - m_VertVec[4]) * t3[7] + m_VertVec[2] * t3[8] + m_Allvert[8];
        // Gap between the newest sample 0 and sample 8, tangents [0] and [2].
        vertexLine[4] = (2 * m_Allvert[0] - 2 * m_Allvert[8] + m_VertVec[0] + m_VertVec[2]) * t3[0] + (-3 * m_Allvert[0] + 3 * m_Allvert[8] - 2 * m_VertVec[0] - m_VertVec[2]) * t3[1] + m_VertVec[0] * t3[2] + m_Allvert[0];
        vertexLine[2] = (2 * m_Allvert[0] - 2 * m_Allvert[8] + m_VertVec[0] + m_VertVec[2]) * t3[3] + (-3 * m_Allvert[0] + 3 * m_Allvert[8] - 2 * m_VertVec[0] - m_VertVec[2]) * t3[4] + m_VertVec[0] * t3[5] + m_Allvert[0];
        vertexLine[0] = (2 * m_Allvert[0] - 2 * m_Allvert[8] + m_VertVec[0] + m_VertVec[2]) * t3[6] + (-3 * m_Allvert[0] + 3 * m_Allvert[8] - 2 * m_VertVec[0] - m_VertVec[2]) * t3[7] + m_VertVec[0] * t3[8] + m_Allvert[0];
        // B's side repeats the three gaps with odd indices and tangents [5]/[7], [3]/[5], [1]/[3].
        vertexLine[17] = (2 * m_Allvert[17] - 2 * m_Allvert[25] + m_VertVec[5] + m_VertVec[7]) * t3[0] + (-3 * m_Allvert[17] + 3 * m_Allvert[25] - 2 * m_VertVec[5] - m_VertVec[7]) * t3[1] + m_VertVec[5] * t3[2] + m_Allvert[17];
        vertexLine[15] = (2 * m_Allvert[17] - 2 * m_Allvert[25] + m_VertVec[5] + m_VertVec[7]) * t3[3] + (-3 * m_Allvert[17] + 3 * m_Allvert[25] - 2 * m_VertVec[5] - m_VertVec[7]) * t3[4] + m_VertVec[5] * t3[5] + m_Allvert[17];
        vertexLine[13] = (2 * m_Allvert[17] - 2 * m_Allvert[25] + m_VertVec[5] + m_VertVec[7]) * t3[6] + (-3 * m_Allvert[17] + 3 * m_Allvert[25] - 2 * m_VertVec[5] - m_VertVec[7]) * t3[7] + m_VertVec[5] * t3[8] + m_Allvert[17];
        vertexLine[11] = (2 * m_Allvert[9] - 2 * m_Allvert[17] + m_VertVec[3] + m_VertVec[5]) * t3[0] + (-3 * m_Allvert[9] + 3 * m_Allvert[17] - 2 * m_VertVec[3] - m_VertVec[5]) * t3[1] + m_VertVec[3] * t3[2] + m_Allvert[9];
        vertexLine[9] = (2 * m_Allvert[9] - 2 * m_Allvert[17] + m_VertVec[3] + m_VertVec[5]) * t3[3] + (-3 * m_Allvert[9] + 3 * m_Allvert[17] - 2 * m_VertVec[3] - m_VertVec[5]) * t3[4] + m_VertVec[3] * t3[5] + m_Allvert[9];
        vertexLine[7] = (2 * m_Allvert[9] - 2 * m_Allvert[17] + m_VertVec[3] + m_VertVec[5]) * t3[6] + (-3 * m_Allvert[9] + 3 * m_Allvert[17] - 2 * m_VertVec[3] - m_VertVec[5]) * t3[7] + m_VertVec[3] * t3[8] + m_Allvert[9];
        vertexLine[5] = (2 * m_Allvert[1] - 2 * m_Allvert[9] + m_VertVec[1] + m_VertVec[3]) * t3[0] + (-3 * m_Allvert[1] + 3 * m_Allvert[9] - 2 * m_VertVec[1] - m_VertVec[3]) * t3[1] + m_VertVec[1] * t3[2] + m_Allvert[1];
        vertexLine[3] = (2 * m_Allvert[1] - 2 * m_Allvert[9] + m_VertVec[1] + m_VertVec[3]) * t3[3] + (-3 * m_Allvert[1] + 3 * m_Allvert[9] - 2 * m_VertVec[1] - m_VertVec[3]) * t3[4] + m_VertVec[1] * t3[5] + m_Allvert[1];
        vertexLine[1] = (2 * m_Allvert[1] - 2 * m_Allvert[9] + m_VertVec[1] + m_VertVec[3]) * t3[6] + (-3 * m_Allvert[1] + 3 * m_Allvert[9] - 2 * m_VertVec[1] - m_VertVec[3]) * t3[7] + m_VertVec[1] * t3[8] + m_Allvert[1];

        //给后十几个顶点数组赋值
        m_Allvert[23] = vertexLine[17];
        // Within each gap the t = 0.25, 0.5, 0.75 points land in increasing index toward the older
        // sample, e.g. 18, 20, 22 between 16 and 24, so the strip stays ordered for the triangle
        // list.
        m_Allvert[22] = vertexLine[16];
        m_Allvert[21] = vertexLine[15];
        m_Allvert[20] = vertexLine[14];
        m_Allvert[19] = vertexLine[13];
        m_Allvert[18] = vertexLine[12];
        m_Allvert[15] = vertexLine[11];
        m_Allvert[14] = vertexLine[10];
        m_Allvert[13] = vertexLine[9];
        m_Allvert[12] = vertexLine[8];
        m_Allvert[11] = vertexLine[7];
        m_Allvert[10] = vertexLine[6];
        m_Allvert[7] = vertexLine[5];
        m_Allvert[6] = vertexLine[4];
        m_Allvert[5] = vertexLine[3];
        m_Allvert[4] = vertexLine[2];
        m_Allvert[3] = vertexLine[1];
        m_Allvert[2] = vertexLine[0];
    }


    //更新三角面
    void UpdateTriangle()
    {
        // One UV per vertex, 26 in all, matching m_Allvert's length.
        Vector2[] new_vertsUv = new Vector2[2 * 13];
        // 12 quads between 13 columns, two triangles each: 24 × 3 = 72 indices.
        int[] new_Tri = new int[72];

        // u rises by 0.08 per column from the newest column up to 0.88, then 0.99 for the oldest;
        // v is 1 on A's edge and 0 on B's.
        new_vertsUv[0] = new Vector2(0, 1f);
        new_vertsUv[1] = new Vector2(0, 0);
        new_vertsUv[2] = new Vector2(0.08f, 1f);
        new_vertsUv[3] = new Vector2(0.08f, 0);
        new_vertsUv[4] = new Vector2(0.16f, 1f);
        new_vertsUv[5] = new Vector2(0.16f, 0);
        new_vertsUv[6] = new Vector2(0.24f, 1f);
        new_vertsUv[7] = new Vector2(0.24f, 0);
        new_vertsUv[8] = new Vector2(0.32f, 1f);
        new_vertsUv[9] = new Vector2(0.32f, 0);
        new_vertsUv[10] = new Vector2(0.4f, 1f);
        new_vertsUv[11] = new Vector2(0.4f, 0);
        new_vertsUv[12] = new Vector2(0.48f, 1f);
        new_vertsUv[13] = new Vector2(0.48f, 0);
        new_vertsUv[14] = new Vector2(0.56f, 1f);
        new_vertsUv[15] = new Vector2(0.56f, 0);
        new_vertsUv[16] = new Vector2(0.64f, 1f);
        new_vertsUv[17] = new Vector2(0.64f, 0);
        new_vertsUv[18] = new Vector2(0.72f, 1f);
        new_vertsUv[19] = new Vector2(0.72f, 0);
        new_vertsUv[20] = new Vector2(0.8f, 1f);
        new_vertsUv[21] = new Vector2(0.8f, 0);
        new_vertsUv[22] = new Vector2(0.88f, 1f);
        new_vertsUv[23] = new Vector2(0.88f, 0);
        new_vertsUv[24] = new Vector2(0.99f, 1f);
        new_vertsUv[25] = new Vector2(0.99f, 0);

        // Each quad between columns uses two triangles, such as (2,1,0) and (3,1,2); this winding
        // decides which way the recomputed normals point.
        new_Tri[0] = 2;
        new_Tri[1] = 1;
        new_Tri[2] = 0;

        new_Tri[3] = 3;
        new_Tri[4] = 1;
        new_Tri[5] = 2;

        new_Tri[6] = 4;
        new_Tri[7] = 3;
        new_Tri[8] = 2;

        new_Tri[9] = 5;
        new_Tri[10] = 3;
        new_Tri[11] = 4;

        new_Tri[12] = 6;
        new_Tri[13] = 5;
        new_Tri[14] = 4;

        new_Tri[15] = 7;
        new_Tri[16] = 5;
        new_Tri[17] = 6;

        new_Tri[18] = 8;
        new_Tri[19] = 7;
        new_Tri[20] = 6;

        new_Tri[21] = 9;
        new_Tri[22] = 7;
        new_Tri[23] = 8;

        new_Tri[24] = 10;
        new_Tri[25] = 9;
        new_Tri[26] = 8;

        new_Tri[27] = 11;
        new_Tri[28] = 9;
        new_Tri[29] = 10;

        new_Tri[30] = 12;
        new_Tri[31] = 11;
        new_Tri[32] = 10;

        new_Tri[33] = 13;
        new_Tri[34] = 11;
        new_Tri[35] = 12;

        new_Tri[36] = 14;
        new_Tri[37] = 13;
        new_Tri[38] = 12;

        new_Tri[39] = 15;
        new_Tri[40] = 13;
        new_Tri[41] = 14;

        new_Tri[42] = 16;
        new_Tri[43] = 15;
        new_Tri[44] = 14;

        new_Tri[45] = 17;
        new_Tri[46] = 15;
        new_Tri[47] = 16;

        new_Tri[48] = 18;
        new_Tri[49] = 17;
        new_Tri[50] = 16;

        new_Tri[51] = 19;
        new_Tri[52] = 17;
        new_Tri[53] = 18;

        new_Tri[54] = 20;
        new_Tri[55] = 19;
        new_Tri[56] = 18;

        new_Tri[57] = 21;
        new_Tri[58] = 19;
        new_Tri[59] = 20;

        new_Tri[60] = 22;
        new_Tri[61] = 21;
        new_Tri[62] = 20;

        new_Tri[63] = 23;
        new_Tri[64] = 21;
        new_Tri[65] = 22;

        new_Tri[66] = 24;
        new_Tri[67] = 23;
        new_Tri[68] = 22;

        new_Tri[69] = 25;
        new_Tri[70] = 23;
        new_Tri[71] = 24;


        // Vertices are assigned before triangles so indices up to 25 refer to existing vertices.
        mesh.vertices = m_Allvert;
        mesh.uv = new_vertsUv;
        mesh.triangles = new_Tri;

        // Normals and bounds depend on the new positions, so both are recomputed after every
        // rebuild.
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
    }
    /// <summary>
    /// Runs after every Update. It resets this object's position to zero and keeps only the w
    /// component of its rotation, so the vertex positions taken from A and B are not shifted by
    /// this object's position.
    /// </summary>
    private void LateUpdate()
    {
        Vector3 Roosr = new Vector3();
        Quaternion Roosr1 = new Quaternion();
        Roosr = transform.position;
        Roosr.x = 0;
        Roosr.y = 0;
        Roosr.z = 0;
        Roosr1 = transform.rotation;
        Roosr1.x = 0;
        Roosr1.y = 0;
        Roosr1.z = 0;
        transform.position = Roosr;
        transform.rotation = Roosr1;
    }
}
