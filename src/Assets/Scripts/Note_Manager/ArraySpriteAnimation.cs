/*
 * Plays a flipbook animation from a texture laid out as a CountX by CountY grid of frames, on
 * either a mesh renderer's material or a UITexture. Awake builds the frame order and may start
 * playback, and Play shows the renderer and rewinds. Update advances a fractional frame counter by
 * speed frames per second according to playtype, and setTextureNumber moves the UV window onto one
 * cell.
 */
using UnityEngine;

public class ArraySpriteAnimation : MonoBehaviour 
{		
	
	public enum ePlayType{ ePT_LOOP, ePT_PINGPONG, ePT_ONCE }
	
	public int CountX;
	public int CountY;
	public int[] spriteArray;		
	
	public int nowSprite;
	float arrayNumber;
	
	public float	speed;
	
	public bool isNgui;
	
	public ePlayType playtype	= ePlayType.ePT_LOOP;
	 bool Isplaying;
	
	public bool PlayOnstart = false;
	public bool isEndSprite = false;
		
	Material		mat;
	int				PlayFoward;
	
	public GameObject eventStartReciever;
	public GameObject eventEndReciever;
	
	// Use this for initialization
	void Awake()
	{	
		if(isNgui)
		{
			mat	= GetComponent<UITexture>().material;
		}
		else
		{
			mat	= renderer.material;	
		}		
		
		if (eventStartReciever != null)
		{
			eventStartReciever.SendMessage("SpriteStart");
		}
		// The public spriteArray is rebuilt here, so values set in the inspector are replaced.
		// Rows are added from the highest row down because UV y grows upward. With CountX = 2 and
		// CountY = 2 the order is 2, 3, 0, 1, which starts at the top-left cell of the sheet.
		spriteArray = new int[CountX*CountY];
		
		
		int index = 0;
		for(int loopY=CountY-1; loopY>=0; loopY--)
		{
			for(int x=0; x<CountX; x++)
			{
				spriteArray[index] = loopY*CountX+x;
				index++;
			}
		}
		
		if(PlayOnstart)
		{
			Play ();	
		}
	}
	
	public void Play()
	{
		if(isNgui == false)
		{
			GetComponent<MeshRenderer>().enabled = true;
		}
		else
		{
			GetComponent<UITexture>().enabled = true;
		}
		
		Isplaying		= true;		
		arrayNumber = 0;
	}
	
	// Update is called once per frame
	void Update () 
	{			
		if(spriteArray == null || spriteArray.Length == 0 || !Isplaying)
			return;
		
		switch(playtype)
		{			
		case ePlayType.ePT_LOOP:
			PlayFoward = 0;
			arrayNumber = arrayNumber + speed * Time.deltaTime;
			// Resetting to 0 drops any overshoot past the last frame instead of carrying it into
			// the next cycle.
			if(arrayNumber >= spriteArray.Length) arrayNumber =0;				
			
			setTextureNumber(spriteArray[(int)arrayNumber]);
			break;
		case ePlayType.ePT_PINGPONG:
			if( PlayFoward == 0)
			{
				arrayNumber = arrayNumber + speed * Time.deltaTime;
			}
			else if( PlayFoward == 1)
			{
				arrayNumber = arrayNumber - speed * Time.deltaTime;
			}
			
			// On overshoot the counter is clamped to the last frame and the direction flips. Below
			// 0 it is clamped to the first frame and plays forward again.
			if(arrayNumber >= spriteArray.Length)
			{
				PlayFoward = 1;
				arrayNumber = spriteArray.Length -1;
			}
			else if (arrayNumber < 0)
			{
				PlayFoward = 0;
				arrayNumber = 0;
			}
			
			setTextureNumber(spriteArray[(int)arrayNumber]);
			break;
		case ePlayType.ePT_ONCE:
			PlayFoward = 0;
			arrayNumber = arrayNumber + speed * Time.deltaTime;
			// Past the last frame, the end receiver gets SpriteEnd and the renderer is hidden
			// unless isEndSprite keeps the final frame visible. Update then does nothing until
			// Play is called again.
			if(arrayNumber >= spriteArray.Length)
			{	
				if (eventEndReciever != null)
				{
					eventEndReciever.SendMessage("SpriteEnd");
				}
				
				if(isEndSprite == false && isNgui)
				{
					GetComponent<UITexture>().enabled = false;
				}
				else if(isEndSprite == false)
				{
					GetComponent<MeshRenderer>().enabled = false;	
				}
				Isplaying = false;
			}
			else
			{
				setTextureNumber(spriteArray[(int)arrayNumber]);
			}
			break;
		}
		
	}
	
	public void setTextureNumber(int number)
	{
		if(isNgui)
		{
			Vector2 offset = new Vector2();
			Vector2 scale = new Vector2();
			scale.x	= 1.0f / CountX;
			scale.y	= 1.0f / CountY;
			// The cell number picks column number % CountX and row number / CountX. In a 2 by 2
			// grid, number 3 gives a 0.5 by 0.5 window at offset (0.5, 0.5).
			offset.x = scale.x * (number%CountX);
			offset.y = scale.y * (number/CountX);
			
			GetComponent<UITexture>().uvRect = new Rect(offset.x, offset.y, scale.x, scale.y);
			
		}
		else
		{
			Vector2 offset	= mat.mainTextureOffset;
			Vector2 scale 	 = mat.mainTextureScale;
			scale.x			= 1.0f / CountX;
			scale.y			= 1.0f / CountY;
			offset.x		= scale.x * (number%CountX);
			offset.y		= scale.y * (number/CountX);			
			
			mat.mainTextureOffset	= offset;
			mat.mainTextureScale	= scale;
		}
	}
}
