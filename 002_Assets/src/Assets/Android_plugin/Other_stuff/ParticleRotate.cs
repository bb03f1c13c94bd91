/*
 * Each frame pulses the object's uniform scale between 1 and 1.4 and turns it slowly about its
 * local z axis.
 */
using UnityEngine;

public class ParticleRotate : MonoBehaviour {
	
	private Transform particleTransform;
	
	private float scaleAngle;// #### текущий угол анимации масштабирования
	private float rotateAngle;	// #### текущий угол анимации вращения
	private Vector3 scaleVector=new Vector3(1.0f,1.0f,1.0f);
	private Vector3 rotateVector=new Vector3(0.0f,0.0f,0.0f);
	private float currentScale=1.0f;
	
	private float scaleSpeed=5.0f; // скорость смены размера
	private float rotateSpeed=8.0f; // скрость вращения
	
	
	void Start () {
		particleTransform=transform;
	}
	
	void Update () 
	{
		// At 5 rad/s the angle wraps after about 1.26 s, and |sin| peaks twice per wrap, so scale
		// peaks about every 0.63 s. A wrap resets to 0 and skips that frame's step.
		if(scaleAngle>=6.28318548F)
		{
			scaleAngle=0.0f;
		}
		else
		{
			scaleAngle+=Time.deltaTime*scaleSpeed;
		}

		currentScale=1.0f+Mathf.Abs(Mathf.Sin(scaleAngle))*0.4f;
		scaleVector.x=currentScale;
		scaleVector.y=currentScale;
		scaleVector.z=currentScale;
		particleTransform.localScale=scaleVector;
		
		// At 8 degrees per second a full turn takes 45 s.
		if(rotateAngle>=360)
		{
			rotateAngle=0.0f;
		}
		else
		{
			rotateAngle+=Time.deltaTime*rotateSpeed;
		}
		rotateVector.z=rotateAngle;
		particleTransform.localEulerAngles=rotateVector;
	}
}
