/*
 * Shows a home icon texture that can loop one of three attention animations driven by iTween.
 * StartAnimation clears m_IsStopAnimation and calls one Set*Animation method. That method resets
 * the icon's transform, stops any tween of its own name and starts a new one whose oncomplete
 * calls the same method again. Each animation therefore repeats until the flag is true when the
 * next cycle begins.
 */
using UnityEngine;

public class UI_HomeIconBalloon : MonoBehaviour {
	public enum AnimationType : int {
		None = 0,
		Scale,
		Bound,
		Shake,
		Max
	}

	[SerializeField] public UITexture	m_TextureHomeIcon;

	/// <summary>
	/// Each size and depth accessor reads 0 and ignores writes when no texture widget is assigned.
	/// </summary>
	public int				Depth { 
		get { return (m_TextureHomeIcon != null) ? m_TextureHomeIcon.depth : 0; } 
		set { if(m_TextureHomeIcon != null) m_TextureHomeIcon.depth = value; }
	}

	public int				Width { 
		get { return (m_TextureHomeIcon != null) ? m_TextureHomeIcon.width : 0; } 
		set { if(m_TextureHomeIcon != null) m_TextureHomeIcon.width = value; }
	}

	public int				Height { 
		get { return (m_TextureHomeIcon != null) ? m_TextureHomeIcon.height : 0; } 
		set { if(m_TextureHomeIcon != null) m_TextureHomeIcon.height = value; }
	}

	public bool				m_IsStopAnimation = true;

	void Start ()
	{
		// Copies the parent's layer, which in Unity decides which cameras draw the object.
		if (transform.parent != null) {
			gameObject.layer = transform.parent.gameObject.layer;
		}
	}
	
	void Update ()
	{}

	public void Init (Texture2D texture)
	{	
		// A null texture leaves the current image and size as they are; otherwise the widget is
		// sized to the texture's pixel size.
		if (texture) {
			m_TextureHomeIcon.mainTexture = texture;
			m_TextureHomeIcon.width = texture.width;
			m_TextureHomeIcon.height = texture.height;
		}
	}

	/// <summary>
	/// None and Max fall to default: the flag is cleared but nothing plays.
	/// </summary>
	public void StartAnimation(AnimationType type)
	{	
		m_IsStopAnimation = false;
		switch (type) {
		case AnimationType.Scale: 
			SetScaleAnimation (m_TextureHomeIcon.gameObject);
			break;
		case AnimationType.Bound:
			SetBoundAnimation (m_TextureHomeIcon.gameObject);
			break;
		case AnimationType.Shake:
			SetShakeAnimation (m_TextureHomeIcon.gameObject);
			break;
		default:
			break;
		}
	}

	void SetScaleAnimation(GameObject obj)
	{	
		if (m_IsStopAnimation) return;
		
		// Stopping the named tween first keeps a restart from running two copies on the same
		// object.
		iTween.StopByName(obj, "SetScaleAnimation");
		Vector3 startScale = new Vector3 (1.25f, 0.5f, 1f);
		obj.transform.localScale = startScale;

		// Scale cycle: squash to (1.25, 0.5, 1), spring to 1 over 0.75 s with an elastic ease,
		// then a 0.01 s tween delayed 1 s snaps back to the squashed scale before the method runs
		// again.
		System.Action waitPlay = delegate() {
			System.Action onComplete = () => {
				SetScaleAnimation(obj);
			};
			//再生後1秒待機してから次を再生
			iTween.ScaleTo(obj, iTween.Hash("name", "SetScaleAnimation", "scale", startScale, "islocal", true, "time", 0.01f, "delay", 1f, "oncomplete", onComplete));
		};

		//拡縮アニメを再生
		iTween.ScaleTo(obj, iTween.Hash("name", "SetScaleAnimation", "scale", Vector3.one, "islocal", true, "time", 0.75f, "easetype", iTween.EaseType.easeOutElastic, "oncomplete", waitPlay));
	}

	void SetBoundAnimation(GameObject obj)
	{	
		if (m_IsStopAnimation) return;

		iTween.StopByName(obj, "SetBoundAnimation");
		// Local y offsets of 30, 15 and 5, each followed by a return to 0, give three ever smaller
		// hops inside one 0.5 s move that starts after a 1 s delay.
		Vector3[] path = new Vector3[6];
		path[0].Set(0, 30, 0);
		path[1].Set(0, 0, 0);
		path[2].Set(0, 15, 0);
		path[3].Set(0, 0, 0);
		path[4].Set(0, 5, 0);
		path[5].Set(0, 0, 0);
		
		System.Action onComplete = () => {
			SetBoundAnimation(obj);
		};
		
		obj.transform.localPosition = new Vector3(0, 0, 0);
		//1秒待機してから再生
		iTween.MoveTo(obj, iTween.Hash("name", "SetBoundAnimation", "path", path, "islocal", true, "time", 0.5f, "delay", 1f, "easetype", iTween.EaseType.easeOutSine, "oncomplete", onComplete));
	}

	void SetShakeAnimation(GameObject obj)
	{	
		if (m_IsStopAnimation) return;
		
		iTween.StopByName(obj, "SetShakeAnimation");
		System.Action onComplete = () => {
			SetShakeAnimation(obj);
		};
		
		// Rotation is reset each cycle so the 15 degree z shake always starts from upright.
		obj.transform.localRotation = Quaternion.identity;
		//1秒待機してから再生
		iTween.ShakeRotation(obj, iTween.Hash("name", "SetShakeAnimation", "z", 15, "islocal", true, "time", 0.75f, "delay", 1f, "easetype", iTween.EaseType.easeOutSine, "oncomplete", onComplete));
	}
}
