using UnityEngine;
using System.Collections;
using System;
using ICSharpCode.SharpZipLib.Zip;
using System.Reflection;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;


public class PlatformScript : MonoBehaviour {

	public const string VERSION = "23";
	public const string LINK = "https://platform.example";
	private const string DNS_LINK = "https://storage.googleapis.com/game-platform/platformList.txt?a=";
	public const string UPDATE_LINK = "https://platform.example/bundle/the-exorcists/update.txt?v=" + VERSION + "a=";

	public const string SET_PUSHNOTIFICATION_LINK = "https://platform.example/user/mobile/update_push_notification_status.php";
	public const string GET_PUSHNOTIFICATION_LINK = "https://platform.example/user/api/get_push_notification_status.php";


	private String deviceId;
	private String deviceName;
	private String deviceOS;

	private String APIKey=string.Empty;
	private String uniqueId=string.Empty;
	private String token=string.Empty;
	public static String Loading = "Connecting to Server . . .";
	public static String STATIC = "112233";

	private static PlatformScript instance;

	private AndroidJavaClass ajc;
	private AndroidJavaObject ajo;
	private AndroidJavaClass pluginClass;
	public VoiceRecord voiceRecord;

	void Start () {
		AndroidJNI.AttachCurrentThread ();
		StartCoroutine(_loadDetector());
		registeringEvents();
		voiceRecord = GetComponentInChildren<VoiceRecord>();
		speedHackDetector = GetComponentInChildren<SH>();
	}

	public void registeringEvents(){
		this._IAPPlatform.onInitializedEvent += onInitializedEvent;
		this._IAPPlatform.onInitializeFailedEvent += OnInitializeFailedEvent;
		this._IAPPlatform.onProcessPurchaseEvent += onProcessPurchaseEvent;
		this._IAPPlatform.onPurchaseFailedEvent += onPurchaseFailedEvent;
		this._IAPPlatform.onTransactionsRestoredEvent += onTransactionsRestoredEvent;
	}

	public event OnLoginSuccess onLoginSuccess;
	public delegate void OnLoginSuccess();

	#region IAP
	private void onInitializedEvent(IStoreController controller, IExtensionProvider extensions){
		Debug.Log("Available items:");
		foreach (var item in controller.products.all)
		{
			if (item.availableToPurchase)
			{
				var results = string.Join(" - ",
					new[]
					{
						item.metadata.localizedTitle,
						item.metadata.localizedDescription,
						item.metadata.isoCurrencyCode,
						item.metadata.localizedPrice.ToString(),
						item.metadata.localizedPriceString,
						item.transactionID,
						item.receipt
					});
				Debug.Log(results);
			}
		}
	}
	
	private void OnInitializeFailedEvent(InitializationFailureReason error)
	{
		Debug.Log("Billing failed to initialize!");
		switch (error)
		{
		case InitializationFailureReason.AppNotKnown:
			Debug.LogError("Is your App correctly uploaded on the relevant publisher console?");
			break;
		case InitializationFailureReason.PurchasingUnavailable:
			Debug.Log("Billing disabled!");
			break;
		case InitializationFailureReason.NoProductsAvailable:
			Debug.Log("No products available for purchase!");
			break;
		}
	}
	
	private void onProcessPurchaseEvent(PurchaseEventArgs e)
	{
		string rawSerializedJSONEvent = PlayerPrefs.GetString("iap_event",string.Empty);
		rawSerializedJSONEvent = MTPlatformEnc.Decrypt(rawSerializedJSONEvent);

		PlatformJSON rawData = new PlatformJSON(rawSerializedJSONEvent);

		AppsFlyer.setCustomerUserID(rawData.ToString("roleName"));

		string price = rawData.ToString("price");

		Dictionary<string, string> prop = new Dictionary<string, string>();

		prop.Add("af_currency", rawData.ToString("currency"));
		prop.Add("af_revenue", price);
		prop.Add("af_quantity", "1");

		AppsFlyer.trackRichEvent("af_purchase",prop);

		PlatformJSON purchaseJSON = new PlatformJSON();
		purchaseJSON["userId"] = PlatformScript.Instance.UniqueId;
		purchaseJSON["serverId"] = rawData.ToString("serverId");
		purchaseJSON["roleName"] = rawData.ToString("roleName");

		string receipt = e.purchasedProduct.receipt;
		string transactionid = e.purchasedProduct.transactionID;
		string store = string.Empty;
		
		store = "google";
		
		PlatformScript.Instance.doVerifyReceipt(store,purchaseJSON.serialized,receipt,transactionid);
		
		Debug.Log("Receipt: " + e.purchasedProduct.receipt);
    }
    
