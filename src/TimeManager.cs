using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game time: the time scale of the 3D world (set by speed changes, stopped while a dialog pauses
/// the quest) and the measurements of how long the player spends in each part of the game.
/// </summary>
public class TimeManager : Singleton<TimeManager>
{
	/// <summary>One measured span: the time summed over its running laps.</summary>
	private class Measurement
	{
		public float total;
		public float startTime;
		public bool isRunning;
	}

	private float m_TimeScale = 1f;
	private bool m_IsStopped = false;
	private readonly Dictionary<TimeMeasurementLogModel.TypeId, Measurement> m_Measurements = new Dictionary<TimeMeasurementLogModel.TypeId, Measurement>();

	/// <summary>Frame time of the 3D world; 0 while the time scale is stopped.</summary>
	public float DeltaTime3D { get { return Time.deltaTime; } }

	/// <summary>Frame time of the UI, which runs on while the world is stopped.</summary>
	public float DeltaTimeUI { get { return Time.unscaledDeltaTime; } }

	/// <summary>Real time of the last frame.</summary>
	public float RealTimeSpan { get { return Time.unscaledDeltaTime; } }

	public float TimeScale { get { return Time.timeScale; } }

	public void SetTimeScale(float scale)
	{
		m_TimeScale = scale;
		if (!m_IsStopped)
		{
			Time.timeScale = scale;
		}
	}

	/// <summary>Stops the world until ResetTimeScaleFromStop; the last set scale is kept.</summary>
	public void StopTimeScale()
	{
		m_IsStopped = true;
		Time.timeScale = 0f;
	}

	public void ResetTimeScaleFromStop()
	{
		m_IsStopped = false;
		Time.timeScale = m_TimeScale;
	}

	protected override void OnDestroy()
	{
		if (instance == this)
		{
			Time.timeScale = 1f;
		}
		base.OnDestroy();
	}

	#region Measurement

	/// <summary>Starts a measurement from zero.</summary>
	public void StartMeasurement(TimeMeasurementLogModel.TypeId type)
	{
		var m = new Measurement();
		m.startTime = Time.realtimeSinceStartup;
		m.isRunning = true;
		m_Measurements[type] = m;
	}

	/// <summary>Adds the running lap to the total and holds.</summary>
	public void PauseMeasurement(TimeMeasurementLogModel.TypeId type)
	{
		Measurement m;
		if (!m_Measurements.TryGetValue(type, out m) || !m.isRunning) return;
		m.total += Time.realtimeSinceStartup - m.startTime;
		m.isRunning = false;
	}

	/// <summary>Runs a held measurement again; one never started starts here.</summary>
	public void ResumeMeasurement(TimeMeasurementLogModel.TypeId type)
	{
		Measurement m;
		if (!m_Measurements.TryGetValue(type, out m))
		{
			StartMeasurement(type);
			return;
		}
		if (m.isRunning) return;
		m.startTime = Time.realtimeSinceStartup;
		m.isRunning = true;
	}

	/// <summary>Ends a measurement and logs its time; one never started logs nothing.</summary>
	public void StopMeasurement(TimeMeasurementLogModel.TypeId type)
	{
		Measurement m;
		if (!m_Measurements.TryGetValue(type, out m)) return;
		PauseMeasurement(type);
		m_Measurements.Remove(type);
		Debug.Log(string.Format("time measurement {0}: {1:0.00}s", type, m.total));
	}

	/// <summary>Drops a measurement without logging it.</summary>
	public void ResetMeasurement(TimeMeasurementLogModel.TypeId type)
	{
		m_Measurements.Remove(type);
	}

	#endregion
}
