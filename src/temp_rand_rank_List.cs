/*
 * Fills every child row with sample ranking data. Avatars cycle through Lobby_Char_sprite_names,
 * names count up from 1, and scores rise by 10000 per row, so the third row shows 친구 3 and 20000.
 */
using UnityEngine;
using System.Collections.Generic;

public class temp_rand_rank_List : MonoBehaviour {

    public List<GameObject> lists;

    void Awake()
    {
        for (int a = 0; a < transform.childCount; a++)
        {
            // Appends to whatever the serialized list already holds.
            lists.Add(this.transform.GetChild(a).gameObject);
        }

        for (int a = 0; a < transform.childCount; a++)
        {
            // 캐릭터 4명의 사진으로 셋팅(동일 반복)
            lists[a].transform.GetChild(0).GetComponent<UISprite>().spriteName = MyConst.Constants.Lobby_Char_sprite_names[a % MyConst.Constants.Lobby_Char_sprite_names.Length];
      

            lists[a].transform.FindChild("Player_Name").GetComponent<UILabel>().text = "친구 " + (a + 1);
            lists[a].transform.FindChild("Player_Score").GetComponent<UILabel>().text = "" + (a * 10000);
        }

    }

	// Update is called once per frame
	void Update () {
	
	}
}