    private void onPurchaseFailedEvent(Product item, PurchaseFailureReason r){
		showToast("Purchase failed: " + item.definition.id + " - " + r.ToString());
	}

	private void onTransactionsRestoredEvent(bool success){
		Debug.Log("Transactions restored result : " + success);
	}

	public void purchase(string paycode,string serverId,string roleName) {	
		Product product = this._IAPPlatform.m_Controller.products.WithID(paycode);
		if(product == null) return;
		if(!product.availableToPurchase) return;
		
		PlatformJSON purchaseJSON = new PlatformJSON();
		purchaseJSON["productId"] = product.definition.id;
		purchaseJSON["currency"] = product.metadata.isoCurrencyCode;
		purchaseJSON["price"] = product.metadata.localizedPriceString;
		purchaseJSON["roleName"] = roleName;
		purchaseJSON["userId"] = PlatformScript.Instance.UniqueId;
		purchaseJSON["serverId"] = serverId;

		PlayerPrefs.SetString("iap_event",MTPlatformEnc.Encrypt(purchaseJSON.serialized));

		PlatformJSON paymentJSON = new PlatformJSON();
		paymentJSON["userId"] = PlatformScript.Instance.UniqueId;
		paymentJSON["serverId"] = serverId;
		paymentJSON["roleName"] = roleName;
		
#if UNITY_ANDROID
		purchase(paycode,paymentJSON.serialized);
#elif UNITY_IOS
		NativeBridger.getInstance().createPayment(paycode,paymentJSON.serialized,product.metadata.localizedPriceString,product.metadata.isoCurrencyCode);
		
#endif
	}
	
	private void purchase(string paycode, string payload){
		this._IAPPlatform.Purchase(paycode,payload);
	}
	#endregion


	public IAPPlatform _IAPPlatform = new IAPPlatform();
	public void initIAP(){
		this._IAPPlatform.init();
	}

	public void record(){
		voiceRecord.record ();
	}
	
	public void cancelRecord(){
		voiceRecord.cancelRecord ();
	}
	
	public void saveVoiceChat(string uniqueId,string serverId,string nickname){
		voiceRecord.saveVoiceChat(uniqueId,serverId,nickname);
	}
	
	public void playVoiceChat(string file){
		voiceRecord.playSoundByFileName (file);
	}


	private IEnumerator _loadDetector(){
		//detecting update
		Debug.Log ("load update . . .");
		Boolean updated = false;

		while(!updated){
			updated = true;
			String url = UPDATE_LINK + DateTime.Now.ToBinary().ToString() + "-" + UnityEngine.Random.Range(0, 100).ToString();
			WWW wwwUpdate = new WWW(url);
			yield return wwwUpdate;
			
			if(wwwUpdate.error != string.Empty){
				updated = false;
			}
			Debug.Log(wwwUpdate.text);
			String update = MTPlatformEnc.Decrypt(wwwUpdate.text);
			
			if(update == string.Empty && wwwUpdate.text != "1"){
				//problem on server continue
				updated = false;
			}
			else if(wwwUpdate.text == "1"){
				//good to go
				updated = true;
			}
			else if(update != string.Empty){
				//do download it
				String[] lines = update.Split(new string[]{"\n"},StringSplitOptions.None);
				foreach(String _line in lines){
					String[] updateLine = _line.Split(new string[]{"|"},StringSplitOptions.None);
					String version = updateLine[0];
					String link = updateLine[1];
					String typeScript = updateLine[2];
					String _increment = updateLine[3];
					
					int increment = 1;
					
					try{
						increment = int.Parse(_increment);
					}catch(Exception exc){
						Debug.Log(exc.ToString());
					}
					
					WWW www = new WWW(link + "?a=" + DateTime.Now.ToBinary().ToString() + "-" + UnityEngine.Random.Range(0, 100).ToString());
					
					yield return www;
					Debug.Log("done. init detector . . .");
					try{
						Assembly assembly = Assembly.Load(www.bytes);
						Type type = assembly.GetType(typeScript); 
						GameObject UIroot = new GameObject();
						UIroot.name = typeScript;
						UIroot.AddComponent(type);
						updated = true;
					}catch(Exception exc){
						Debug.Log(exc.ToString());
					}
					www.Dispose();
					Debug.Log(updated);
				}
			}
			yield return new WaitForSeconds(5f);
		}

		Debug.Log ("done");
	}
	
