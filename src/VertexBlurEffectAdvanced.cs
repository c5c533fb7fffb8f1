using UnityEngine;

/// <summary>
/// Builds a ribbon trail between points A and B from their last Length positions, smoothed by Split
/// Hermite subdivisions per segment. Start pins the object to the origin and fills every vertex
/// with the current A and B, so the trail begins collapsed. Each Update shifts the history back,
/// stores the new sample, re-interpolates, and rebuilds UVs and triangles. LateUpdate pins the
/// object again, because the vertices are world positions divided by P's lossy scale.
/// </summary>
public class VertexBlurEffectAdvanced : MonoBehaviour {
	private Mesh mesh;
	
	[ SerializeField ] private Transform P;
	[ SerializeField ] private Transform A;
	[ SerializeField ] private Transform B;
	[ Range( 3, 200 ) ] public int Length;			//配列数軌跡の長さ
	/// <summary>
	/// Length and Split are copied at Start because the arrays are sized from these copies. Later
	/// changes in the Inspector are not applied.
	/// </summary>
	private int L;
	[ Range( 3, 5 ) ] public int Split;			//Splineの分割数
	private int S;

	/// <summary>
	/// Vertices come in pairs, A side at even indices and B side at odd. Each of the L blocks holds
	/// 2*(S+1) vertices: one key pair followed by S interpolated pairs, with one final key pair at
	/// the end.
	/// </summary>
	private Vector3[] m_Allvert;
	private int m_AllvertCount;
	private Vector3[] m_VertVec;
	private int m_AllvectCount;

	private Vector3 m_VectAverageB;
	private Vector3 m_VectAverageA;
	private Vector3 x0;
	private Vector3 x1;
	private Vector3 x2;
	private Vector3 x3;
	private Vector3 v0;
	private Vector3 v1;
	private Vector3 v2;
	private Vector3 v3;
	private float newUVx;
	private Vector3[] vertexLine;

	private float[] t3;
	private float t3_f;

	private int cursor;
	private int i;


	void Start(){
		L = Length;
		S = Split;
		// For example, L = 3 and S = 3 give 2*(1+12) = 26 vertices and 8 tangent slots.
		m_AllvertCount = 2 * (1 + L * (1 + S));
		m_AllvectCount = 2 * (1 + L);
		m_Allvert = new Vector3[ m_AllvertCount ];
		m_VertVec = new Vector3[ m_AllvectCount ];

		mesh = new Mesh();
		GetComponent<MeshFilter>().sharedMesh = mesh;

//原点に戻す
		Vector3 pos = new Vector3();
		Quaternion quater = new Quaternion();
		pos = gameObject.transform.position;
		pos.x=0.0f; pos.y=0.0f; pos.z=0.0f;
		gameObject.transform.position = pos;
		quater = gameObject.transform.rotation;
		quater.x = 0.0f; quater.y = 0.0f; quater.z = 0.0f;
		gameObject.transform.rotation = quater;

		Vector3 vertA = new Vector3();
		Vector3 vertB = new Vector3();
		vertA.x = A.position.x/P.lossyScale.x;
		vertA.y = A.position.y/P.lossyScale.y;
		vertA.z = A.position.z/P.lossyScale.z;
		vertB.x = B.position.x/P.lossyScale.x;
		vertB.y = B.position.y/P.lossyScale.y;
		vertB.z = B.position.z/P.lossyScale.z;
		for(int i=0; i<m_AllvertCount; i++){
			if( i % 2 == 0){
				m_Allvert[i] = vertA;
			}else{
				m_Allvert[i] = vertB;
			}
		}
	}
	
	void Update(){
		AddTriangle();
		UpdateTriangle();
	}


