/*
 * Base class for coop network packets, serialized to JSON through JSONSerializer with the concrete
 * type passed in. Short public fields (c, id, r, lt, u) hold the data and are wrapped by readable
 * properties, while p wraps a private field. sequence_no packs a client id and a per-client send
 * counter into one int. ToString renders a one-line summary for logging.
 */
using UnityEngine;
using System.Linq;
using System;

namespace Coop_Model
{
	[Serializable]
	public class Coop_Model_Base
	{
		// クライアント判定：０はよくわからないパケット
		public enum CLIENT_TYPE{
			NONE,
			ANDROID,
			IOS,
		}

		// 宛先発送先-1は宛先エラー
		public enum DEST_OBJECT_ID{
			ERROR_ID = -1,
			
			COOP_MANAGER_ID = 1000,			// COOP Manager
			STAGE_MANAGER_ID,				// Stage Manager
			STAMP_MANAGER_ID,				// Stamp Manager
			STAGE_TALK_EVENT_ID,			// Stage Talk Event
			STAGE_QUEST_TYPE_EVENT_ID,		// Stage Quest Type Event

			GIMMICK_START_ID = 2000,		// ギミックオブジェクト
					
			STAGE_OBJECT_START_ID  = 100000,
		}

		public int ClientId{
			get{
				// sequence_no is the client id times 10,000,000 plus the send number: 30000042
				// gives ClientId 3 and SendNo 42, so SendNo must stay below 10,000,000 to keep the
				// two apart.
				return sequence_no / 10000000;
			}
		}

		public int SendNo{
			get{
				return sequence_no % 10000000;
			}
		}
	  
		public String from_user_id{get;set;}
		public String to_user_id{get;set;}

		// パケットナンバー
		// - rensenInfoで連続した番号ごとに欠番がないかどうかを判定するので
		//   同じ番号を使わないように送信時に設定する必要がある
		public int sequence_no{get;set;}

		// パケットの種類。
		public int c;		// packet_type

		public PACKET_TYPE packet_type
		{
			get{
				return (PACKET_TYPE)c;
			}
			
			set{
				c = (int)value;
			}
		}
		
		// 送信先のユニークid				// -1の場合はマルチキャスト
		public int id = -1;
		public int dest_object_id{
			get{
				return id;
			}
			set{
				id = value;
			}
		}

		// 返信しているかどうか
		private bool promise = false;
		public bool p{
			get{
				return promise;
			}

			set{
				promise = value;
			}
		}

		// 再送信しているかどうか
		public bool r;
		public bool IsResent{
			get {
				return r;
			}
			set {
				r = value;
			}
		}

		// 最終送信時刻
		public float lt;
		public float lastTime{
			get{
				return lt;
			}
			set{
				lt = value;
			}
		}

		public int ct;

		// ユニークID(コマンド内が区別できるものID)
		public int u;
		public int uniqueId{
			get{
				return u;
			}
			set{
				u = value;
			}
		}

		public static int GetClientType(){
			// Always reports the ANDROID value, which is 1.
			return (int)CLIENT_TYPE.ANDROID;
		}

		public string Serialize(Type type)
		{
			return JSONSerializer.Serialize(this, type);
		}

		public string Serialize<T>() where T : Coop_Model_Base
		{
			// The typed overload only passes typeof(T), so the serializer works from T's members.
			return Serialize(typeof(T));
		}
		
		public override string ToString()
		{
			return string.Format("Packet#{0}({1}) from user `{2}' to object `{3}' of user `{4}'",
				sequence_no,
				packet_type,
				from_user_id,
				dest_object_id,
				to_user_id);
		}
	}
}
