/*
 * Stores a hate table as three parallel lists, where index i of tids, acs and vls together
 * describe one entry. The HateMap getter rebuilds Character.HateWrapper entries by resolving each
 * id through StageManager. The setter clears all three lists and refills them from the given
 * wrappers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Coop_Model_Hate : Coop_Model_Base
{	
	public List<int> tids = new List<int>();
	
	public List<float> acs = new List<float>();
	
	public List<float> vls = new List<float>();
	
	public List<Character.HateWrapper> HateMap 
	{
		get
		{
			List<Character.HateWrapper> retMap = new List<Character.HateWrapper>();
			// Reads acs and vls at each index of tids, so those two lists must be at least as long
			// as tids.
			for(int i=0;i<tids.Count;i++)
			{
				StageObject tSo = Singleton<StageManager>.I.GetStageObject(tids[i]);
				Hate tHate = new Hate();
				tHate.Accumulation = acs[i];
				tHate.Volatilization = vls[i];
				retMap.Add(new Character.HateWrapper(tSo, tHate));
			}
			return retMap;
		}
		set
		{
			tids.Clear();
			acs.Clear();
			vls.Clear();
			for(int i=0;i<value.Count;i++)
			{
				Character.HateWrapper tWrap = value[i];
				int id = Singleton<StageManager>.I.GetStageObjectId(tWrap.Key);
				Hate tHate = tWrap.Value;
				tids.Add(id);
				acs.Add(tHate.Accumulation);
				vls.Add(tHate.Volatilization);
			}
		}
	}
	
	public Coop_Model_Hate()
    {
        packet_type = PACKET_TYPE.HATE;
    }
}
