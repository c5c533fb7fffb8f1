using Pathfinding;
using UnityEngine;

/// <summary>
/// Holds the stage's pathfinding grid. The grid is made when the manager wakes, all walkable,
/// and remade by SetupGrid when a stage gives its own size; blocked ground is marked with
/// SetWalkable. Characters ask it whether two points lie in the same walkable region.
/// </summary>
public class PathFindingManager : Singleton<PathFindingManager>
{
	public const int DEFAULT_GRID_SIZE = 100;
	public const float DEFAULT_NODE_SIZE = 1f;

	public AstarPath path;

	protected override void Awake()
	{
		base.Awake();
		SetupPath();
	}

	private void SetupPath()
	{
		if (path == null)
		{
			path = GetComponent<AstarPath>() ?? gameObject.AddComponent<AstarPath>();
		}
		if (path.astarData == null)
		{
			path.astarData = new AstarData();
		}
		if (path.astarData.gridGraph == null)
		{
			SetupGrid(Vector3.zero, DEFAULT_GRID_SIZE, DEFAULT_GRID_SIZE, DEFAULT_NODE_SIZE);
		}
	}

	/// <summary>Remakes the grid: width x depth nodes of side nodeSize centred on center, all walkable.</summary>
	public void SetupGrid(Vector3 center, int width, int depth, float nodeSize)
	{
		if (path == null)
		{
			SetupPath();
		}
		GridGraph graph = new GridGraph();
		graph.center = center;
		graph.width = Mathf.Max(1, width);
		graph.depth = Mathf.Max(1, depth);
		graph.nodeSize = nodeSize > 0f ? nodeSize : DEFAULT_NODE_SIZE;
		graph.Scan();
		path.astarData.gridGraph = graph;
	}

	/// <summary>Marks the node nearest the position as walkable or blocked.</summary>
	public void SetWalkable(Vector3 position, bool walkable)
	{
		GridNode node = GetNearestNode(position);
		if (node != null)
		{
			node.Walkable = walkable;
		}
	}

	public GridNode GetNearestNode(Vector3 position)
	{
		SetupPath();
		GridGraph graph = path.astarData.gridGraph;
		if (graph == null)
		{
			return null;
		}
		return graph.GetNearestForce(position, new NNConstraint()).node as GridNode;
	}

	public bool IsWalkable(Vector3 position)
	{
		GridNode node = GetNearestNode(position);
		return node != null && node.Walkable;
	}

	/// <summary>True when both points are on walkable ground of one connected region.</summary>
	public bool IsSameArea(Vector3 a, Vector3 b)
	{
		GridNode na = GetNearestNode(a);
		GridNode nb = GetNearestNode(b);
		return na != null && nb != null && na.Walkable && nb.Walkable && na.Area == nb.Area;
	}
}
