/*
 * Reply packet reporting which packet number arrived and whether it can be executed.
 */
using UnityEngine;

// ACKで使用するモデルここから
namespace Coop_Model
{
	//Ackを受けたときに返信するパケットクラス
	public class Coop_Model_ACK : Coop_Model_Base
	{
		public int ack;		//ACKを受診したパケット番号
		public bool positive;	//うけとったパケットを実行できるかどうか
	}
}
