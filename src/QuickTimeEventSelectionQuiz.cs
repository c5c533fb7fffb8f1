using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A quiz command: the question (val names it) shows two answers, left and right; swiping toward
/// the right one (requiredNum: 0 left, 1 right) meets the command.
/// </summary>
public class QuickTimeEventSelectionQuiz : QuickTimeEventBase
{
	const string QUIZ_PATH = "Logo/Prefabs/QuickTimerEvent/Quiz/";

	/// <summary>
	/// The assets of the quizzes named in val (comma separated).
	/// </summary>
	public static List<string> GetAssetPath(string val)
	{
		List<string> paths = new List<string>();
		if (string.IsNullOrEmpty(val))
		{
			return paths;
		}
		foreach (string name in val.Split(','))
		{
			if (!string.IsNullOrEmpty(name))
			{
				paths.Add(QUIZ_PATH + name.Trim() + ".prefab");
			}
		}
		return paths;
	}

	protected override void OnTap(Vector2 pos)
	{
		// Answers are picked by swiping.
	}

	protected override void OnSwipe(QuickTimeEventType direction)
	{
		if (direction != QuickTimeEventType.Left && direction != QuickTimeEventType.Right)
		{
			return;
		}
		int answer = direction == QuickTimeEventType.Left ? 0 : 1;
		Judge(answer == resource.requiredNum);
	}
}
