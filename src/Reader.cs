/*
 * Reads one string from a named file, under Resources in the data folder, or under the persistent
 * data path when isMobile is set. The file must start with a length-prefixed string as
 * BinaryWriter.Write(string) writes it. A missing file gives null.
 */
using UnityEngine;

public class Reader : MonoBehaviour {

	public	 bool iswrited = false; 
	
	public	bool isMobile;
	
		public string read(string file_name) { 
			
			string  BasePath;
			if(!isMobile)
			{
				 BasePath = Application.dataPath + "/Resources";
			}
			else
			{
				 BasePath = Application.persistentDataPath;
			}
			
			string info;
			System.IO.FileInfo fi = new System.IO.FileInfo(BasePath+"/"+file_name ); 
			if(fi.Exists) 
			{
				using(System.IO.FileStream fs = new System.IO.FileStream(BasePath+"/"+file_name, System.IO.FileMode.Open,  System.IO.FileAccess.Read)) 
				{
					using(System.IO.BinaryReader br = new System.IO.BinaryReader(fs))
					{
						info = br.ReadString();
					}
				}
			}
			else
			{
				info = null;
				print("Is null");
			}
			// 입력된 문자열을 반환 
			return info; 
		}	
}