	void AddTriangle(){
		Vector3 vertA = new Vector3();
		Vector3 vertB = new Vector3();

		vertA.x = A.position.x/P.lossyScale.x;
		vertA.y = A.position.y/P.lossyScale.y;
		vertA.z = A.position.z/P.lossyScale.z;
		vertB.x = B.position.x/P.lossyScale.x;
		vertB.y = B.position.y/P.lossyScale.y;
		vertB.z = B.position.z/P.lossyScale.z;

		//過去の座標を後ろの配列に持ってくる
		for( cursor=L; cursor>0; cursor--){
			m_Allvert[ cursor * 2 * (S + 1) + 1] = m_Allvert[ (cursor - 1) * 2 * (S + 1) + 1];
			m_Allvert[ cursor * 2 * (S + 1)] = m_Allvert[ (cursor - 1) * 2 * (S + 1)];
		}
		//最新の座標を格納
		m_Allvert[ 1 ] = vertB;
		m_Allvert[ 0 ] = vertA;



//補正ベクトル//////
		for( cursor=1; cursor<L; cursor++){
			// An interior tangent is half the difference between the next key and the current key.
			// Like the A-side loop below, this loop reads the even-indexed key points.
			m_VertVec[cursor * 2 + 1] = (m_Allvert[(cursor+1) * (S + 1) * 2] - m_Allvert[cursor * (S + 1) * 2])/2.0f;
		}
		m_VectAverageB = new Vector3();
		for( cursor=1; cursor<L; cursor++){
			m_VectAverageB += m_VertVec[cursor * 2 + 1];
		}
		// The last tangent is the average of the interior ones, and the first is its negation.
		m_VertVec[(L + 1) * 2 - 1] = m_VectAverageB / (L -1);
		m_VertVec[1] = m_VertVec[(L + 1) * 2 - 1] * -1;


//補正ベクトル//////
		for( cursor=1; cursor<L; cursor++){
			m_VertVec[cursor * 2] = (m_Allvert[(cursor+1) * (S + 1) * 2] - m_Allvert[cursor * (S + 1) * 2])/2.0f;
		}
		m_VectAverageA = new Vector3();
		for( cursor=1; cursor<L; cursor++){
			m_VectAverageA += m_VertVec[cursor * 2];
		}
		m_VertVec[(L + 1) * 2 - 2] = m_VectAverageA / (L -1);
		m_VertVec[0] = m_VertVec[(L + 1) * 2 - 2] * -1;


		//補正テーブルの作成
		t3 = new float[ S * 3 ];
		t3_f = 0;
		for (cursor = 0; cursor < S; cursor++) {
			// Each sample is spaced evenly inside its segment. S = 3 gives t = 0.25, 0.5 and 0.75,
			// with t³, t² and t stored for each.
			t3_f = (float)(cursor + 1) / (S + 1);
			t3[cursor * 3] = t3_f * t3_f * t3_f;
			t3[cursor * 3 +1] = t3_f * t3_f;
			t3[cursor * 3 +2] = t3_f;
		}
		vertexLine = new Vector3[ 2 * S * L ];
		x0 = new Vector3();
		x1 = new Vector3();
		v0 = new Vector3();
		v1 = new Vector3();
		x2 = new Vector3();
		x3 = new Vector3();
		v2 = new Vector3();
		v3 = new Vector3();
		for ( cursor = L; cursor > 0; cursor--) {
			x0   	=   m_Allvert[(S + 1) * 2 * (cursor - 1)];
			x1     	=   m_Allvert[(S + 1) * 2 * (cursor)];
			v0   	=    m_VertVec[2 * (cursor - 1)];
			v1    	=    m_VertVec[2 * (cursor)];
			
			x2   	=   m_Allvert[(S + 1) * 2 * (cursor - 1) + 1];
			x3     	=   m_Allvert[(S + 1) * 2 * (cursor) + 1];
			// The B-side tangents are scaled by -0.1, and the tangent taken at cursor-1 is used at
			// the far end.
			v3   	=  	m_VertVec[2 * (cursor - 1) +1]*-0.1f;
			v2    	=  	m_VertVec[2 * (cursor) + 1]*-0.1f;
			
			for (i = 1; i <= S; i++) {
				// This is the cubic Hermite curve from x0 to x1 with tangents v0 and v1, evaluated
				// at each t. The results are stored in reverse order, A side on odd slots and B
				// side on even.
				vertexLine[S * cursor* 2 - 2 * i + 1] = (2 * x0 - 2 * x1 + v0 + v1) * t3[3 * (i - 1)] + ( -3 * x0 + 3 * x1 - 2 * v0 - v1) * t3[3 * (i - 1) + 1] + v0 * t3[3 * (i - 1) + 2] + x0;
				vertexLine[S * cursor* 2 - 2 * i] = (2 * x2 - 2 * x3 + v2 + v3) * t3[3 * (i - 1)] + ( -3 * x2 + 3 * x3 - 2 * v2 - v3) * t3[3 * (i - 1) + 1] + v2 * t3[3 * (i - 1) + 2] + x2;
			}
		}
		

		for ( cursor = 0; cursor < L; cursor++) {
			for (i = 0; i < S*2; i++) {
				// The reverse copy puts segment cursor+1 into block cursor in rising t. With S =
				// 3, the A point at t = 0.25 lands at index 2 and the B point at index 3.
				m_Allvert[cursor * ( 2 * (S + 1) ) + 2 + i] =  vertexLine[(cursor + 1) * 2 * S - 1 - i];
			}
		}

	}

	void UpdateTriangle(){

		Vector2[]	uv		= new Vector2[m_AllvertCount];
		int[]		triangle	= new int[L * (S + 1) * 6];

		// UV
		for (cursor = 0; cursor < m_AllvertCount / 2 - 1; cursor++) {
			// U rises evenly along the pairs, with V 1 on the A side and 0 on the B side. The
			// final pair is fixed at U 0.99.
			newUVx = (float)cursor / (float)((m_AllvertCount / 2.0f) - 1);
			uv[cursor * 2]		= new Vector2(newUVx, 1);
			uv[cursor * 2 + 1]	= new Vector2(newUVx, 0);
		}
		uv[m_AllvertCount -2]		= new Vector2(0.99f, 1);
		uv[m_AllvertCount - 1]	= new Vector2(0.99f, 0);
		// Triangle
		for (cursor = 0; cursor < (L * (S + 1)); cursor++) {
			// Each pair c forms a quad with pair c+1 from two triangles. There are L*(S+1) quads,
			// one fewer than the number of pairs.
			triangle[cursor * 6 +0]		= cursor * 2 + 2;
			triangle[cursor * 6 +1]		= cursor * 2 + 1;
			triangle[cursor * 6 +2]		= cursor * 2 +0;
			triangle[cursor * 6 +3]		= cursor * 2 + 3;
			triangle[cursor * 6 +4]		= cursor * 2 + 1;
			triangle[cursor * 6 +5]		= cursor * 2 + 2;
		}
		// Mesh
		mesh.vertices	= m_Allvert;
		mesh.uv		= uv;
		mesh.triangles	= triangle;
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
	}

	void LateUpdate(){
//原点に戻す
		Vector3 pos = new Vector3();
		Quaternion quater = new Quaternion();
		// The position is zeroed and the x, y and z parts of the rotation are cleared, so the
		// transform does not move the world-space vertices.
		pos = transform.position;
		pos.x=0.0f;
		pos.y=0.0f;
		pos.z=0.0f;
		transform.position = pos;
		quater = transform.rotation;
		quater.x = 0.0f;
		quater.y = 0.0f;
		quater.z = 0.0f;
		transform.rotation = quater;
	}
}
