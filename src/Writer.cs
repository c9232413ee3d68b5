/*
 * Saves editor note entries and option values as files, under Resources in the editor or under
 * persistent data on mobile. It shares the iswrited flag with Reader.
 */
using System.IO;
using UnityEngine;

public class Writer : MonoBehaviour
{
	Reader r;
  	string m_Path;
	
	///////////////CSV 에디터/////////////////
	public bool isMobile;
		// Use this for initialization
	void Start () {
		r = GetComponent<Reader>();
		if(!isMobile)
			m_Path=  Application.dataPath+"/Resources";
		else
			m_Path=  Application.persistentDataPath + "/LarvaBeat";
		
	}


	public void Write(string timeval,string nameval,string line,string file_name)
	{

		bool iswriteable = false;
		string beforeline = string.Empty;
		if (r.iswrited)
		{
			 beforeline = File.ReadAllText(m_Path+"/"+ file_name + ".txt");
			 iswriteable = true;
		}

		string wrtieline = nameval + ":" + timeval + "," + line + ";";
		using (var stream = new FileStream(m_Path+"/"+ file_name + ".txt",FileMode.Create, FileAccess.Write))
		{
			// Create a BinaryWriter and write the values to the file.
			using (var writer = new BinaryWriter(stream))
			{
				if (iswriteable)
					writer.Write((beforeline + wrtieline).ToCharArray());

				else
				{
					// The first write uses BinaryWriter.Write(string), which prefixes the length.
					// Later writes re-emit the old text plus the entry as raw characters.
					writer.Write(wrtieline);
					r.iswrited = true;
				}
			}
		}
	}

	public void init__()
    {
		r.iswrited = false;
    }

	public void Write_Option(string value,string file_name)
	{
		r = GetComponent<Reader>();
		string o_Path;
		if (!isMobile)
			o_Path = Application.dataPath + "/Resources";
		else
			o_Path = Application.persistentDataPath;

		using (var stream = new FileStream(o_Path+"/"+file_name, FileMode.OpenOrCreate, FileAccess.Write))
		{
			// Create a BinaryWriter and write the values to the file.
			using (var writer = new BinaryWriter(stream))
			{
				
				writer.Write(value);
				print(value);
			}
		}

		// OpenOrCreate writes from the start without truncating, so the value is read back through
		// Reader and written again until the two match.
		if (r.read(file_name) != value)
			Write_Option(value, file_name);
	}
}
