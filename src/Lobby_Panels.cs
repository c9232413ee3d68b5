using UnityEngine;
/// <summary>
/// Serializable lets Unity show and save these references when a component holds this class as a
/// field; without it the inspector hides them.
/// </summary>
[System.Serializable]

public class Lobby_Panels
{
	/// <summary>
	/// This only groups references and is not a component; each panel must be assigned in the
	/// inspector, since unassigned ones stay null.
	/// </summary>
	public UIPanel Dif_Set_panel;
	public UIPanel Item_Shop_panel;		//장비 장착 패널
	public UIPanel Main_Lobby_panel;	//메인 로비 패널
	public UIPanel Music_Panel;			//음악 설정창
	public UIPanel Skill_Equip;			//스킬 설정창
	public UIPanel Rank_Grid_panel;		//랭킹 패널 그리드
	public UIPanel Skill_Grid_panel;	//스킬 패널 그리드
	public UIPanel Skill_Popup;			//스킬 사용 창
	public UIPanel Loading_Panel;		//로딩창
	public UIPanel Gold_Lack;			//골드 부족창
	public UIPanel Re_Mix;				//재료 재조합창
	public UIPanel Re_Smith;
	public UIPanel Event_Panel;			//이벤트 창
	public UIPanel Mix_Info;			//제작 설명창
	public UIPanel Cant_Popup;			//제작 불가창
	public UIPanel Smith_Info;			//강화 설명창
	public UIPanel Mat_Select_window;
	public UIPanel Success_Mix;			//제작 성공창
	public UIPanel Success_Smith;		//강화 성공창
	public UIPanel Fail_Smith;			//강화 실패창
	public UIPanel Challenge_panel;		//특훈 창
	public UIPanel Invite_Panel;		//초대 창
	public UIPanel Invite_Popup;		//초대 실행 중인 창
	public UIPanel Message_Panel;		//대화창
	public UIPanel Option_Panel;		//옵션창
	public UIPanel Shop_Panel;			//상점창
	public UIPanel Re_Buy;				//캐시 부족창
	public UIPanel Message_Grid_Panel;
	public UIPanel Invite_Grid;
	public UIPanel Upper;
	public UIPanel Lottery_Popup;		//복권 팝업
	public UIPanel Common_YorN_Panel;
	public UIPanel News_Window;
	public UIPanel Tutorial_Panel;
	public UIPanel Challenge_Popup;
	public UIPanel gift_Lottery;
	public UIPanel Package;			//패키지 구매 창
	public UIPanel Attend;			//출석 창
}