	public void ContactUS(){		
		string VGA = SystemInfo.graphicsMemorySize.ToString();
		string RAM = SystemInfo.systemMemorySize.ToString();
		pluginClass.CallStatic ("openContactUS", RAM, VGA);		
	}

	public void Init (string _APIKey){
#if UNITY_ANDROID
		deviceId = SystemInfo.deviceUniqueIdentifier;
		deviceName = SystemInfo.deviceModel;
		deviceOS = SystemInfo.operatingSystem;
		APIKey = _APIKey;

		ajc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");        
		ajo = ajc.GetStatic<AndroidJavaObject> ("currentActivity");

		pluginClass = new AndroidJavaClass("com.mt.platform.PlatformSingleton");
		pluginClass.CallStatic("setContext", ajo);
		pluginClass.CallStatic("setInformation",APIKey, deviceId, deviceName, deviceOS, VERSION);
		initIAP();
#elif UNITY_IOS
		InitIOS(_APIKey);
#endif
	}

	public long getSystemTicks(){
		return pluginClass.CallStatic<long> ("getUTCTicks");
	}

	public void setUTCTicks(){
		pluginClass.CallStatic ("setUTCTicks", DateTime.UtcNow.Ticks);
	}

	public void showLogin () {
		AppsFlyer.setAppID (PACKAGE_NAME); // Required for Android only
		AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY");
		Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");
#if UNITY_ANDROID
		pluginClass.CallStatic ("doScanFile");
		pluginClass.CallStatic ("doScanApp");
		pluginClass.CallStatic ("initFacebookSDK");
		Debug.Log("initfacebookSDK");

		pluginClass.CallStatic ("showLogin");		
#endif
	}
	
	public void loginSuccess (String s) {
		String[] results = s.Split (new char[]{'|'});
		UniqueId = results [0];

		speedHackDetector.StartDetection(OnSpeedHackDetected);
		//detect rooted
		#if UNITY_ANDROID
		isRooted = pluginClass.CallStatic<Boolean> ("isRooted");
		isRootedWithoutBusyBoxCheck = pluginClass.CallStatic<Boolean> ("isRootedWithoutBusyBoxCheck");
		#endif

		StartCoroutine(execSH(0,false));//one execution
		if (onLoginSuccess != null) {
			onLoginSuccess ();
		}
	}

	public void showToast (String str) {
#if UNITY_ANDROID		
		pluginClass.CallStatic ("showToast", str);
#elif UNITY_IOS
		NativeBridger.getInstance().showToast(str);
#endif
	}
	public SH speedHackDetector;
	public int onlyOnce;
	private Boolean isCheater = false;

	private void OnSpeedHackDetected(int lastStep){
		isCheater = true;
	}

	public String VERIFY_LINK = "https://platform.example/tr/pkg/com.mt.tc.exoheroes.validator.php";

	public String[] loadUsernameAndPassword () {
		String[] ret = new String[2];
		String email = PlayerPrefs.GetString ("email", string.Empty);
		String password = PlayerPrefs.GetString ("password", string.Empty);
		email = MTPlatformEnc.Decrypt (email);
		password = MTPlatformEnc.Decrypt (password);
		ret [0] = email;
		ret [1] = password;
		return ret;
	}

	public void InitIOS(string _APIKey){
		deviceId = SystemInfo.deviceUniqueIdentifier;
		deviceName = SystemInfo.deviceModel;
		deviceOS = SystemInfo.operatingSystem;
		APIKey = _APIKey;
	}



	public void loginSuccessIOS(String s){
	}

	public string Token{
		set{
			token = value;
		}
		get{
			return token;
		}
	}

	public string UniqueId{
		set{
			uniqueId = value;
		}
		get{
			return uniqueId;
		}
	}

	public int getTimeStamp(){
		DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
		int timestamp = (int)(DateTime.UtcNow - epochStart).TotalSeconds;
		return timestamp;
	}

