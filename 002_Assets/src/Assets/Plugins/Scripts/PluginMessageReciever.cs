/*
 * Bridges the game to a Java activity on Android through JNI. The static methods look up the
 * activity class and its static methods once, keep the IDs in static fields and call them with
 * string arguments, while the Java side replies by sending string messages to
 * ProcessMessageFromJava on this component. Each outgoing call first checks the platform and
 * isNeedUseAndroidPlugin, runs inicalizePointers if it has not yet succeeded, and attaches the
 * current thread before calling. The rate dialog is capped by a count kept in PlayerPrefs, and
 * interstitials are throttled by a static timer that Update counts down each frame.
 */
using System;
using UnityEngine;

public class PluginMessageReciever : MonoBehaviour
{
	/// <summary>
	/// When false, inicalizePointers returns at once and every bridge method skips its JNI call.
	/// </summary>
	public static bool isNeedUseAndroidPlugin=true;
	
	/// <summary>
	/// Set only after a successful thread attach on Android; until then each bridge method calls
	/// inicalizePointers again, so a failed first attempt is retried on the next call.
	/// </summary>
	private static bool isPluginInicialized;
	
	/// <summary>
	/// Global reference to the activity class; the method IDs below are resolved against it and
	/// shared by the bridge methods.
	/// </summary>
	private static IntPtr mainActivityClassID;
	private static IntPtr openMoreGamesMethodID;
	private static IntPtr showInterstitialMethodID;
	private static IntPtr showBannerMethodID;
	private static IntPtr hideBannerMethodID;
	private static IntPtr exitQueryMethodID;
	private static IntPtr resetQueryMethodID;
	private static IntPtr showRateMethodID;
	private static IntPtr increaseRateSequenceMethodID;
	private static IntPtr callFlurryEventMethodID;
	private static IntPtr getPackageNameMethodID;
	private static IntPtr setRateStringMethodID;
	
	/// <summary>
	/// Copied into interstitialDelayTime after each accepted interstitial request.
	/// </summary>
	private static float interstitialMaxDelayTime; // (сек) - максимальное время перерыва между показом межстраничных объявлений
	/// <summary>
	/// Countdown in seconds; while it is above zero showInterstitialScreen refuses, and Update
	/// lowers it by the frame time.
	/// </summary>
	private static float interstitialDelayTime=0.0f;
	
	/// <summary>
	/// Limit for the stored RateShowCount: askUserAboutRateGame stops once the count reaches it,
	/// and a RateOk reply sets the count straight to it.
	/// </summary>
	private static int maxRateShowCount=3;
	
	/// <summary>
	/// Member names are sent as text to the Java showBanner through ToString, so renaming a member
	/// changes the string the Java side receives.
	/// </summary>
	public enum BannerPosition {top,bottom};
	
	#region BridgeFunctions
	/// <summary>
	////////////////////////////// Получает сообщения из Jave - по  ним можно определить, что пользователь нажал в окне выбора "Выйти??" - "выйти"  или "в окно сброса  статистики" ====> "Сбросить!"
	///////////////// а также обнаружение нажатия определённой кнопка в окне оценки игры
	/// </summary>
	/// <param name="message">
	/// A <see cref="System.String"/> - сообщение, переданное с Java-кода
	/// </param>
	public void ProcessMessageFromJava(string message)
	{
		// The messages are distinct strings, so at most one of these separate branches runs; every
		// message, known or not, is logged at the end.
		if (message == "NeedExitProgram")
		{
			Application.Quit();
		}
		if (message == "NeedResetStatistic")
		{
			// SendMessage calls a ResetStatistic method on the components of the object found by
			// this name.
			GameObject.Find("MainMenuSceneManager").SendMessage("ResetStatistic");
		}
		if(message=="RateOk")
		{
			// Worked: with maxRateShowCount 3, storing 3 makes every later askUserAboutRateGame
			// return before showing the dialog.
			PlayerPrefs.SetInt("RateShowCount",maxRateShowCount);
			// Routed through SendMessage to this object's rateDialog, which for RateOk calls
			// userPressOkInRateDialog.
			gameObject.SendMessage("rateDialog",message);
			Debug.Log("Rate success");
		}
		if(message=="RateCancel")
		{
			gameObject.SendMessage("rateDialog",message);
			Debug.Log("Rate canceled");
		}
	
		Debug.Log("Message from java recieved: "+message);
	}
	
	public void rateDialog(string message) // ответ из окна оценки игры
	{
		if(message=="RateOk")
			userPressOkInRateDialog();
	}
	#endregion
	
