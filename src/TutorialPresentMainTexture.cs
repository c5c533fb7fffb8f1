using System;
using UnityEngine;

/// <summary>
/// The main picture of a tutorial present dialog for one tutorial type.
/// </summary>
[Serializable]
public class TutorialPresentMainTexture
{
	public TutorialPresentModel.TutorialType tutorialType;
	public Texture2D texture;
}
