/*
 * A single shared overlay of 28 falling star sprites, driven through static methods. CreateStars
 * makes the one instance, and its Awake either launches each star at once or gives it a random
 * wait. CreateStarRain must come after CreateStars: it parents the overlay to a camera, raises it
 * one camera height and starts each star's animation. SetRainVisible pauses or resumes, and
 * DestroyStarRain removes the overlay. Update moves live stars down, fades them once they pass a
 * threshold, and relaunches them after their wait.
 */
using UnityEngine;

[System.Serializable]

public class StarRainScript : Object2DScript
{
	private FallingStarScript[] stars;
	private int starCount;
	
	public StarRainScript()
	{
		// Set in the constructor so Awake can size the array from it.
		starCount = 28;
	}
	
	static StarRainScript starRainInstance;
	
	public static void CreateStars()
	{
	    if (!starRainInstance)
		{
			starRainInstance = new GameObject().AddComponent( typeof(StarRainScript) ) as StarRainScript;
			starRainInstance.SetZOrder(10);
		}
	}
	
	public static void CreateStarRain( Transform cameraTransform )
	{
		starRainInstance.thisTransform.parent = cameraTransform;
		// Only the height, 12, is used, placing the overlay 12 units up.
		Vector2 cameraSize = new Vector2(Screen2D.GetScreenRatio() * 6.0f, 12.0f);
		starRainInstance.SetWorldLocalPosition2D(0, cameraSize.y);
		for (var i = 0; i < starRainInstance.starCount; i++)
				starRainInstance.stars[i].PlayAnim();
		starRainInstance.SetZOrder(210);
	}
	
	public static void DestroyStarRain()
	{
		if ( starRainInstance )
		{
			Destroy(starRainInstance.gameObject);
			starRainInstance = null;
		}
	}
	
	public static void SetRainVisible(bool value)
	{
		if ( starRainInstance )
		{
			starRainInstance.SetVisible(value);
			for(var i = 0; i < starRainInstance.starCount; i++)
				if (value)
					starRainInstance.stars[i].ResumeAnim();
				else
					starRainInstance.stars[i].PauseAnim();
		}
	}
	
	public override void Awake()
	{
		base.Awake();
		
		stars = new FallingStarScript[starCount];

		for (var i = 0; i < starCount; i++)
		{
			stars[i] = AddObjectWithScript(typeof(FallingStarScript), false) as FallingStarScript;
			stars[i].SetTexture("bonus_star", "Texture/Game/Star/");
			// The value lies in -1..3. A positive value (three chances in four) launches the star
			// now, and RandomizeStar replaces it. A negative value is a wait of up to 1 s.
			stars[i].lifeTime = 3.0f - Random.Range(0.0f, 1.0f) * 4.0f;
			stars[i].SetTransparent(true);

			stars[i].playbackMethod = PlaybackMethod.FirstToLastAndBack;

			if (stars[i].lifeTime > 0)
			{
				RandomizeStar(stars[i]);
				stars[i].SetVisible(true);
			}
			else
			{
				stars[i].SetVisible(false);
			}
		}
	}

	public virtual void RandomizeStar(FallingStarScript star)
	{
		star.SetAnimInfo(51, 52, 1, 5, 0.1f, 0.0f);
		star.SetNormalizeContentSizeFromTexture(0.05f);
		// This fresh lifetime of 0.30–0.93 s counts only after the star passes the threshold.
		// hideTime can exceed it, so fading may start at once.
		star.lifeTime = 0.30f + Random.Range(0.0f, 1.0f) * 0.63f;
		star.vel = 0.20f + Random.Range(0.0f, 1.0f) * 2.30f;
  		star.angVel = (1.0f - Random.Range(0.0f, 1.0f) * 2.0f) * 2.0f;
		// x ranges over 0..Screen.width in pixels.
		star.SetLocalPosition2D(Random.Range(0.0f, 1.0f) * Screen.width, 0);
		star.transparency = 0.5f + Random.Range(0.0f, 1.0f) * 0.5f;
		star.SetAlpha(1);
		star.hideTime = 0.2f + Random.Range(0.0f, 1.0f) * 0.45f;
		// The same factor, 0.5–1, is applied to both x and y.
		var randomScale = 0.5f + Random.Range(0.0f, 1.0f) * 0.5f;
		Vector3 scale = star.thisTransform.localScale;
		scale.x = randomScale;
		star.thisTransform.localScale = scale;
		scale = star.thisTransform.localScale;
		scale.y = randomScale;
		star.thisTransform.localScale = scale;
	}
	
	public override void Update()
	{
		if (!visible) return;

		for (var i = 0; i < starCount; i++)
			if (stars[i].lifeTime > 0)
			{
				var oldPos = stars[i].thisTransform.localPosition;
				Vector3 pos = stars[i].thisTransform.localPosition;
				// The star falls vel * 3 units per second.
				pos.y = pos.y - stars[i].vel * 3 * Time.deltaTime;
				stars[i].thisTransform.localPosition = pos;
				stars[i].SetRotation2D(stars[i].rotation2D + 10 * Time.deltaTime);
				if (oldPos.y < -Screen2D.OriginScreenToWorld(160))
				{
					stars[i].lifeTime = stars[i].lifeTime - Time.deltaTime;
					// Alpha scales from transparency down to 0: with transparency 0.8, hideTime
					// 0.4 and lifeTime 0.2, alpha is 0.4.
					if (stars[i].lifeTime <= stars[i].hideTime)
							stars[i].SetAlpha(stars[i].transparency * stars[i].lifeTime /stars[i].hideTime);
					if (stars[i].lifeTime <= 0)
					{
						// A negative lifetime marks a hidden star that waits 0.1–1.0 s.
						stars[i].lifeTime = -0.1f - Random.Range(0.0f, 1.0f) * 0.9f;
						stars[i].SetVisible(false);
					}
				}
			}
			else
			{
				// Counts the wait up toward zero, then relaunches the star.
				stars[i].lifeTime += Time.deltaTime;
				if (stars[i].lifeTime >= 0)
				{
					stars[i].lifeTime = 3.0f - Random.Range(0.0f, 1.0f) * 4.0f;
					RandomizeStar(stars[i]);
					stars[i].SetVisible(true);
				}
			}
	}
}