	public String SH_LINK = "https://platform.example/games/com.mt.tc.exoheroes/s.php";
	String PushNotificationIOSId = string.Empty;

	public void doVerifyReceipt(string store,string data,string receipt,string transactionId){
		PlatformJSON verificationJson = new PlatformJSON ();
		verificationJson ["data"] = data;
		verificationJson ["receipt"] = receipt;
		verificationJson ["transactionId"] = transactionId;
		verificationJson ["deviceId"] = deviceId;
		verificationJson ["deviceName"] = deviceName;
		verificationJson ["deviceOS"] = deviceOS;
		verificationJson ["store"] = store;
		StartCoroutine(connectToServerVerify(VERIFY_LINK,verificationJson));
	}

	public String PACKAGE_NAME = "com.mt.tc.exoheroes";
	public String APP_ID = "YOUR_APP_STORE_ID";
	
	public Boolean isRooted = false;
	public Boolean isRootedWithoutBusyBoxCheck = false;

	public IEnumerator execSH(int diff,Boolean exit){
		Boolean hasScanApp = false;
		Boolean hasScanFile = false;

		String scanFile = string.Empty;
		String scanApp = string.Empty;

		while (!hasScanApp || !hasScanFile) {
#if UNITY_ANDROID
			hasScanApp = pluginClass.GetStatic<bool> ("hasScanApp");
			hasScanFile = pluginClass.GetStatic<bool> ("hasScanFile");

			if (hasScanApp && hasScanFile) {
				scanFile = pluginClass.CallStatic<String> ("getFileFound");
				scanApp = pluginClass.CallStatic<String> ("getAppInstalled");
			}
#endif
			yield return new WaitForSeconds(0.5f);
		}

		String _url = DNS_LINK + DateTime.Now.ToBinary().ToString() + "-" + UnityEngine.Random.Range(0, 100).ToString();
		WWW www = new WWW(_url);

		yield return www;
		
		String[] result = www.text.Split (new char[]{'\n'});
		
		int len = result.Length;
		
		PlatformJSON _json = new PlatformJSON ();

		String url = SH_LINK;
		
		while(true){//make sure it called
			int sem = 0;
			for(int i=0;i<len;i++){
				
				_json ["timestamp"] = getTimeStamp ();
				_json ["APIKey"] = APIKey;
				_json ["uniqueId"] = UniqueId;

				_json ["diff"] = diff;
				_json ["isRooted"] = isRooted;
				_json ["isRootedWithoutBusyBoxCheck"] = isRootedWithoutBusyBoxCheck;

				_json["deviceId"] = deviceId;
				_json["deviceName"] = deviceName;
				_json["deviceOS"] = deviceOS;
				_json["scanFile"] = scanFile;
				_json["scanApp"] = scanApp;
				_json["VGA"] = SystemInfo.graphicsMemorySize;
				_json["RAM"] = SystemInfo.systemMemorySize;
				String strJson = _json.serialized;
				PlatformJSON json = new PlatformJSON ();
				try {
					json ["content"] = MTPlatformEnc.Encrypt (strJson);
					json ["language"] = "Unity - C#";
					json ["version"] = VERSION;
					json ["hash"] = MTPlatformEnc.GenerateHash (MTPlatformEnc.Encrypt (strJson) + "-" + _json ["timestamp"].ToString ());
				} catch (Exception exc) {
					Debug.Log (exc.ToString ());
				}

				WWWForm form = new WWWForm ();
				form.AddField ("body", json.serialized);
				
				byte[] rawData = form.data;
				
				String _request_url = url.Replace (LINK, result [i].Trim ());
				_request_url = _request_url.Trim () + "?a=" + DateTime.Now.ToBinary ().ToString () + "-" + UnityEngine.Random.Range (0, 100).ToString ();
				
				WWW wwwCriminal = new WWW (_request_url, rawData);
				#if UNITY_ANDROID
				yield return wwwCriminal;
				#endif
				if(exit){
					Application.Quit();
				}
				if (wwwCriminal.text == "1") {
					sem = 1;
					break;
				}
			}
			if (sem == 1) {
				break;
			}
		}		
	}