	///////////////////////// инициализация указателей для обращения к Java коду
	private static void inicalizePointers()
	{
		if(isPluginInicialized||!isNeedUseAndroidPlugin)
			return;
		
		Debug.Log ("Pointers to classes inicialized");
		
		if(Application.platform==RuntimePlatform.Android)
		{
			// AttachCurrentThread returns 0 on success; only then are the IDs resolved and the
			// flag set.
			if(AndroidJNI.AttachCurrentThread()==0)
			{
				isPluginInicialized=true;
				// FindClass gives a local reference that is not valid beyond the current native
				// frame, so a global reference is taken to keep it usable in later calls.
				mainActivityClassID=AndroidJNI.NewGlobalRef(AndroidJNI.FindClass("com.dortador.webplugin.MainActivity"));
				
				// JNI descriptor (Ljava/lang/String;)V means one String argument and a void
				// return; names and descriptors must match the Java methods for the lookup to
				// yield an ID.
				openMoreGamesMethodID=AndroidJNI.GetStaticMethodID(mainActivityClassID,"openMoreGamesWindow","(Ljava/lang/String;)V");
				
				// Two String arguments; showBanner passes the position first, then the zone index.
				showBannerMethodID=AndroidJNI.GetStaticMethodID(mainActivityClassID,"showBanner","(Ljava/lang/String;Ljava/lang/String;)V");
				hideBannerMethodID=AndroidJNI.GetStaticMethodID(mainActivityClassID,"hideBanner","(Ljava/lang/String;)V");
				showInterstitialMethodID=AndroidJNI.GetStaticMethodID(mainActivityClassID,"showInterstitial","(Ljava/lang/String;)V");
				
				exitQueryMethodID=AndroidJNI.GetStaticMethodID(mainActivityClassID,"showExitQuery","(Ljava/lang/String;)V");
				resetQueryMethodID=AndroidJNI.GetStaticMethodID(mainActivityClassID,"promptForStatisticReset","(Ljava/lang/String;)V");
				
				showRateMethodID=AndroidJNI.GetStaticMethodID(mainActivityClassID,"showRateQuery","(Ljava/lang/String;)V");
				increaseRateSequenceMethodID=AndroidJNI.GetStaticMethodID(mainActivityClassID,"increaseRateStatistic","(Ljava/lang/String;)V");
			
				callFlurryEventMethodID=AndroidJNI.GetStaticMethodID(mainActivityClassID,"callFlurryEvent","(Ljava/lang/String;)V");
				// Descriptor for no arguments and a String return value.
				getPackageNameMethodID=AndroidJNI.GetStaticMethodID(mainActivityClassID,"getPackageNameFunc","()Ljava/lang/String;");
				
				setRateStringMethodID=AndroidJNI.GetStaticMethodID(mainActivityClassID,"setRateString","(Ljava/lang/String;)V");
			}
		}
	}
	
	public static void setRateLink(string newRateUrl)// устанавливаем ссылку для перехода
	{
		Debug.Log ("Try set rate link");
		if(Application.platform==RuntimePlatform.Android&&isNeedUseAndroidPlugin)
		{
		  	if(!isPluginInicialized)
		    	inicalizePointers();
		
		
		    if(AndroidJNI.AttachCurrentThread()==0)
		    { 
				// Pattern shared by the bridge methods: each String argument is created with
				// NewStringUTF and stored in the object field l of a jvalue.
				jvalue[] args=new jvalue[1];
			    args[0]=new jvalue();
		        args[0].l=AndroidJNI.NewStringUTF(newRateUrl);
			    
		        AndroidJNI.CallStaticVoidMethod(mainActivityClassID,setRateStringMethodID,args);	
			}
		}
		
	}
	public static string getPackageName()// получаем имя пакета 
	{
		// Returned when not on Android, when the plugin is switched off or when the thread attach
		// fails; otherwise it is replaced by the Java result.
		string r="com.zalrizo.spiderjackfree.row";
		
		Debug.Log("Try get package name");
		if(Application.platform==RuntimePlatform.Android&&isNeedUseAndroidPlugin)
		{
			if(!isPluginInicialized)
				inicalizePointers();
			
			
			if(AndroidJNI.AttachCurrentThread()==0)
			{ 
				jvalue[] args=new jvalue[1];
			    args[0]=new jvalue();
				
		        args[0].l=AndroidJNI.NewStringUTF("");
				r=AndroidJNI.CallStaticStringMethod(mainActivityClassID,getPackageNameMethodID,args);
				Debug.Log("CATCHA! Package name is "+r);
			}
		}
		
		return r;
	}
	public static void logEventInFlurry(string eventName) // отправка события в Flurry
	{
		Debug.Log("Try log flurry event");
		if(Application.platform==RuntimePlatform.Android&&isNeedUseAndroidPlugin)
		{
			if(!isPluginInicialized)
				inicalizePointers();
			
			
			if(AndroidJNI.AttachCurrentThread()==0)
			{ 
				jvalue[] args=new jvalue[1];
			    args[0]=new jvalue();
		        args[0].l=AndroidJNI.NewStringUTF(eventName);
				AndroidJNI.CallStaticVoidMethod(mainActivityClassID,callFlurryEventMethodID,args);
			}
		}
	}
	
