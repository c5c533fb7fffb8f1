/*
 * Action-skip packet carrying a value, a skip-condition type and a cancel flag; both constructors
 * tag it with the ACTION_SKIP packet type.
 */
using UnityEngine;
using App;

namespace Coop_Model
{
	// ActionSkip
	public class Coop_Model_ActionSkip : Coop_Model_Base
	{
		//送信するデータ
		public int data;

		//スキップ条件(AFTER_NEXT_SPAWNのみを想定)
		public int actionSkipConditionType;

		//キャンセル
		public bool cancel;

		public Coop_Model_ActionSkip()
		{
			this.packet_type = PACKET_TYPE.ACTION_SKIP;
		}

		public Coop_Model_ActionSkip( int value, int type, bool cancel = false )
		{
			this.packet_type = PACKET_TYPE.ACTION_SKIP;
			data = value;
			actionSkipConditionType = type;
			this.cancel = cancel;
		}
	}
}
