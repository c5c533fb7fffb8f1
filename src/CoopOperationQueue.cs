/*
 * Exposes the OperationQueue component on this GameObject as a static shared queue, assigned when
 * Awake runs.
 */
using UnityEngine;

public class CoopOperationQueue : OperationQueue
{
	public CoopOperationQueue()
	{
	}
	
	private static CoopOperationQueue _sharedQueue;
	public static CoopOperationQueue SharedQueue{
		get{
			return _sharedQueue;
		}
	}

	void Awake()
	{
		_sharedQueue = this.GetComponent<CoopOperationQueue>();
	}
	
}
