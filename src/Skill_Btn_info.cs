/*
 * Shows one skill as a button. Set_Btn stores the skill data and sets the icon, grade letter and
 * phase sprites, Set_Status colours the button by whether it fits the given slot, and Equiped and
 * UnEquiped toggle the equipped mark. The two public flags mirror that state for other code to
 * read.
 */
using UnityEngine;
using System.Collections;

public class Skill_Btn_info : MonoBehaviour {

    private MyConst.Constants.Skill_Data My_Data;

    public bool isEquiped = false;
    public bool can_Equip = true;

    //SkillData를 받아 버튼 세팅
    public IEnumerator Set_Btn(MyConst.Constants.Skill_Data data)
    {
        // Kept for Get_Data and Set_Status, so Set_Btn must run before either of them.
        My_Data = data;

        //아이콘 할당
        transform.FindChild("Icon").GetComponent<UISprite>().spriteName = data.Icon_Name;

        //레어도 아이콘 할당
        switch (My_Data.Grade)
        {
            case MyConst.Constants.Skill_Grade.Normal:
                // Each grade maps to a one-letter sprite: N, R, U or L.
                transform.FindChild("Grade").GetComponent<UISprite>().spriteName = "N";
                break;
            case MyConst.Constants.Skill_Grade.Rare:
                transform.FindChild("Grade").GetComponent<UISprite>().spriteName = "R";
                break;
            case MyConst.Constants.Skill_Grade.Unique:
                transform.FindChild("Grade").GetComponent<UISprite>().spriteName = "U";
                break;
            case MyConst.Constants.Skill_Grade.Legend:
                transform.FindChild("Grade").GetComponent<UISprite>().spriteName = "L";
                break;
        }

        //페이즈(4부터 2까지는 스프라이트 존재ㅣ, 1페이즈는 페이즈 관련 스프라이트를 출력 X)
        if (My_Data.Phase == 0)
        {
            // Phase 0 hides the phase sprite; any other phase shows the sprite named by its
            // number, so phase 3 uses the sprite named 3.
            transform.FindChild("Phase").GetComponent<UISprite>().enabled = false;
        }
        else
        {
            transform.FindChild("Phase").GetComponent<UISprite>().enabled = true;
            transform.FindChild("Phase").GetComponent<UISprite>().spriteName = My_Data.Phase.ToString();
        }
        

        yield return null;
    }

    //외부에서 받아갈 정보
    public MyConst.Constants.Skill_Data Get_Data()
    {
        // Returns the data from the last Set_Btn call, or the type's default value if none has
        // run.
        return My_Data;
    }

    //장착 완료 상태
    public void Equiped()
    {
        transform.FindChild("IsEquip").GetComponent<UISprite>().enabled = true;
        isEquiped = true;
    }

    //장착 미완료 상태
    public void UnEquiped()
    {
        transform.FindChild("IsEquip").GetComponent<UISprite>().enabled = false;
        isEquiped = false;
    }

    // 장착 가능여부 표시
    public void Set_Status(int index)
    {
        // 장착 가능 스킬
        if ( (My_Data.Index / 1000) == index)
        {
            // The skill fits when Index / 1000 equals index; for an integer Index such as 3012,
            // that is 3. Fitting buttons turn white and the rest turn red.
            transform.FindChild("Background").GetComponent<UISprite>().color = Color.white;
            transform.GetComponent<UIButton>().defaultColor = Color.white;

            // Called after changing defaultColor so the button shows the new colour.
            transform.GetComponent<UIButton>().UpdateColor(true, true);

            can_Equip = true;
        }
        else
        {
            transform.FindChild("Background").GetComponent<UISprite>().color = Color.red;
            transform.GetComponent<UIButton>().defaultColor = Color.red;
            transform.GetComponent<UIButton>().UpdateColor(true, true);

            can_Equip = false;
        }
    }

}
