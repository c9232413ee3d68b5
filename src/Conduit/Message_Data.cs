/*
 * Shows one received gift in a message list and lets the player claim it. Set_data fills the
 * sender, remaining-time and gift image/count widgets, and keeps the id and raw kind in ID and
 * price. Take disables the claim button and runs Delete_this_Message, which posts the claim to the
 * server. On success it credits the amount through Conduit.Finance_Apply and waits for Conduit to
 * raise isApply_Finance. It then refreshes the sausage display and hands this object to
 * Lobby_manager.Reposition_Message.
 */
using UnityEngine;
using System.Collections;

public class Message_Data : MonoBehaviour {
    string URL = MyConst.Constants.Base_URL+"larva3d/gift_confirm.php";

    string ID;
    public UILabel Sender;
    public DownloadTexture dt;
    public UILabel Lesstime;
    public UILabel gift_Count;
    /// <summary>
    /// Raw kind value from Set_data; Delete_this_Message decodes it with the same thresholds to
    /// choose which Finance_Apply slot gets the amount.
    /// </summary>
    int price;

    public void Set_data(string id, string sender, int kind, string time)
    {
        price = kind ; 

        // A sender of the form event|N builds the label from N; a bare "event" has no second
        // field, so the thrown exception falls back to the raw sender text.
        try
        {
            string[] spliter = sender.Split('|');
            if (spliter[0] == "event")
            {
                Sender.text = "랭킹보상 (" + spliter[1] + "위)";
            }
            else
            {
                Sender.text = sender;
            }
        }
        catch 
        {
            Sender.text = sender;
        }

        ID = id;

        string LST=string.Empty;
        // time is a whole-hour count: 50 gives "2" plus the day suffix, then " 2" plus the hour
        // suffix. Under 24 only the hour part is written, after a leading space.
        int t=System.Convert.ToInt32(time);
        if (t >= 24)
            LST = (t / 24) + "일";

        LST =LST+" "+ t % 24 + "시간";
        Lesstime.text =LST ;

        // kind packs an item type and a count: the highest threshold it exceeds is subtracted to
        // leave the count, so 100000050 shows the candy image with X50. Delete_this_Message
        // repeats these thresholds in the same order, so both must change together.
        if (kind > 100000000)
        {
            kind -= 100000000;
            dt.url = MyConst.Constants.Base_URL + "larva3d/images/candy.png";
            gift_Count.text = "X" + kind;
        }
        else if (kind > 10000000)
        {
            kind -= 10000000;
            dt.url = MyConst.Constants.Base_URL + "larva3d/images/gold.png";
            gift_Count.text = "X" + kind;
        }
        else if (kind > 1000000)
        {
            kind -= 1000000;
            dt.url = MyConst.Constants.Base_URL + "larva3d/images/sausage.png";
            gift_Count.text = "X" + kind;
        }
        else
        {
           // Below the smallest threshold, values above 1 are shown as a gold count and anything
           // else as a single sausage.
           if(kind>1){
               dt.url = MyConst.Constants.Base_URL + "larva3d/images/gold.png";
               gift_Count.text = "X" + kind;
           }
           else{
                dt.url = MyConst.Constants.Base_URL + "larva3d/images/sausage.png";
                gift_Count.text = "X1";
           }
            
        }

        
        // The image is loaded only after one of the branches above has set dt.url.
        StartCoroutine(dt.Init_Img());
    }

    public void Take()
    {
        // The collider stays off while the request runs so a second claim cannot be sent; it is
        // turned back on only if the claim fails.
        transform.FindChild("button_take").collider.enabled = false;
        StartCoroutine(Delete_this_Message());
    }
    IEnumerator Delete_this_Message()
    {
        WWWForm wf = new WWWForm();
        wf.AddField("member_id", MyConst.Constants.My_ID);
        wf.AddField("gift_idx", ID);

        WWW w = new WWW(URL, wf);
        yield return w;
        print(w.text);
        // A network error or a reply of exactly "5" counts as failure; any other reply is treated
        // as success.
        if (!string.IsNullOrEmpty(w.error) || w.text == "5")
        {
            transform.FindChild("button_take").collider.enabled = true;
        }
        else
        {

            Conduit cd = GameObject.Find("Conduit").GetComponent<Conduit>();
            

            // The argument slot matches the image chosen in Set_data: candy goes to the second
            // argument, gold to the first and sausage to the third.
            if (price > 100000000)
            {
                price -= 100000000;
                StartCoroutine(cd.Finance_Apply(0, price, 0, 0, 0));
            }
            else if (price > 10000000)
            {
                price -= 10000000;
                StartCoroutine(cd.Finance_Apply(price, 0, 0, 0, 0));
            }
            else if (price > 1000000)
            {
                price -= 1000000;
                StartCoroutine(cd.Finance_Apply(0, 0, price, 0, 0));
            }
            else if(price==1)
            {
                StartCoroutine(cd.Finance_Apply(0, 0, 1, 0, 0));
            }
            else{
                StartCoroutine(cd.Finance_Apply(price, 0, 0, 0, 0));
            }

            // Polls once per frame until Conduit reports the finance update has finished, then
            // clears the flag so a later waiter does not see a stale true.
            while (true)
            {
                if (cd.isApply_Finance)
                {
                    cd.isApply_Finance = false;
                    break;
                }
                yield return null;
            }
            // Reaching 5 sausages passes -1 to Set_Timer; the label is then rewritten as the
            // current count over 5.
            if (cd.m_Finance.Sausage >= 5)
            {
                GameObject.Find("Manager").GetComponent<Lobby_manager>().Sausage_Timer.GetComponent<Sausage_Timer>().Set_Timer(-1);
            }
            GameObject.Find("Upper").transform.FindChild("label_sausage").GetComponent<UILabel>().text = cd.m_Finance.Sausage+"/5";
            StartCoroutine(GameObject.Find("Manager").GetComponent<Lobby_manager>().Reposition_Message(gameObject));
        }

        yield return null;
    }
}
