/*
 * Turns one passive skill into HP and SP recovery caps: a rate when ValueType is 1, a fixed amount
 * otherwise. Nums[0] feeds HP and Nums[1] feeds SP, so Nums needs at least two entries.
 */
using UnityEngine;

public class HpSpRecoveryLimit 
{

	public class HpRecoveryLimitParam {
		public bool isRate = false;
		public int  hpCutVol = -1;
		public int  hpCutRate = -1;
	}
	public class SpRecoveryLimitParam {
		public bool isRate = false;
		public int  spCutVol = -1;
		public int  spCutRate = -1;
	}

	public HpRecoveryLimitParam hpRecoveryLimitParam = new HpRecoveryLimitParam ();
	public SpRecoveryLimitParam spRecoveryLimitParam = new SpRecoveryLimitParam ();

	public void Setup( PassiveSkill ps ) 
	{
		if (ps.ValueType == 1) {
			hpRecoveryLimitParam.isRate       = true;
			hpRecoveryLimitParam.hpCutRate    = ps.Nums [0];

			spRecoveryLimitParam.isRate       = true;
			spRecoveryLimitParam.spCutRate    = ps.Nums [1];
		} else {
			hpRecoveryLimitParam.isRate       = false;
			hpRecoveryLimitParam.hpCutVol     = ps.Nums[ 0 ];

			spRecoveryLimitParam.isRate       = false;
			spRecoveryLimitParam.spCutVol     = ps.Nums[ 1 ];
		} 
	
		// If both fields are still -1, for example with ValueType 0 and Nums[0] == -1, the HP cap
		// is dropped to null. Callers must null-check each side.
		if ( hpRecoveryLimitParam.hpCutVol == -1 && hpRecoveryLimitParam.hpCutRate == -1 ) {
			hpRecoveryLimitParam = null;
		}
		if ( spRecoveryLimitParam.spCutVol == -1 && spRecoveryLimitParam.spCutRate == -1 ) {
			spRecoveryLimitParam = null;
		}
	}
}