	public static void askUserAboutRateGame() 
	{
		Debug.Log("Try show rate dialog");
		
		// Worked: a stored count of 0, 1 or 2 lets the dialog show and raises the count; at 3 the
		// method returns. Off Android the count is never raised.
		int rateShowCount=PlayerPrefs.GetInt("RateShowCount",0);

		if(rateShowCount>=maxRateShowCount)
		{
			return;
		}
		
		if(Application.platform==RuntimePlatform.Android&&isNeedUseAndroidPlugin)
		{
			if(!isPluginInicialized)
				inicalizePointers();
			
			
			if(AndroidJNI.AttachCurrentThread()==0)
			{ 
				jvalue[] args=new jvalue[1];
			    args[0]=new jvalue();
		        // The name of the system language enum value, such as English, is passed as the
		        // single argument.
		        args[0].l=AndroidJNI.NewStringUTF(Application.systemLanguage.ToString());
				AndroidJNI.CallStaticVoidMethod(mainActivityClassID,showRateMethodID,args);
				// The count rises only after the Java call has been made.
				rateShowCount++;
				PlayerPrefs.SetInt("RateShowCount",rateShowCount);
			}
		}
	}
	
	public static void userPressOkInRateDialog()  // вызывается при нажатии пользователем кнопки "Оценить"
	{
		Debug.Log("Try increase rate secuence");
		
		if(Application.platform==RuntimePlatform.Android&&isNeedUseAndroidPlugin)
		{
			if(!isPluginInicialized)
				inicalizePointers();
			
			
			if(AndroidJNI.AttachCurrentThread()==0)
			{ 
				jvalue[] args=new jvalue[1];
			    args[0]=new jvalue();
		        // An empty string fills the single String argument the descriptor requires.
		        args[0].l=AndroidJNI.NewStringUTF("");
				AndroidJNI.CallStaticVoidMethod(mainActivityClassID,increaseRateSequenceMethodID,args);
			}	
		}
			
	}
	
	public static void askUserAboutExit() // #### запрос пользователю об подтверждении выхода из приложения
	{
		Debug.Log("Try show exit dialog");
		
		if(Application.platform==RuntimePlatform.Android&&isNeedUseAndroidPlugin)
		{
			if(!isPluginInicialized)
				inicalizePointers();
			
			
			if(AndroidJNI.AttachCurrentThread()==0)
			{ 
				jvalue[] args=new jvalue[1];
			    args[0]=new jvalue();
		        args[0].l=AndroidJNI.NewStringUTF(Application.systemLanguage.ToString());
				AndroidJNI.CallStaticVoidMethod(mainActivityClassID,exitQueryMethodID,args);
			}
		}
	}
	public static void askUserAboutResetStatistic() // #### запрос к пользователю сбросить статистику или нет
	{
		Debug.Log("Try show reset statistic dialog");
		
		if(Application.platform==RuntimePlatform.Android&&isNeedUseAndroidPlugin)
		{
			if(!isPluginInicialized)
				inicalizePointers();
			
			
			if(AndroidJNI.AttachCurrentThread()==0)
			{ 
				jvalue[] args=new jvalue[1];
			    args[0]=new jvalue();
		        args[0].l=AndroidJNI.NewStringUTF(Application.systemLanguage.ToString());
				AndroidJNI.CallStaticVoidMethod(mainActivityClassID,resetQueryMethodID,args);
			}
		}
	}
	
	public static void openMoreGamesWindow(string moreGamesUrl) // открытие окна с ссылкой moreGamesUrl
	{
		Debug.Log("Try open more games window");
		
		if(Application.platform==RuntimePlatform.Android&&isNeedUseAndroidPlugin)
		{
			if(!isPluginInicialized)
				inicalizePointers();
			
			
			if(AndroidJNI.AttachCurrentThread()==0)
			{ 
				jvalue[] args=new jvalue[1];
			    args[0]=new jvalue();
		        args[0].l=AndroidJNI.NewStringUTF(moreGamesUrl);
				AndroidJNI.CallStaticVoidMethod(mainActivityClassID,openMoreGamesMethodID,args);
			}
		}
	}
	
