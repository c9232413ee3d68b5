/*
 * Cycles a four-page tutorial: Next and Prev wrap between pages 1 and 4, and page 3, for example,
 * shows the sprite 03page.
 */
using UnityEngine;

public class Tutorial_Window : MonoBehaviour {

    public UISprite img;

    /// <summary>
    /// The sprite is only set once Next or Prev is first called.
    /// </summary>
    private int now_img = 1;
	
    // 다음 페이지
	public void Next()
    {
        if (now_img < 4) { 
            now_img += 1;
        }
        else
        {
            now_img = 1;
        }

        set_img();
    }

    // 이전 페이지
    public void Prev()
    {
        if (now_img > 1)
        {
            now_img -= 1;
        }
        else
        {
            now_img = 4;
        }

        set_img();

    }

    // 해당하는 이미지 할당.
    private void set_img()
    {
        img.spriteName = now_img.ToString("00") + "page";
    }
}
