/*
 * An empty MonoBehaviour: Start and Update do nothing.
 */
using UnityEngine;

namespace CoopPortal
{
	public class RoomPlayerInfoCoop2 : MonoBehaviour
	{
	    void Start () {
		}
		
		void Update () {
		}
	}
}
