using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Work queued from any thread and run on the frame loop, in order, during Update.
/// </summary>
public class OperationQueue : MonoBehaviour
{
	private readonly Queue<Action> m_Operations = new Queue<Action>();

	public void Enqueue(Action operation)
	{
		lock (m_Operations)
		{
			m_Operations.Enqueue(operation);
		}
	}

	protected virtual void Update()
	{
		while (true)
		{
			Action operation;
			lock (m_Operations)
			{
				if (m_Operations.Count == 0)
				{
					return;
				}
				operation = m_Operations.Dequeue();
			}
			operation();
		}
	}
}
