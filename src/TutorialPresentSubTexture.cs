using System;
using UnityEngine;

/// <summary>
/// A small picture of one tutorial present in the present dialog (one list holds the received
/// state, one the not yet received state).
/// </summary>
[Serializable]
public class TutorialPresentSubTexture
{
	public TutorialPresentModel.TutorialType tutorialType;
	public Texture2D texture;
}
