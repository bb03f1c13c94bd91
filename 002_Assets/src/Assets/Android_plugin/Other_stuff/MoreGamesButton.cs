/*
 * Shows and hides one shared button. Hiding deactivates it. Showing reactivates it, starts
 * fade-ins on its ShowScript children, and then Update steps its sprite-sheet offset down frame by
 * frame. All state is static, so the last instance to run Awake owns it.
 */
using UnityEngine;

public class MoreGamesButton : MonoBehaviour
{
	private static Vector2 textureOffset=new Vector2(0.0f,0.8f);
	private static float maxFrameDelay=0.1f;
	private static float frameDelay;
	private static bool isNeedAnimate;
	private static bool isShowed=true;
	private static GameObject buttonObject;
	
	private void Awake ()
	{
		buttonObject=gameObject;isShowed=true;
	}

	/// <summary>
	/// Returns at once unless hideButton ran first, since isShowed starts true. Children are
	/// activated before GetComponentsInChildren, which otherwise skips inactive ones, and at least
	/// four ShowScript children are needed.
	/// </summary>
	public static void startButtonAnimation() // #### запускаем анимацию отображения кнопки - смена кадров спрайта кнопки + плавное появление дочерних объектов
	{
		if(isShowed)
			return;
		textureOffset.y=0.8f;
		buttonObject.renderer.material.mainTextureOffset=textureOffset;
		frameDelay=maxFrameDelay;
		isNeedAnimate=true;
		buttonObject.SetActiveRecursively(true);
		ShowScript[] shows=buttonObject.GetComponentsInChildren<ShowScript>();
		shows[0].startShowing(0.1f,0.8f);
		shows[1].startShowing(0.1f,0.8f);
		shows[2].startShowing(0.1f,0.5f);
		shows[3].startShowing(0.1f,0.5f);
		isShowed=true;
	}
	public static void hideButton() // скрывает кнопку
	{
		if(!isShowed)
			return;
		buttonObject.SetActiveRecursively(false);
		isShowed=false;
	}
	
	private void Update ()
	{
		#region push animation
		if(isNeedAnimate)
		{
			if(frameDelay<=0)
			{
				// Every 0.1 s the offset drops by 0.2 while it is above 0.1: 0.8, 0.6, 0.4, 0.2,
				// then about 0. That is four frames, after which it stays put.
				if(textureOffset.y>0.1f)
				{
					textureOffset.y-=0.2f;
					renderer.material.mainTextureOffset=textureOffset;
					frameDelay=maxFrameDelay;
				}
			}
			else
			{
				frameDelay-=Time.deltaTime;	
			}
		}
		#endregion
				
	}
}