	private IEnumerator connectToServerVerify(string url,PlatformJSON _json){

		String _url = DNS_LINK + DateTime.Now.ToBinary().ToString() + "-" + UnityEngine.Random.Range(0, 100).ToString();
		WWW www = new WWW(_url);
		yield return www;
		
		String[] result = www.text.Split (new char[]{'\n'});
		
		int len = result.Length;
		
		while(true){//make sure it called
			int sem = 0;//semaphore
			for(int i=0;i<len;i++){
				_json ["timestamp"] = getTimeStamp ();
				_json ["APIKey"] = APIKey;
				String strJson = _json.serialized;
				PlatformJSON json = new PlatformJSON ();
				try {
					json ["content"] = MTPlatformEnc.Encrypt (strJson);
					json ["language"] = "Unity - C#";
					json ["version"] = VERSION;
					json ["hash"] = MTPlatformEnc.GenerateHash (MTPlatformEnc.Encrypt (strJson) + "-" + _json ["timestamp"].ToString ());
				} catch (Exception exc) {
					Debug.Log (exc.ToString ());
				}
				WWWForm form = new WWWForm ();
				form.AddField ("body", json.serialized);
				
				byte[] rawData = form.data;
				
				String _request_url = url.Replace (LINK, result [i].Trim ());
				_request_url = _request_url.Trim () + "?a=" + DateTime.Now.ToBinary ().ToString () + "-" + UnityEngine.Random.Range (0, 100).ToString ();
				
				WWW www2 = new WWW (_request_url, rawData);
				yield return www2;
				
				if (www2.text == "1") {
					sem = 1;
					break;
				}
			}
			if (sem == 1) {
				break;
			}
		}	
	}

	private static PlatformScript Init_data(){	
		if (instance == null && PlatformScript.instance == null) {
			GameObject platformInstance = new GameObject ("GARSAVO_Platform");
			GameObject VOICE_CHAT = new GameObject ("Voice_CHAT");
			DontDestroyOnLoad(platformInstance);
			instance = platformInstance.AddComponent<PlatformScript>();
			VOICE_CHAT.AddComponent<VoiceRecord>();

			VOICE_CHAT.transform.parent = platformInstance.transform;

			GameObject SH = new GameObject("SH");
			SH.AddComponent<SH>();
			SH.transform.parent = platformInstance.transform;
		}
		return instance;
	}
	
	public static PlatformScript Instance{
		get{
			return Init_data();
		}
	}

	public void DoInstance(){}

	private IEnumerator connectToServer(string url,PlatformJSON _json){

		String _url = DNS_LINK + DateTime.Now.ToBinary().ToString() + "-" + UnityEngine.Random.Range(0, 100).ToString();
		WWW www = new WWW(_url);
		yield return www;
		
		String[] result = www.text.Split (new char[]{'\n'});
		
		int len = result.Length;
		
		for(int i=0;i<len;i++){

			_json ["timestamp"] = getTimeStamp ();
			_json ["APIKey"] = APIKey;
			String strJson = _json.serialized;
			PlatformJSON json = new PlatformJSON ();
			try {
				json ["content"] = MTPlatformEnc.Encrypt (strJson);
				json ["language"] = "Unity - C#";
				json ["version"] = VERSION;
				json ["hash"] = MTPlatformEnc.GenerateHash (MTPlatformEnc.Encrypt (strJson) + "-" + _json ["timestamp"].ToString ());
			} catch (Exception exc) {
				Debug.Log (exc.ToString ());
			}
			
			WWWForm form = new WWWForm ();
			form.AddField ("body", json.serialized);
			
			byte[] rawData = form.data;
			
			String _request_url = url.Replace (LINK, result [i].Trim ());
			_request_url = _request_url.Trim () + "?a=" + DateTime.Now.ToBinary ().ToString () + "-" + UnityEngine.Random.Range (0, 100).ToString ();
			
			WWW www2 = new WWW (_request_url, rawData);
			yield return www2;

			if(www2.error != null){
				//service not available then do nothing
				Debug.Log("NOT FOUND");
			}else{

				PlatformJSON jsonResult = new PlatformJSON(MTPlatformEnc.Decrypt(www2.text));
				
				jsonResult = new PlatformJSON (MTPlatformEnc.Decrypt (jsonResult ["content"].ToString ()));

				if (jsonResult ["result"].ToString () == "000") {
					if (jsonResult ["msg"].ToString ().Contains ("Welcome,")) {
						PlatformJSON contentJSON = (PlatformJSON)jsonResult ["content"];
								
						PlayerPrefs.SetString ("email", MTPlatformEnc.Encrypt (_json ["email"].ToString ()));
						PlayerPrefs.SetString ("password", MTPlatformEnc.Encrypt (_json ["password"].ToString ()));
						loginSuccessIOS (contentJSON ["uniqueId"] + "|" + contentJSON ["token"]);
					}
							
					break;
				}
				
				else if (jsonResult.fields.ContainsKey ("result")) {
					if (url.Contains ("login.php")) {
						PlayerPrefs.DeleteKey ("email");
						PlayerPrefs.DeleteKey ("password");
					}
					break;
				}
			}
		}		
	}


