/*
 * Shows or hides each step's info, new icon, question mark and collider objects for one monster
 * book entry, based on that entry's unlock states. One extra step is driven by camera mode.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using TMessage = Message.Common_msg;


public class UI_MonsterBookStepController : MonoBehaviour {
	/// <summary>
	/// Groups the objects that are switched together for one step.
	/// </summary>
	[Serializable]
	public class StepInfo {
		public List<GameObject> info;
		public List<GameObject> newIcon;
		public List<GameObject> question;
		public List<Collider> collider;
	};

	[SerializeField] private List<StepInfo> m_StepInfoList;
	[SerializeField] private StepInfo m_CameraStepInfo;

	public void Setup(MonsterBook.MonsterInfo monsterInfo){
		int step, max;
		for (step = 0, max = Util.Size(monsterInfo.infoStateList); step < max; step++) {
			// States beyond the end of m_StepInfoList are skipped.
			if (Util.Within(m_StepInfoList, step)){
				StepInfo stepInfo = m_StepInfoList[step];
				MonsterBook.MonsterInfo.InfoState infoState = monsterInfo.infoStateList[step];
				// Lock shows only the question mark and colliders, Unread shows the info and new
				// icon, and any other state shows the info alone.
				bool showInfo = (infoState.state != (int)MonsterBook.MonsterInfo.InfoState.State.Lock);
				bool showIcon = (infoState.state == (int)MonsterBook.MonsterInfo.InfoState.State.Unread);
				bool showQuestion = (infoState.state == (int)MonsterBook.MonsterInfo.InfoState.State.Lock);

				SetupInfo(stepInfo, showInfo, showIcon, showQuestion);
			}
		}

		bool isExistCamera = MonsterBookExtension.Methods.ToBool(monsterInfo.cameraMode);
		// With camera mode, shows the info and icon; without it, shows the question mark and
		// colliders.
		SetupInfo(m_CameraStepInfo, isExistCamera, isExistCamera, !isExistCamera);
	}

	private static void SetupInfo(StepInfo stepInfo, bool showInfo, bool showIcon, bool showQuestion) {
		for(int i = 0, max = Util.Size(stepInfo.info); i < max; i++){
			stepInfo.info[i].SetActive(showInfo);
		}

		for(int i = 0, max = Util.Size(stepInfo.newIcon); i < max; i++){
			stepInfo.newIcon[i].SetActive(showIcon);
		}

		for(int i = 0, max = Util.Size(stepInfo.question); i < max; i++){
			stepInfo.question[i].SetActive(showQuestion);
		}

		for(int i = 0, max = Util.Size(stepInfo.collider); i < max; i++){
			// Colliders follow the question mark, so they are active only when that step is
			// hidden.
			stepInfo.collider[i].gameObject.SetActive(showQuestion);
		}
	}
}
