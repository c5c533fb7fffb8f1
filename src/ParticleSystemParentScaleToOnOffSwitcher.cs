/*
 * Each LateUpdate activates R and deactivates N when this object's world x scale is negative, and
 * does the reverse otherwise, with zero counting as not mirrored. Both fields must be assigned.
 */
using UnityEngine;

public class ParticleSystemParentScaleToOnOffSwitcher : MonoBehaviour
{
	[SerializeField]
	private GameObject N;
	[SerializeField]
	private GameObject R;
	
	private GameObject _pNormal;
	private GameObject _pReverse;
	
	
	
	void LateUpdate()
	{
		_pNormal = N;
		_pReverse = R;
		
		float xScale = this.transform.lossyScale.x;
		
		if(xScale < 0)
		{
			_pNormal.SetActive(false);
			_pReverse.SetActive(true);
		}
		else
		{
			_pNormal.SetActive(true);
			_pReverse.SetActive(false);
		}
		
		N = _pNormal;
		R = _pReverse;
	}
}