	/// <summary>
	/// Unlike the other bridge methods this does not use the cached pointers: it looks up the class
	/// and method itself on every call and returns early when either lookup gives a zero pointer.
	/// </summary>
	public static void inicializeBurstly() // инициализация Burstly
	{
		
		Debug.Log("Try inicialize Burstly");
			
		if(Application.platform==RuntimePlatform.Android&&isNeedUseAndroidPlugin)
		{
				
			if(AndroidJNI.AttachCurrentThread()==0)
			{
				// This local hides the static field of the same name, so the cached global
				// reference is not touched here.
				IntPtr mainActivityClassID;
				mainActivityClassID=AndroidJNI.FindClass("com.dortador.webplugin.MainActivity");
				if(mainActivityClassID.ToInt32()==0)
					return;
				
				IntPtr inicializeBurstlyID;
				inicializeBurstlyID=AndroidJNI.GetStaticMethodID(mainActivityClassID,"inicializeBurstly","(Ljava/lang/String;)V");
				if(inicializeBurstlyID.ToInt32()==0)
					return;
				jvalue[] args=new jvalue[1];
			    args[0]=new jvalue();
		        args[0].l=AndroidJNI.NewStringUTF("");
				AndroidJNI.CallStaticVoidMethod(mainActivityClassID,inicializeBurstlyID,args);			
			}
		}
	}
	
	public static void showBanner(int bannerZoneIndex,BannerPosition position)
	{
		Debug.Log("Try show banner (index="+bannerZoneIndex.ToString()+") at "+position.ToString());
		
		if(Application.platform==RuntimePlatform.Android&&isNeedUseAndroidPlugin)
		{
			if(!isPluginInicialized)
				inicalizePointers();
			
			
			if(AndroidJNI.AttachCurrentThread()==0)
			{ 
				// Arguments in descriptor order: the position name, top or bottom, then the zone
				// index as decimal text, so 2 becomes "2".
				jvalue[] args=new jvalue[2];
			    args[0]=new jvalue();
		        args[0].l=AndroidJNI.NewStringUTF(position.ToString());
				args[1]=new jvalue();
		        args[1].l=AndroidJNI.NewStringUTF(bannerZoneIndex.ToString());
				AndroidJNI.CallStaticVoidMethod(mainActivityClassID,showBannerMethodID,args);
			}
		}
	}
	public static void hideBanner()
	{
		Debug.Log ("Try hide banner");
		if(Application.platform==RuntimePlatform.Android&&isNeedUseAndroidPlugin)
		{
			if(!isPluginInicialized)
				inicalizePointers();
			
			
			if(AndroidJNI.AttachCurrentThread()==0)
			{ 
				jvalue[] args=new jvalue[1];
			    args[0]=new jvalue();
		        args[0].l=AndroidJNI.NewStringUTF("");
				AndroidJNI.CallStaticVoidMethod(mainActivityClassID,hideBannerMethodID,args);
			}
		}
	}
	
	public static void showInterstitialScreen(int interstitionalZoneIndex)
	{		
		// Worked: if interstitialMaxDelayTime were 30, an accepted call sets the timer to 30 and
		// Update drains it, so further calls are refused for about 30 seconds of frame time.
		if(interstitialDelayTime>0)
		{
			Debug.Log ("Interstitial delay time not ended");
			return;
		}
		// The timer restarts before the platform check, so a request counts toward the interval
		// even when no JNI call is made.
		interstitialDelayTime=interstitialMaxDelayTime;
		
		Debug.Log("Try show interstitial screen with zone index "+interstitionalZoneIndex.ToString());
		if(Application.platform==RuntimePlatform.Android&&isNeedUseAndroidPlugin)
		{

			if(!isPluginInicialized)
				inicalizePointers();

			if(AndroidJNI.AttachCurrentThread()==0)
			{ 
				jvalue[] args=new jvalue[1];
			    args[0]=new jvalue();
		        args[0].l=AndroidJNI.NewStringUTF(interstitionalZoneIndex.ToString());
				AndroidJNI.CallStaticVoidMethod(mainActivityClassID,showInterstitialMethodID,args);
			}
		}
	}
	
	
	
	/// <summary>
	/// Lowers the timer only while it is positive, so it may end slightly below zero, which
	/// showInterstitialScreen treats like zero.
	/// </summary>
	public void Update()  // нужно для обновления таймера, устаналивающего интервал времени между показом внепланвых показов
	{
		if(interstitialDelayTime > 0)
		{
			interstitialDelayTime=interstitialDelayTime-Time.deltaTime;
		}
	}
	/// <summary>
	/// Resolves the pointers when the component starts; the static methods also run this lazily, so
	/// calls made before Start attempt the lookup themselves.
	/// </summary>
	public void Start()
	{
		inicalizePointers();	

	}
}
