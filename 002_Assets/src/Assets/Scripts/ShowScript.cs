using UnityEngine;

public class ShowScript : MonoBehaviour
{
	
	
	public float maxShowingTime; // максимальное время анимации
	
	private float currentShowingTime; // текущее время анимации
	
	public bool isNeedShowOnStart; // необходимо ли вызывать анимацию при старте
	private bool isNeedStartShowingAnimation; // необходимо ли в процессе выполнения - запукать анимацию
	public float delayTime;	// сколько ждать перед началом анимации
	public string colorString="_Color"; // строка -параметр шейдера, который менять
	private Color currentColor;
	
	
	
	void Start () 
	{
		
	}
	
	void Update () 
	{
		if(isNeedStartShowingAnimation)
		{
			if(delayTime<=0&&currentShowingTime<maxShowingTime)
			{
				currentColor.a=currentShowingTime/maxShowingTime;
				renderer.material.SetColor(colorString,currentColor);
				currentShowingTime+=Time.deltaTime;
			}
			else if(delayTime<=0)
			{
				currentColor.a=1.0f;
				renderer.material.SetColor(colorString,currentColor);
				isNeedStartShowingAnimation=false;
			}
			else
			{
				delayTime-=Time.deltaTime;
			}
		}
	}
	
	public void startShowing(float showingTime, float delayBeforeShowing) // вызвать анимацию
	{
		currentColor=renderer.material.GetColor(colorString);
		currentColor.a=0.0f;
		renderer.material.SetColor(colorString,currentColor);
		
		maxShowingTime=showingTime;
		currentShowingTime=0.0f;
		
		delayTime=delayBeforeShowing;
		isNeedStartShowingAnimation=true;
	}
}
