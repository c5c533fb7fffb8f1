/*
 * Builds and animates a fan-shaped mesh. Vertex 0 is the centre, and vertexNum rim vertices spread
 * over degree degrees, each with a radius that oscillates at its own random phase and speed. Start
 * creates the mesh and arrays through SetupVerticies. Update rebuilds them if vertexNum changes,
 * then moves the rim vertices and refreshes the colours every frame.
 */
using UnityEngine;

public class RadiationPrimitive : MonoBehaviour
{
    private const float PLDEFSPEED = 0.0001f;
    private const float PLDEFCYCLE = 0.001f;


    public float speed = 1f;
    public int degree;
    public int vertexNum;

    public float range1;
    public float range2;
    public Color centerColor;
    public Color radiationColor;

    public bool isEndAlpha = false;
    Mesh mesh;
    MeshFilter meshFilter;
    Vector3[] vertices;
    Vector2[] uvs;
    int[] triangles;

    Color[] colors;
    float[] cycles;
    float[] speeds;

    // Use this for initialization
    void Start()
    {
        mesh = new Mesh();
        meshFilter = (MeshFilter)GetComponent("MeshFilter");
        mesh.Clear();
        SetupVerticies(vertexNum);
        mesh.vertices = vertices;
        mesh.triangles = triangles;
        mesh.colors = colors;
        mesh.uv = uvs;
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        meshFilter.sharedMesh = mesh;

        meshFilter.sharedMesh.name = "Radiation";
    }

    /// <summary>
    /// Rim vertices start at the centre and are placed later by Update. Each gets a random phase
    /// from 0 to 0xffff * PLDEFCYCLE and a random speed from 0 to 0xffff * PLDEFSPEED.
    /// </summary>
    void SetupVerticies(int vn)
    {
        int i = 0;

        cycles = new float[vn];
        speeds = new float[vn];
        for (i = 0; i < vn; i++)
        {
            cycles[i] = Random.Range(0f, (float)0xffff) * PLDEFCYCLE;
            speeds[i] = Random.Range(0f, (float)0xffff) * PLDEFSPEED;
        }

        vertices = new Vector3[vn + 1];
        colors = new Color[vn + 1];
        uvs = new Vector2[vn + 1];

        // center
        vertices[0] = Vector3.zero;
        colors[0] = centerColor;

        for (i = 0; i < vn; i++)
        {
            vertices[i + 1] = Vector3.zero;

            colors[i + 1] = radiationColor;
        }

        // A full circle needs vn triangles, with the last one closing back to vertex 1; a sector
        // needs vn - 1. Example: vn 4 at 360 degrees gives (0,1,2), (0,2,3), (0,3,4) and (0,4,1).
        int triangleNum = vn;

        if (degree != 360)
        {
            triangleNum = vn - 1;
        }

        triangles = new int[triangleNum * 3];

        // setup triangles
        for (i = 0; i < triangleNum; i++)
        {
			triangles[i * 3 + 0] = 0;
			triangles[i * 3 + 1] = i + 1;
			triangles[i * 3 + 2] = i + 2;
        }

        if (degree == 360)
        {
            triangles[triangles.Length - 1] = 1;
        }
    }

    void Update()
    {
        // Rebuilds the arrays and the mesh topology when vertexNum changes at runtime.
        if (vertexNum != vertices.Length - 1)
        {
            SetupVerticies(vertexNum);
            // Clearing first lets the new triangle list be assigned without referring to vertices
            // that no longer exist.
            mesh.Clear();
            mesh.vertices = vertices;
            mesh.triangles = triangles;
            mesh.uv = uvs;
        }

        //中心始点終点
        int i = 0;

        float delta = TimeManager.I.DeltaTime3D;

        // For a sector, the step puts the first and last rim vertices exactly at 0 and degree:
        // degree 90 with 4 vertices gives 0, 30, 60 and 90. A full circle divides by vertexNum so
        // the last vertex does not repeat the first. A sector needs vertexNum of at least 2.
        float a = (float)degree / ((degree != 360) ? (vertexNum - 1) : (vertexNum));
        colors[0] = centerColor;

        for (i = 0; i < vertexNum; i++)
        {
            //degree=扇形の角度
            float tmp = Mathf.Deg2Rad * (i * a);

            //range=円の大きさ
            float h = range1 + Mathf.Cos(cycles[i]) * range2;

            //h=円の半分の値
            vertices[i + 1].x = Mathf.Sin(tmp) * h;
            vertices[i + 1].y = Mathf.Cos(tmp) * h;
            // Angles run from +Y toward +X. Each radius swings between range1 - range2 and range1
            // + range2 as its phase advances by its own speed times speed and the frame delta.
            cycles[i] += speeds[i] * speed * delta;

            colors[i + 1] = radiationColor;
        }

        //扇形の時は始点終点のalpha値を0にしている
        if (isEndAlpha && degree != 360)
        {
            colors[1].a = 0;
            colors[colors.Length - 1].a = 0;
        }

        mesh.vertices = vertices;
        mesh.colors = colors;

        // Normals and bounds are recalculated every frame because the rim vertices move.
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
    }
}
