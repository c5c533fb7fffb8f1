/*
 * Holds the title background animation and the logo, and calls m_OnAnimationEnd once, on the first
 * frame in which neither the background nor the logo animation is playing.
 */
using UnityEngine;
using System;

public class UI_TitleBack : MonoBehaviour
{
	[SerializeField]
	private Animation	m_AnimationBG		= null;
	[SerializeField]
	private Animator	m_AnimatorLogo		= null;
	[SerializeField]
	private GameObject	logoObject = null;

	public Action		m_OnAnimationEnd	= null;          

	public GameObject LogoObject {
		get {
			return logoObject;
		}
	}

	public void Awake() {
		gameObject.AddComponent< MaterialDisposer >();
	}


	public bool IsPlaying()
	{
		return m_AnimationBG.isPlaying || ( m_AnimatorLogo.animation != null && m_AnimatorLogo.animation.isPlaying );
	}

	private void Start(){
		if(logoObject == null){
			return;
		}
		var sprActive = logoObject.transform.FindChild( "SpriteAnimationObject" );
		sprActive.gameObject.SetActive(false);
	}



	private void Update()
	{
		// A callback assigned after the animations have already finished runs on the next frame.
		if( m_OnAnimationEnd != null && IsPlaying() == false ) {
			m_OnAnimationEnd();
			m_OnAnimationEnd = null;
		}
	}

	private void OnDestroy()
	{
	}

}
