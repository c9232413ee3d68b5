/*
 * Fills one ranking row from the values passed in and lets the player send that row's player a
 * present. Set_Data picks the background and present sprites by whether the row is the player's
 * own or was already sent a present. It formats the score, starts the picture load, and shows a
 * medal for ranks 1 to 3 or a number for the rest. Present_ later uses the stored key.
 */
using UnityEngine;
using System.Collections;

public class Ranking_Data : MonoBehaviour {

    public UISprite Bg;
    public UILabel Name;
    public UILabel Score;
    public DownloadTexture Picture;
    public UISprite Present;
    public UISprite Rank;
    public UILabel Rank_Label;

    private string Key;

    public IEnumerator Set_Data(bool ismine, string key, string score, int rank, string image_url, string name, bool isSended)
    {

        // 내 데이터일 경우
        if (ismine)
        {
            Bg.spriteName = "lobby_scroll_bg_me";
            Present.spriteName = "lobby_scroll_sausage_time";
            // For the player's own row, and for rows already sent a present, the present button's
            // parent is hidden.
            Present.transform.parent.gameObject.SetActive(false);
        }
        else if (isSended)
        {
            Present.spriteName = "lobby_scroll_sausage_me_off";
            Present.transform.parent.gameObject.SetActive(false);
            Bg.spriteName = "lobby_scroll";
        }
        else {
            Bg.spriteName = "lobby_scroll";
        }

        //키 값 저장
        Key = key;

        //이름 할당
        Name.text = name;

        //점수 할당
        if (string.IsNullOrEmpty(score))
        {
            Score.text = "0";
        }
        else
        {
            // The score is parsed as an integer and shown with thousands separators, so 1234567
            // becomes 1,234,567.
            Score.text = (System.Convert.ToInt32(score)).ToString("#,##0");
        }

        //이미지 할당
        if (!string.IsNullOrEmpty(image_url))
        {
            Picture.url = image_url;
        }

        // This runs even when image_url is empty, in which case the picture keeps whatever url it
        // had.
        StartCoroutine(Picture.Init_Img());

        // 랭킹 할당
        if (rank < 4)
        {
            // A rank of 0 or below passes this check but matches no case, so the Rank sprite stays
            // as it was.
            switch (rank)
            {
                case 1:
                    Rank.spriteName = "lobby_scroll_gold";
                    break;
                case 2:
                    Rank.spriteName = "lobby_scroll_silver";
                    break;
                case 3:
                    Rank.spriteName = "lobby_scroll_bronze";
                    break;
            }
        }
        else
        {
            //3위 이하는 IndexLabel 출력
            Rank.enabled = false;
            Rank_Label.enabled = true;
            Rank_Label.text = rank.ToString();
        }

        yield return null;
    }

    public void Present_()
    {
        //sausage를 보냈다면 버튼 비활성화
        Present.transform.parent.gameObject.SetActive(false);
        // Passes the shown name, the key stored by Set_Data and this row to Conduit.
        StartCoroutine(GameObject.Find("Conduit").GetComponent<Conduit>().Present_Send(Name.text, Key, this));
    }

}
