/*
 * Holds the skill catalogue and the player's owned skills, and drives the lobby's skill buttons.
 * Load_Skills_DB parses the Skill_DB text resource into Skills_DB, then starts Conduit.Set_My_Char
 * and Receive_Skills. Receive_Skills fetches the player's skills from the server, resolves each
 * against the catalogue into My_Skills and equips the listed ones through Conduit. Skill_Btn_Set
 * and Skill_Change push My_Skills and a character index into Skill_Btn_info buttons. New_Data,
 * Smith and the Add_Skill_ methods pick catalogue entries and wrap them in new Skill_Data with a
 * tick-based key; only New_Data and Smith send the change to Conduit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;


public class My_Skill_Manager : MonoBehaviour {

    public Transform skill_grid;

    /// <summary>
    /// Set true once Skills_DB has been filled; nothing here resets it.
    /// </summary>
    public bool DB_is_Loaded = false;
    private List<MyConst.Constants.Skill_Data> Skills_DB = new List<MyConst.Constants.Skill_Data>(); 
    public List<MyConst.Constants.Skill_Data> My_Skills= new List<MyConst.Constants.Skill_Data>();
    /// <summary>
    /// Character index last passed to skill_reset, -1 until then; buttons receive it plus one.
    /// </summary>
    private int Char_num=-1;


    public MyConst.Constants.Skill_Data[] Get_My_Skills()
    {
        return My_Skills.ToArray();
    }

	public IEnumerator Load_Skills_DB()
	{
        // Each line must have at least ten comma-separated columns, with columns 0, 2, 3, 5, 7 and
        // 8 as integers and 4 as a number. A short line or a bad value throws, which ends the load
        // before DB_is_Loaded is set.
        StringReader SR = new StringReader((Resources.Load("Skill_DB") as TextAsset).text);

        char mc= ',';
        string s;
        while ((s = SR.ReadLine()) != null)
        {
            string[] Read_Data = s.Split(mc);

            MyConst.Constants.Skill_Grade temp_G;

            // Grade codes 1, 2 and 3 map to Rare, Unique and Legend; any other number becomes
            // Normal.
            switch (System.Convert.ToInt32(Read_Data[5]))
            {
                case 3:
                    temp_G = MyConst.Constants.Skill_Grade.Legend;
                    break;
                case 2:
                    temp_G = MyConst.Constants.Skill_Grade.Unique;
                    break;
                case 1:
                    temp_G = MyConst.Constants.Skill_Grade.Rare;
                    break;
                default:
                    temp_G = MyConst.Constants.Skill_Grade.Normal;
                    break;
            }
            MyConst.Constants.SKill_Option temp_O;

            // Codes 1, 2 and 3 give Score_Double, Heal and Decision; 21, 31, 32 and 321 give SH,
            // SD, HD and SHD; anything else gives None.
            switch (System.Convert.ToInt32(Read_Data[8]))
            {
                case 321:
                    temp_O = MyConst.Constants.SKill_Option.SHD;
                    break;
                case 32:
                    temp_O = MyConst.Constants.SKill_Option.HD;
                    break;
                case 31:
                    temp_O = MyConst.Constants.SKill_Option.SD;
                    break;
                case 21:
                    temp_O = MyConst.Constants.SKill_Option.SH;
                    break;
                case 3:
                    temp_O = MyConst.Constants.SKill_Option.Decision;
                    break;
                case 2:
                    temp_O = MyConst.Constants.SKill_Option.Heal;
                    break;
                case 1:
                    temp_O = MyConst.Constants.SKill_Option.Score_Double;
                    break;
                default:
                    temp_O = MyConst.Constants.SKill_Option.None;
                    break;
            }

            Skills_DB.Add(new MyConst.Constants.Skill_Data(System.Convert.ToInt32(Read_Data[0]), Read_Data[1], System.Convert.ToInt32(Read_Data[2]), System.Convert.ToInt32(Read_Data[3]), System.Convert.ToSingle(Read_Data[4]), temp_G, Read_Data[6], System.Convert.ToInt32(Read_Data[7]), temp_O, Read_Data[9]));
        }
        DB_is_Loaded = true;

        // Character setup and the skill fetch start only after the catalogue is complete, because
        // Receive_Skills looks every owned skill up in Skills_DB.
        yield return null;
        StartCoroutine(this.gameObject.GetComponent<Conduit>().Set_My_Char());
        StartCoroutine(Receive_Skills());
	}

    IEnumerator Receive_Skills()
    {
        Conduit cd=gameObject.GetComponent<Conduit>();

        string URL=MyConst.Constants.Base_URL+"larva3d/member_skill_list.php";
        WWWForm wf = new WWWForm();
        wf.AddField("member_id", cd.My_ID);

        WWW w = new WWW(URL, wf);
        yield return w;


        // The reply is split on '#'. If field 0 is "5" or there are fewer than three fields, the
        // method stops with My_Skills unchanged. Otherwise field 1 holds equipped keys separated
        // by '|', and field 2 holds owned skills separated by '&', each written as index?key.
        string[] split = w.text.Split('#');
        if (split[0] == "5" || split.Length < 3)
            yield break;

        string[] col = split[2].Split("&".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);


        for (int i = 0; i < col.Length; i++)
        {
            if (col[i] != null)
            {
                string[] row = col[i].Split('?');
                // An index with no catalogue entry leaves Data as Find's default result, which is
                // passed to the constructor as is.
                MyConst.Constants.Skill_Data Data =Skills_DB.Find(delegate(MyConst.Constants.Skill_Data correct_data){
                    return correct_data.Index == System.Convert.ToInt32(row[0]);
                });

                My_Skills.Add(new MyConst.Constants.Skill_Data(Data , row[1]));
            }
        }
        
        // Button data is initialised once after the owned skills are added and again after
        // equipping, so the equipped state is reflected.
        cd.Init_Btn_Data();

        string[] E_skills_Key = split[1].Split('|');
        for (int i = 0; i < E_skills_Key.Length; i++)
        {
            // Empty entries and "0" are skipped, so a field like 0|123|0 equips only the owned
            // skill whose key is 123.
            if (!string.IsNullOrEmpty(E_skills_Key[i]) && E_skills_Key[i] != "0")
            {
                cd.Skill_Equip(My_Skills.Find(delegate(MyConst.Constants.Skill_Data eq_data)
                {
                    return eq_data.Key == E_skills_Key[i];
                }));
            }
        }
        cd.Init_Btn_Data();
    }
    public void Char_Change(int index)
    {
        // The named start and stop keep at most one Skill_Change running; StopCoroutine with a
        // string only affects coroutines started with that same string.
        StopCoroutine("Skill_Change");
        StartCoroutine("Skill_Change", index);
    }


    public IEnumerator Skill_Change(int char_Num)
    {
        // Buttons take the character index plus one, the same offset Skill_Btn_Set applies to
        // Char_num.
        int index = char_Num + 1;
        // skill_grid is looked up again on every change, replacing any earlier value.
        skill_grid=GameObject.Find("Manager").GetComponent<Lobby_manager>().Panel.Skill_Grid_panel.transform.GetChild(0);
        Skill_Btn_info[] trans = skill_grid.GetComponentsInChildren<Skill_Btn_info>();
        foreach (Skill_Btn_info tr in trans)
        {
            tr.Set_Status(index);
        }
        yield return null;
    }
	private IEnumerator Skill_Btn_Set(Skill_Btn_info[] btns)
	{
		Conduit Conduit=GameObject.Find("Conduit").GetComponent<Conduit>();

        GameObject Btn_Prefab = GameObject.Find("Manager").GetComponent<Lobby_manager>().Btn_Prefab;
		
		int have_skills=0;
		
		for(int i=0 ; i<btns.Length ; i++)
		{
			// Button i shows My_Skills[i]; slots past the owned count, or holding null, are
			// hidden.
			if(My_Skills.Count>i)
			{
				if(My_Skills[i]!=null)
				{
					bool isequiped = false ;
					have_skills++;
					// Equipped state comes from an == comparison with each entry of
					// Conduit.Get_Equiqed_Skill(), which is called again on every iteration.
					for(int j=0 ; j<Conduit.Get_Equiqed_Skill().Length ; j++)
					{
						if(My_Skills[i]==Conduit.Get_Equiqed_Skill()[j])
						{
							isequiped=true;
							break;
						}
					}

                    btns[i].gameObject.SetActive(true);
                    StartCoroutine(btns[i].Set_Btn(My_Skills[i]));
					
					
					
					btns[i].Set_Status(Char_num+1);
					if(isequiped)
					{
						btns[i].Equiped();
					}
					else
					{
						btns[i].UnEquiped();
					}
					
				}
				else{
                    btns[i].gameObject.SetActive(false);
				}
			}
			else{
                btns[i].gameObject.SetActive(false);
			}
		}

        
        // skill_grid may still be unset if Skill_Change has not run yet, so it is found here
        // before repositioning.
        if (skill_grid == null)
        {
            skill_grid = GameObject.Find("Manager").GetComponent<Lobby_manager>().Panel.Skill_Grid_panel.transform.GetChild(0);
        }
		skill_grid.GetComponent<UIGrid>().Reposition();
        // The label shows the count of non-null skills from the loop, followed by a unit suffix.
        skill_grid.parent.parent.FindChild("Label").GetComponent<UILabel>().text = have_skills.ToString() + " 개";
		yield return null;
	}
	
	public void skill_reset(int char_Num, Skill_Btn_info[] btns)
	{
		Char_num=char_Num;
		// Stops any earlier Skill_Btn_Set run and frees unused assets and garbage before the
		// buttons are refilled.
		StopCoroutine("Skill_Btn_Set");
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		StartCoroutine("Skill_Btn_Set", btns);
	}
	
	public void Skill_Delete(MyConst.Constants.Skill_Data data)
	{
        StartCoroutine(GameObject.Find("Conduit").GetComponent<Conduit>().Skill_Del(data));
	}
	
	public MyConst.Constants.Skill_Data New_Data(MyConst.Constants.Skill_Grade grade, int Index)
	{
        List<MyConst.Constants.Skill_Data> datas =Skills_DB.FindAll(delegate(MyConst.Constants.Skill_Data data){
            // Candidates have the same grade, the same thousands group of Index and a last digit
            // of 0. For example, Index 2035 can match 2010 or 2020 of that grade. An empty
            // candidate list makes the indexing below throw.
            return data.Grade==grade && data.Index/1000==Index/1000 && data.Index%10==0;
        });

		// The new skill's key is the current DateTime tick count as a string. The integer
		// Random.Range excludes its upper bound, so any candidate index can be drawn.
		MyConst.Constants.Skill_Data t_Data =new MyConst.Constants.Skill_Data(datas[UnityEngine.Random.Range(0, datas.Count)], System.DateTime.Now.Ticks.ToString());
        StartCoroutine(GameObject.Find("Conduit").GetComponent<Conduit>().Skill_Add(t_Data));
		// Returns at once; the server add carries on in the coroutine.
		return t_Data;
	}

    public MyConst.Constants.Skill_Data Smith(MyConst.Constants.Skill_Data data)
    {
        MyConst.Constants.Skill_Data cd=Skills_DB.Find(delegate(MyConst.Constants.Skill_Data correct_data){
            // The upgrade is the catalogue entry whose Index is exactly one higher than the
            // current skill's.
            return correct_data.Index==data.Index+1;
        });

        MyConst.Constants.Skill_Data t_Data = new MyConst.Constants.Skill_Data(cd, System.DateTime.Now.Ticks.ToString());

        t_Data.selected = true;

        // The replacement runs in the background, and the returned skill is already marked
        // selected.
        StartCoroutine(Smith(data, t_Data));

        return t_Data;
    }
	private IEnumerator Smith(MyConst.Constants.Skill_Data del_data , MyConst.Constants.Skill_Data add_data)
	{
        Conduit cd = GameObject.Find("Conduit").GetComponent<Conduit>();
        StartCoroutine(cd.Skill_Del(del_data));

        // The add waits until Conduit signals the delete has finished, and clears that flag, so
        // the old skill is removed before the new one is stored.
        while (true)
        {
            if (cd.isSkill_del)
            {
               cd.isSkill_del = false;
               break;
            }
            yield return null;
        }
        StartCoroutine(cd.Skill_Add(add_data));
	}
	
	public MyConst.Constants.Skill_Data Select_Skill(MyConst.Constants.Skill_Data data)
	{
        // Only the first owned skill with a matching Key is marked selected and returned; no match
        // throws on cd[0].
        List<MyConst.Constants.Skill_Data> cd = My_Skills.FindAll(delegate(MyConst.Constants.Skill_Data correct_data){
            return correct_data.Key == data.Key;
        });
        cd[0].selected = true;
        return cd[0];
	}
	
	public MyConst.Constants.Skill_Data Add_Skill_YN()
	{

        List<MyConst.Constants.Skill_Data> Skills;
        // rn runs from 0 to 99. Values 0 to 9 (10%) draw a Rare base skill of group 1, and any
        // other value draws a Normal one. Like the other Add_Skill_ methods, this only builds the
        // skill and does not call Skill_Add.
        int rn = UnityEngine.Random.Range(0, 100);
        print(rn);
        
        if (rn<10)
        {
            //Rare
            Skills= Skills_DB.FindAll(delegate(MyConst.Constants.Skill_Data correct_data)
            { return correct_data.Index / 1000 == 1 && correct_data.Index % 10 == 0 && correct_data.Grade == MyConst.Constants.Skill_Grade.Rare ; });
        }
        else
        {
            //Normal
            Skills = Skills_DB.FindAll(delegate(MyConst.Constants.Skill_Data correct_data)
            { return correct_data.Index / 1000 == 1 && correct_data.Index % 10 == 0 && correct_data.Grade == MyConst.Constants.Skill_Grade.Normal ; });
        }

        return new MyConst.Constants.Skill_Data(Skills[UnityEngine.Random.Range(0, Skills.Count)], System.DateTime.Now.Ticks.ToString()); ;
	}
	public MyConst.Constants.Skill_Data Add_Skill_YP()
	{

        List<MyConst.Constants.Skill_Data> Skills;
        int rn = UnityEngine.Random.Range(0, 100);
        print(rn);
        // The odds are 2% Legend (rn 0 to 1), 10% Unique (2 to 11) and 88% Rare, all drawn from
        // group 1 base skills.
        if (rn < 2)
        {
            //Legend
            Skills = Skills_DB.FindAll(delegate(MyConst.Constants.Skill_Data correct_data)
            { return correct_data.Index / 1000 == 1 && correct_data.Index % 10 == 0 && correct_data.Grade == MyConst.Constants.Skill_Grade.Legend ; });
        }
        else if (rn < 12)
        {
            //Unique
            Skills = Skills_DB.FindAll(delegate(MyConst.Constants.Skill_Data correct_data)
            { return correct_data.Index / 1000 == 1 && correct_data.Index % 10 == 0 && correct_data.Grade == MyConst.Constants.Skill_Grade.Unique ; });
        }
        else
        {
            //Rare
            Skills = Skills_DB.FindAll(delegate(MyConst.Constants.Skill_Data correct_data)
            { return correct_data.Index / 1000 == 1 && correct_data.Index % 10 == 0 && correct_data.Grade == MyConst.Constants.Skill_Grade.Rare ; });
        }
        return new MyConst.Constants.Skill_Data(Skills[UnityEngine.Random.Range(0, Skills.Count)], System.DateTime.Now.Ticks.ToString()); ;
	}
	
	public MyConst.Constants.Skill_Data Add_Skill_RN()
	{
        List<MyConst.Constants.Skill_Data> Skills;
        int rn = UnityEngine.Random.Range(0, 100);
        print(rn);
        // Same 10% Rare split as Add_Skill_YN, drawn from group 2.
        if (rn < 10)
        {
            Skills = Skills_DB.FindAll(delegate(MyConst.Constants.Skill_Data correct_data)
            { return correct_data.Index / 1000 == 2 && correct_data.Index % 10 == 0 && correct_data.Grade == MyConst.Constants.Skill_Grade.Rare ; });
        }
        else
        {
            Skills = Skills_DB.FindAll(delegate(MyConst.Constants.Skill_Data correct_data)
            { return correct_data.Index / 1000 == 2 && correct_data.Index % 10 == 0 && correct_data.Grade == MyConst.Constants.Skill_Grade.Normal ; });
        }
        print(Skills.Count);
        return new MyConst.Constants.Skill_Data(Skills[UnityEngine.Random.Range(0, Skills.Count)], System.DateTime.Now.Ticks.ToString()); ;
	}
	public MyConst.Constants.Skill_Data Add_Skill_RP()
	{
        List<MyConst.Constants.Skill_Data> Skills;
        int rn = UnityEngine.Random.Range(0, 100);
        print(rn);
        // Same 2/10/88 split as Add_Skill_YP, drawn from group 2.
        if (rn < 2)
        {
            //Legend
            Skills = Skills_DB.FindAll(delegate(MyConst.Constants.Skill_Data correct_data)
            { return correct_data.Index / 1000 == 2 && correct_data.Index % 10 == 0 && correct_data.Grade == MyConst.Constants.Skill_Grade.Legend ; });
        }
        else if (rn < 12)
        {
            //Unique
            Skills = Skills_DB.FindAll(delegate(MyConst.Constants.Skill_Data correct_data)
            { return correct_data.Index / 1000 == 2 && correct_data.Index % 10 == 0 && correct_data.Grade == MyConst.Constants.Skill_Grade.Unique ; });
        }
        else
        {
            //Rare
            Skills = Skills_DB.FindAll(delegate(MyConst.Constants.Skill_Data correct_data)
            { return correct_data.Index / 1000 == 2 && correct_data.Index % 10 == 0 && correct_data.Grade == MyConst.Constants.Skill_Grade.Rare ; });
        }
        return new MyConst.Constants.Skill_Data(Skills[UnityEngine.Random.Range(0, Skills.Count)], System.DateTime.Now.Ticks.ToString()); ;
	}
	
	public MyConst.Constants.Skill_Data Add_Skill_BRN()
	{
        List<MyConst.Constants.Skill_Data> Skills;
        int rn = UnityEngine.Random.Range(0, 100);
        print(rn);
        // Same 10% Rare split, drawn from group 3.
        if (rn < 10)
        {
            Skills = Skills_DB.FindAll(delegate(MyConst.Constants.Skill_Data correct_data)
            { return correct_data.Index / 1000 == 3 && correct_data.Index % 10 == 0 && correct_data.Grade == MyConst.Constants.Skill_Grade.Rare ; });
        }
        else
        {
            Skills = Skills_DB.FindAll(delegate(MyConst.Constants.Skill_Data correct_data)
            { return correct_data.Index / 1000 == 3 && correct_data.Index % 10 == 0 && correct_data.Grade == MyConst.Constants.Skill_Grade.Normal ; });
        }
        return new MyConst.Constants.Skill_Data(Skills[UnityEngine.Random.Range(0, Skills.Count)], System.DateTime.Now.Ticks.ToString()); ;
	}
	public MyConst.Constants.Skill_Data Add_Skill_BRP()
	{
        List<MyConst.Constants.Skill_Data> Skills;
        int rn = UnityEngine.Random.Range(0, 100);
        print(rn);
        // Same 2/10/88 split, drawn from group 3.
        if (rn < 2)
        {
            //Legend
            Skills = Skills_DB.FindAll(delegate(MyConst.Constants.Skill_Data correct_data)
            { return correct_data.Index / 1000 == 3 && correct_data.Index % 10 == 0 && correct_data.Grade == MyConst.Constants.Skill_Grade.Legend ; });
        }
        else if (rn < 12)
        {
            //Unique
            Skills = Skills_DB.FindAll(delegate(MyConst.Constants.Skill_Data correct_data)
            { return correct_data.Index / 1000 == 3 && correct_data.Index % 10 == 0 && correct_data.Grade == MyConst.Constants.Skill_Grade.Unique ; });
        }
        else
        {
            //Rare
            Skills = Skills_DB.FindAll(delegate(MyConst.Constants.Skill_Data correct_data)
            { return correct_data.Index / 1000 == 3 && correct_data.Index % 10 == 0 && correct_data.Grade == MyConst.Constants.Skill_Grade.Rare ; });
        }
        return new MyConst.Constants.Skill_Data(Skills[UnityEngine.Random.Range(0, Skills.Count)], System.DateTime.Now.Ticks.ToString()); ;
	}
	
	public MyConst.Constants.Skill_Data Add_Skill_BLN()
	{
        List<MyConst.Constants.Skill_Data> Skills;
        int rn = UnityEngine.Random.Range(0, 100);
        print(rn);
        // Same 10% Rare split, drawn from group 4.
        if (rn < 10)
        {
            Skills = Skills_DB.FindAll(delegate(MyConst.Constants.Skill_Data correct_data)
            { return correct_data.Index / 1000 == 4 && correct_data.Index % 10 == 0 && correct_data.Grade == MyConst.Constants.Skill_Grade.Rare ; });
        }
        else
        {
            Skills = Skills_DB.FindAll(delegate(MyConst.Constants.Skill_Data correct_data)
            { return correct_data.Index / 1000 == 4 && correct_data.Index % 10 == 0 && correct_data.Grade == MyConst.Constants.Skill_Grade.Normal; });
        }
        return new MyConst.Constants.Skill_Data(Skills[UnityEngine.Random.Range(0, Skills.Count)], System.DateTime.Now.Ticks.ToString()); ;
	}
	public MyConst.Constants.Skill_Data Add_Skill_BLP()
	{
        List<MyConst.Constants.Skill_Data> Skills;
        int rn = UnityEngine.Random.Range(0, 100);
        print(rn);
        // Same 2/10/88 split, drawn from group 4.
        if (rn < 2)
        {
            //Legend
            Skills = Skills_DB.FindAll(delegate(MyConst.Constants.Skill_Data correct_data)
            { return correct_data.Index / 1000 == 4 && correct_data.Index % 10 == 0 && correct_data.Grade == MyConst.Constants.Skill_Grade.Legend; });
        }
        else if (rn < 12)
        {
            //Unique
            Skills = Skills_DB.FindAll(delegate(MyConst.Constants.Skill_Data correct_data)
            { return correct_data.Index / 1000 == 4 && correct_data.Index % 10 == 0 && correct_data.Grade == MyConst.Constants.Skill_Grade.Unique ; });
        }
        else
        {
            //Rare
            Skills = Skills_DB.FindAll(delegate(MyConst.Constants.Skill_Data correct_data)
            { return correct_data.Index / 1000 == 4 && correct_data.Index % 10 == 0 && correct_data.Grade == MyConst.Constants.Skill_Grade.Rare ; });
        }
        return new MyConst.Constants.Skill_Data(Skills[UnityEngine.Random.Range(0, Skills.Count)], System.DateTime.Now.Ticks.ToString()); ;
	}
}
