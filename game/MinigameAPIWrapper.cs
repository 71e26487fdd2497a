/*
 * Loads the minigame portal API assembly at run time and drives it only by reflection, through a
 * DLLHelper and type and member names given as strings. A caller's init stores its callbacks and
 * starts getAPIData, which asks the hosting page for three URLs and falls back to files under
 * Application.dataPath if they have not arrived after half a second; the page's answer comes in
 * through listenAllFlash as an apiData message. Either path reaches onGetAPIData, whose loader
 * callback onAssemblyLoaded creates the API object, calls its init with wrapperOnApiInit and hands
 * the object and helper to the six service objects made in Start. Page messages that arrive before
 * the API reports success wait in a growing queue and are forwarded ahead of the first message
 * after it. A separate path lets a site-lock failure notice paint a full clickable button from
 * OnGUI.
 */
using System;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class MinigameAPIWrapper : MonoBehaviour
{
	protected string __messageString =  "Waiting for assembly";
	
	private string __version = "2_3";
	
	private string __apiUrl;
	private string __apiConfigUrl;
	private string __gameConfigUrl;
	private ArrayList __callbacksToRegister;
	private MinigameAPIClasses.apiInitDelegate __apiInitCallback;
	private MinigameAPI.AssemblyLoader __loader;
	private MinigameAPI.DLLHelper __dllHelper;
	
	private MinigameAPI.DataStorageService __dataStorageService;
	private MinigameAPI.GameService __gameService;
	private MinigameAPI.LeaderboardService __leaderboardService;
	private MinigameAPI.MetagameService __metagameService;
	private MinigameAPI.TrackingService __trackingService;
	private MinigameAPI.UserService __userService;
	
	/// <summary>
	/// The loaded API object, null until an assembly loads; listenAllFlash reads it only after
	/// __isApiInited is set.
	/// </summary>
	private object __apiInstance;
	/// <summary>
	/// Set by wrapperOnApiInit; it switches listenAllFlash from queuing page messages to forwarding
	/// them.
	/// </summary>
	private bool __isApiInited;
	
	// brain message queue in case init is not finished
	private string[] __brainQueue = new string[20];
	/// <summary>
	/// Number of filled slots at the front of __brainQueue; slots past it hold stale strings after
	/// a flush.
	/// </summary>
	private int __numBrainQueue;
	
	// SITELOCK DATA
	private int __siteLockWidth;
	private int __siteLockHeight;
	private string __siteLockText;
	private string __siteLockRedirectUrl;
	private bool __failedSiteLockCheck;
	private Texture2D __siteLockTexture;
	private GUIStyle __siteLockStyle;
	
	public MinigameAPI.DataStorageService dataStorageService { get {return __dataStorageService;} }
	public MinigameAPI.GameService gameService { get {return __gameService;} }
	public MinigameAPI.LeaderboardService leaderboardService { get {return __leaderboardService;} }
	public MinigameAPI.MetagameService metagameService { get {return __metagameService;} }
	public MinigameAPI.TrackingService trackingService { get {return __trackingService;} }
	public MinigameAPI.UserService userService { get {return __userService;} }
	
	// Instantiate initial service objects
	public void Start()
	{
		// onAssemblyLoaded calls init on these six objects, so Start must have run before an
		// assembly finishes loading; until Start runs, the public getters return null.
		__dataStorageService = new MinigameAPI.DataStorageService();
		__gameService = new MinigameAPI.GameService();
		__leaderboardService = new MinigameAPI.LeaderboardService();
		__metagameService = new MinigameAPI.MetagameService();
		__trackingService = new MinigameAPI.TrackingService();
		__userService = new MinigameAPI.UserService();
		__failedSiteLockCheck = false;
	}

	public void init(ArrayList callbacksToRegister, MinigameAPIClasses.apiInitDelegate apiInitCallback)
	{
		Debug.Log("api wrapper v" + __version + ": init()");
		
		__callbacksToRegister = callbacksToRegister;
		__apiInitCallback = apiInitCallback;
		
		// Loading goes on asynchronously, so init returns before the API is ready, and readiness
		// is reported only through apiInitCallback.
		StartCoroutine(getAPIData());
	}
	
	
	//get url params
	private IEnumerator getAPIData()
	{
		Application.ExternalCall("GetAPIData");
		// Gives the page half a second to answer through listenAllFlash; if it has, the URLs are
		// set and onGetAPIData has already run, so the check below skips the fallback.
		yield return new WaitForSeconds(0.5f);
		
		if (__apiUrl == null || __apiConfigUrl == null || __gameConfigUrl == null)
		{
			// Any one missing URL replaces all three with defaults under Application.dataPath.
			__apiUrl = Application.dataPath + "/dll/MinigameAPI_Unity_2_3.dll";
			__apiConfigUrl = Application.dataPath + "/xml/minigameAPIConfig.xml";
			__gameConfigUrl = Application.dataPath + "/xml/games/defaultGameConfig.xml";
			__messageString = "no api data, use default: " + __apiUrl + " " + __apiConfigUrl + " " + __gameConfigUrl;
			Debug.Log("no api data, use default: " + __apiUrl + " " + __apiConfigUrl + " " + __gameConfigUrl);
			
			onGetAPIData();
		}
	}
	
	
	private void onGetAPIData()
	{	
		__loader = new MinigameAPI.AssemblyLoader();
		
		// __loader is set before this test, so even when the URL is empty and nothing loads, later
		// apiData messages are queued instead of starting a second load.
		if (__apiUrl != string.Empty)
		{
			__messageString = "Loading assembly: " + __apiUrl;
			__loader.load(this, __apiUrl, new MinigameAPI.AssemblyLoader.loadAssemblyDelegate(onAssemblyLoaded));
		}
	}

	private void onAssemblyLoaded(Assembly loadedAssembly, string err)
	{
		// On failure the services get no API instance, and this path never calls
		// __apiInitCallback.
		if (loadedAssembly != null)
		{
			Debug.Log("successfully loaded assembly at " + __apiUrl);
			__messageString = "Successfully loaded assembly at " + __apiUrl + "\n";
			
			__dllHelper = new MinigameAPI.DLLHelper();
			__dllHelper.init(loadedAssembly);
			
			// The API type is found by its full name in the loaded assembly; the Type array picks
			// the init overload with exactly these five parameter types.
			__apiInstance = __dllHelper.createInstance("MinigameAPI.MinigameAPI");
			__dllHelper.callMethod(
			  			__apiInstance,
			  			"MinigameAPI.MinigameAPI",
			  			"init",
			  			new object[] {
			  				this,
			  				__apiConfigUrl,
			  				__gameConfigUrl,
			  				__callbacksToRegister,
			  				new MinigameAPIClasses.apiInitDelegate(wrapperOnApiInit)
			  			},
			  			new Type[] {
			  				typeof(MinigameAPIWrapper),
			  				typeof(string),
			  				typeof(string),
							  typeof(ArrayList),
			  				typeof(MinigameAPIClasses.apiInitDelegate)
			  			}
			  		);
			  		
			// The services get the instance regardless of what init reports.
			__dataStorageService.init(__apiInstance, __dllHelper);
			__gameService.init(__apiInstance, __dllHelper);
			__leaderboardService.init(__apiInstance, __dllHelper);
			__metagameService.init(__apiInstance, __dllHelper);
			__trackingService.init(__apiInstance, __dllHelper);
			__userService.init(__apiInstance, __dllHelper);
		}
		else
		{
			__messageString = "Failed to load assembly at " + __apiUrl;
		}
	}
	
	private void wrapperOnApiInit(string err)
	{		
		// Only this exact error text leaves the flag false; any other string, such as "No error",
		// marks the API ready, and the text goes to the caller either way.
		if (err != "Minigame api init failed")
		{
			__isApiInited = true;
		}
		
		__apiInitCallback(err);
	}
	
	public void listenAllFlash(string typedatas)
	{
		if (__isApiInited)
		{
			object jsManagerInstance = __dllHelper.getField(__apiInstance, "MinigameAPI.MinigameAPI", "jsManager");
			
			// Queued messages go first, in arrival order, so the API sees them before the current
			// one; the count is then reset while the array keeps its grown size.
			for (int i = 0; i < __numBrainQueue; i++) {
			    Debug.Log("dispatching wrapper queue  typdatas: " + __brainQueue[i]);
			   	__dllHelper.callMethod(
							jsManagerInstance,
							"MinigameAPI.ClientJSManager",
							"receiveMessageFromBrain",
							new object[] { __brainQueue[i] },
							new Type[] { typeof(string) }
						);
			}
			__numBrainQueue = 0;
			
			// send the current message
			Debug.Log("MinigameAPIWrapper listenAllFlash() typedatas: " + typedatas);
			__dllHelper.callMethod(
							  jsManagerInstance,
							  "MinigameAPI.ClientJSManager",
							  "receiveMessageFromBrain",
							  new object[] { typedatas },
							  new Type[] { typeof(string) }
							  );
		}
		else
		{
			Debug.Log("typedatas: " + typedatas);
			string type;
			string[] datas;
			string datasString = null;
			
			// Example: "apiData|a.dll|b.xml|c.xml" gives delimiter 7, type "apiData" and
			// datasString "a.dll|b.xml|c.xml"; datasString stays null when the bar is the first or
			// last character.
			int delimiter = typedatas.IndexOf ("|", 0);			
			type = typedatas.Substring(0, delimiter);			
			if (delimiter != 0 && delimiter != typedatas.Length - 1)
			{
				datasString = typedatas.Substring(delimiter + 1, typedatas.Length - delimiter - 1);
			}
			
			Debug.Log("delimiter: " + delimiter + " type: " + type + " datas: " + datasString);
			
			// Only an apiData message that arrives before any loader exists sets the URLs; a later
			// one, and every other type, waits in the queue for the API.
			if (type == "apiData" && __loader == null)
			{
				datas = datasString.Split("|".ToCharArray());
				// Exactly three fields are needed; any other count reports the failure text to the
				// caller, and loading does not start.
				if (datas.Length == 3)
				{
					__apiUrl = datas[0];
					__apiConfigUrl = datas[1];
					__gameConfigUrl = datas[2];
					Debug.Log("Received apiData: " + __apiUrl + " " + __apiConfigUrl + " " + __gameConfigUrl);
					onGetAPIData();
				}
				else
				{
						Debug.Log("Error retrieving API data from page! Expected 3 params, received " + datas.Length);
						__apiInitCallback("Minigame api init failed");
				}
			}
			else
			{
				Debug.Log("adding to wrapper queue -- typedatas: " + typedatas);
				// The queue starts with 20 slots and doubles when full, so the 21st message grows
				// it to 40.
				if (__numBrainQueue == __brainQueue.Length) Array.Resize(ref __brainQueue, __numBrainQueue * 2);
				__brainQueue[__numBrainQueue] = typedatas;
				__numBrainQueue++;
			}
		}
	}
	
	//////////////////////////////////////////////////
	/// SITELOCK PROCESSING
	//////////////////////////////////////////////////
	
	// JS EXTERNAL CALLS GET PASSED HERE in the event of a sitelock failure
	private void failedSiteLockCheck(string[] parms)
	{
		// Private, with no caller in this class; Unity's SendMessage reaches it by name. parms
		// holds width, height, text, redirect URL, background color and text color, in that order.
		__siteLockWidth = System.Convert.ToInt32(parms[0]);
		__siteLockHeight = System.Convert.ToInt32(parms[1]);
		__siteLockText = parms[2];
		__siteLockRedirectUrl = parms[3];
		__failedSiteLockCheck = true;
		
		// Remove the initial 0x of the color strings, fortunately for us we don't need hex color values with the a component so its always 6 digits
		parms[4] = parms[4].Replace("0x", string.Empty);
		parms[5] = parms[5].Replace("0x", string.Empty);
		
		// Index 5 is the text color and index 4 the background; with the 0x gone, each is read as
		// a hex number.
		Color siteLockTextColor = HexToRGB(int.Parse(parms[5], System.Globalization.NumberStyles.HexNumber));
		Color siteLockBackgroundColor = HexToRGB(int.Parse(parms[4], System.Globalization.NumberStyles.HexNumber));
		
		// create texture
		__siteLockTexture = new Texture2D(__siteLockWidth, __siteLockHeight, TextureFormat.ARGB32, false);
		// Every pixel gets the background color, and Apply then uploads the change so the style's
		// background shows it.
		for(int i = 0; i < __siteLockTexture.width; i++)
		{
			for(int j = 0; j < __siteLockTexture.height; j++)
			{
				__siteLockTexture.SetPixel(i, j, siteLockBackgroundColor);
			}
		}
		__siteLockTexture.Apply();
		
		// create gui style for button
		__siteLockStyle = new GUIStyle();
		__siteLockStyle.normal.background = __siteLockTexture;
		__siteLockStyle.normal.textColor = siteLockTextColor;
		__siteLockStyle.alignment = TextAnchor.MiddleCenter;
		
	}
	
	// draws sitelock error button if it receives a js callback notice
	private void OnGUI()
    {
		if(__failedSiteLockCheck)
		{
			// Once the flag is set, the button is drawn on every GUI event over the top-left width
			// by height area, and a click opens the redirect URL.
			if(GUI.Button(new Rect(0, 0, __siteLockWidth, __siteLockHeight), __siteLockText, __siteLockStyle))
			{
				Application.OpenURL(__siteLockRedirectUrl);
			}
		}
    }
    
    private Color HexToRGB(int pColor)
	{
		Color outColor = new Color();
		// Example: 0xFF8000 gives r 1, g 128/255 (about 0.502) and b 0; bits above the low 24 are
		// dropped and alpha is always 1.
		outColor.r = ((pColor & 0xFF0000) >> 16) / 255.0f;
		outColor.g = ((pColor & 0x00FF00) >> 8) / 255.0f;
		outColor.b = (pColor & 0x0000FF) / 255.0f;
		outColor.a = 1.0f;
		return outColor;
	}
}
