using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A stage device that sends characters flying to a landing point: a jump pad (JumpWarp) or a
/// cannon (CannonWarp). Warp puts a character in the matching warp state; that state calls
/// ShootCharacter, which starts the flight the state then follows along an arc of height
/// flightHeight lasting flightTime seconds.
/// </summary>
public class MoveWarp : PlacementObject
{
	/// <summary>One character's flight from the device to a landing point.</summary>
	public class Flight
	{
		public Vector3 start;
		public Vector3 end;
		public float duration;
		public float height;
		public float elapsed;

		public bool IsEnd
		{
			get { return elapsed >= duration; }
		}

		/// <summary>The point of the arc after the elapsed time.</summary>
		public Vector3 GetPosition()
		{
			float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
			Vector3 pos = Vector3.Lerp(start, end, t);
			pos.y += height * 4f * t * (1f - t);
			return pos;
		}

		/// <summary>The flat direction of the flight.</summary>
		public Vector3 GetDirection()
		{
			Vector3 dir = end - start;
			dir.y = 0f;
			return dir == Vector3.zero ? Vector3.forward : dir.normalized;
		}
	}

	/// <summary>Where the device sends characters; the shot index picks one.</summary>
	public Transform[] targetPoints = new Transform[0];
	/// <summary>Used when the device has no target points: this far ahead of the device.</summary>
	public float defaultDistance = 10f;
	public float flightTime = 1.0f;
	public float flightHeight = 4.0f;
	/// <summary>A cannon (the character first waits inside) rather than a jump pad.</summary>
	public bool isCannon;

	private readonly Dictionary<Character, Flight> m_Flights = new Dictionary<Character, Flight>();

	public int TargetCount
	{
		get { return targetPoints != null ? targetPoints.Length : 0; }
	}

	/// <summary>The landing point of a shot index; out of range indices are clamped.</summary>
	public Vector3 GetTargetPosition(int index)
	{
		if (targetPoints != null && targetPoints.Length > 0)
		{
			Transform point = targetPoints[Mathf.Clamp(index, 0, targetPoints.Length - 1)];
			if (point != null)
			{
				return point.position;
			}
		}
		return myTransform.position + myTransform.forward * defaultDistance;
	}

	/// <summary>Puts the character into the warp state of this device, heading for target index.</summary>
	public virtual void Warp(Character chara, int targetIndex)
	{
		if (chara == null || chara.IsDead() || chara.StateContext == null)
		{
			return;
		}
		CharacterStateWarp state;
		if (isCannon)
		{
			state = new CharacterStateCannonWarp(chara, this, targetIndex);
		}
		else
		{
			state = new CharacterStateJumpWarp(chara, this);
		}
		chara.StateContext.SetState(state, true);
	}

	/// <summary>Starts the character's flight from where it stands to the landing point.</summary>
	public void ShootCharacter(Character chara, int targetIndex)
	{
		if (chara == null)
		{
			return;
		}
		Flight flight = new Flight();
		flight.start = chara.myTransform.position;
		flight.end = GetTargetPosition(targetIndex);
		flight.duration = Mathf.Max(flightTime, 0.01f);
		flight.height = flightHeight;
		flight.elapsed = 0f;
		m_Flights[chara] = flight;
	}

	/// <summary>The character's running flight; null when it was not shot.</summary>
	public Flight GetFlight(Character chara)
	{
		Flight flight;
		return chara != null && m_Flights.TryGetValue(chara, out flight) ? flight : null;
	}

	/// <summary>The character is down: its flight is forgotten.</summary>
	public void Land(Character chara)
	{
		if (chara != null)
		{
			m_Flights.Remove(chara);
		}
	}
}