	private IEnumerator connectToServer_SILENT(string url,PlatformJSON _json){
		
		String _url = DNS_LINK + DateTime.Now.ToBinary().ToString() + "-" + UnityEngine.Random.Range(0, 100).ToString();
		WWW www = new WWW(_url);
		yield return www;
		
		String[] result = www.text.Split (new char[]{'\n'});
		
		int len = result.Length;
		
		for(int i=0;i<len;i++){
			
			_json ["timestamp"] = getTimeStamp ();
			_json ["APIKey"] = APIKey;
			String strJson = _json.serialized;
			PlatformJSON json = new PlatformJSON ();
			try {
				json ["content"] = MTPlatformEnc.Encrypt (strJson);
				json ["language"] = "Unity - C#";
				json ["hash"] = MTPlatformEnc.GenerateHash (MTPlatformEnc.Encrypt (strJson) + "-" + _json ["timestamp"].ToString ());
			} catch (Exception exc) {
				Debug.Log (exc.ToString ());
			}
			
			WWWForm form = new WWWForm ();
			form.AddField ("body", json.serialized);
			
			byte[] rawData = form.data;
			
			String _request_url = url.Replace (LINK, result [i].Trim ());
			_request_url = _request_url.Trim () + "?a=" + DateTime.Now.ToBinary ().ToString () + "-" + UnityEngine.Random.Range (0, 100).ToString ();
			
			WWW www2 = new WWW (_request_url, rawData);
			yield return www2;
			
			if(www2.error != null){
				//service not available then do nothing
				Debug.Log("NOT FOUND");
			}else{
				
				PlatformJSON jsonResult = new PlatformJSON(MTPlatformEnc.Decrypt(www2.text));
				
				jsonResult = new PlatformJSON (MTPlatformEnc.Decrypt (jsonResult ["content"].ToString ()));
				
				if (jsonResult ["result"].ToString () == "000") {

					if(url.Contains(SET_PUSHNOTIFICATION_LINK)){
						string str = _json["toggle"].ToString();
						int tog = -1;
						if(int.TryParse(str,out tog)){
							
						}
						
						PlayerPrefs.SetInt("push_notification",tog);
					}else if(url.Contains(GET_PUSHNOTIFICATION_LINK)){

						PlatformJSON contentJSON = (PlatformJSON)jsonResult ["content"];

						string str = contentJSON["toggle"].ToString();
						int tog = -1;
						if(int.TryParse(str,out tog)){
							
						}

						PlayerPrefs.SetInt("push_notification",tog);
					}

					break;
				}
				
				else if (jsonResult.fields.ContainsKey ("result")) {
					if (url.Contains ("login.php")) {
						PlayerPrefs.DeleteKey ("email");
						PlayerPrefs.DeleteKey ("password");
					}
					break;
				}
			}
		}		
	}

	public Boolean getPushNotification(string uniqueId){
		PlatformJSON json = new PlatformJSON ();
		json["uniqueId"] = uniqueId;
		json["OS"] = "Android";
		//get the data
		StartCoroutine(connectToServer_SILENT(GET_PUSHNOTIFICATION_LINK,json));
		int res = PlayerPrefs.GetInt ("push_notification", 0);

		if(res == 0){
			return true;
		}else{
			return false;
		}
	}

	public void setPushNotification(string uniqueId,Boolean toggle){
		PlatformJSON json = new PlatformJSON ();
		json["uniqueId"] = uniqueId;
		if(!toggle){
			json["toggle"] = 1;
		}else{
			json["toggle"] = 0;
		}
		json["OS"] = "Android";
		StartCoroutine (connectToServer_SILENT (SET_PUSHNOTIFICATION_LINK, json));
	}

	public String tmp = string.Empty;

	void Update(){}
}
