using UnityEngine;

public class PoisonEffect : MonoBehaviour
{
	public float m_Scale;
	
	private MeshFilter			m_MeshFilter;
	private Mesh				m_Mesh;
	private Vector3[]			m_Vertices;
	private Vector3[]			m_OriVertices;
	private int					m_VerticesCount;
	
	
	
	void Awake ()
	{
		m_MeshFilter = GetComponent<MeshFilter> ();
		
		// mesh gives this object its own copy of the mesh, so scaling here does not change the
		// shared asset; a skinned mesh is copied the same way.
		if (m_MeshFilter != null)
		{
			m_Mesh = m_MeshFilter.mesh;
		}
		else
		{
			SkinnedMeshRenderer skinned = GetComponent<SkinnedMeshRenderer> ();
			m_Mesh = Instantiate (skinned.sharedMesh);
			skinned.sharedMesh = m_Mesh;
		}
		m_OriVertices = m_Mesh.vertices;
		m_Vertices = new Vector3[m_OriVertices.Length];
		
		m_Scale = 1.0f;
	}
	
	void Update ()
	{
		for (int i = 0, max = m_Vertices.Length; i < max; ++i)
		{
			ref Vector3 currVertice = ref m_Vertices [i];
			
			// Always scales from the stored originals, so m_Scale does not build up from frame to
			// frame; a scale of 0 flattens the mesh to its pivot.
			currVertice = m_OriVertices [i] * m_Scale;
		}
		
		// Writes every frame even when m_Scale has not changed.
		m_Mesh.vertices = m_Vertices;
	}
}
