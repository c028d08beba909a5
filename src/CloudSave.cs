using UnityEngine;
using System.Collections;

public static class CloudSave {

	/// <summary>
	/// Seconds between automatic syncs.
	/// </summary>
	private const float interTime = 180f;
	public static int id = -1;
	private static float lastTime = -1f;
	public static bool enabled = true;
	public static bool logged = false;
	private static string lastId = string.Empty;

	public static AS_AccountInfo account;
	public static AS_MySQLField cartesianSave;

	public static int dbid = -1;
	public static bool processing;
	private static System.Action<bool> actionEnd;
	private static System.Action<bool> actionEndTemp;
	private static float attempt = 0f;

	public static void Init () {
		account = new AS_AccountInfo ();
		id = SecPlayerPrefs.SecurePlayerPrefs.GetInt ("dbid", -1);
	}

	public static void SetDBId (int _id) {
		SecPlayerPrefs.SecurePlayerPrefs.SetInt ("dbid", _id);
		id = _id;
	}

	public static void Connected () {
		if (account == null) {
			Init ();
		}
		if (enabled) {
			Check (true);
		} else {
			// A negative lastTime makes the next Check backdate it, so a sync becomes due at once
			// when re-enabled.
			lastTime = -interTime;
		}
	}

	public static bool Check (bool force = false, System.Action<bool> _action = null) {
		if (account == null) {
			Init ();
		}
		// attempt is a cooldown reduced by the frame delta on each call, so it only runs down
		// while Check keeps being called.
		if (attempt > 0f) {
			attempt -= Time.deltaTime;
		}
		if (lastTime < 0f) {
			lastTime = Time.time - interTime;
		}
		if (_action != null) {
			// One-shot callbacks queue even when no login starts; they fire on the next
			// ProcessEnd.
			actionEndTemp += _action;
		}
		bool attempted = false;
		if (attempt <= 0f) {
			if (!processing && (force || Time.time - lastTime >= interTime)) {
				lastId = Ranking.id;

				// Ranking.id is preferred, and SaveCentral.currentID is the fallback. An id of 5
				// characters or fewer never logs in.
				if (string.IsNullOrEmpty(lastId) || lastId.Length <= 5) {
					lastId = SaveCentral.currentID;
				}

				if (!string.IsNullOrEmpty (lastId) && lastId.Length > 5) {
					attempted = true;
					// The same id serves as both username and password.
					Login (lastId, lastId);
				}
				// The 10-second cooldown applies even when no login was attempted.
				attempt = 10f;
			}
		}
		return attempted;
	}

	public static void RegisterActionEnd (System.Action<bool> _action) {
		actionEnd += _action;
	}

	public static void SetProcessing (bool _mode, bool _success) {
		// Callbacks fire only on a true-to-false change, so repeated "not processing" calls do not
		// re-run them.
		if (_mode != processing) {
			if (!_mode) {
				ProcessEnd (_success);
			}
		}
		processing = _mode;
	}

	static void ProcessEnd (bool _success) {
		if ((actionEnd != null)) {
			actionEnd.Invoke (_success);
		}
		if ((actionEndTemp != null)) {
			actionEndTemp.Invoke (_success);
			// Temporary callbacks are cleared after one use; actionEnd stays registered.
			actionEndTemp = null;
		}
	}

	public static IEnumerator DeadTrigger (AS_CoroutineCaller _caller) {
		// If a request never answers, after 60 seconds processing is ended as a failure so syncing
		// is not blocked for good.
		yield return new WaitForSeconds (60f);
		if (processing) {
			SetProcessing (false, false);
		}
		AS_Methods.Destroy (_caller);
	}

	#region driver methods
	/// <summary>
	/// Login by passing in a string of a user name and a string of a password into the TryToLogin() function from  AS_Login.
	/// </summary>
	/// <param name="_user">A string of the intended user's username.</param>
	/// <param name="_token">A string of the intended user's password.</param>
	static void Login(string _user, string _token)
	{
		SetProcessing (true, false);
		//Init coroutine caller & start the TryToLogin() coroutine
		AS_CoroutineCaller caller = AS_CoroutineCaller.Create();
		caller.StartCoroutine(AS_Login.TryToLogin(
			_user,
			_token,
			delegate(string value)
		    {
				AS_Methods.Destroy(caller);
				LoginAttempted(value);
			},
			null));

		AS_CoroutineCaller deadTriggerCaller = AS_CoroutineCaller.Create ();
		deadTriggerCaller.StartCoroutine(DeadTrigger(deadTriggerCaller));
	}

	/// <summary>
	/// Method to be called when an attempt to login has been made. This method will handle all cases. 
	/// </summary>
	/// <param name="callbackMessage">a string that is passed in after the login has been attempted</param>
	static void LoginAttempted(string callbackMessage)
	{
		if (AS_ErrorHandling.IsAnError(callbackMessage)) //Our returned string has an error in it
		{
			// This exact server text means the account does not exist yet, so registration starts;
			// any other error just schedules a retry.
			if (callbackMessage == "Error: Invalid Username / Password") //Incorrect authentication - signal to register user to DB!
			{
				Debug.Log("REGISTER");
				AS_MySQLFieldMethods.TryToDownloadRegistrationForm(
					account,
					RegistrationFormDownloaded,
					null
				);
			}
			else 
			{
				// Backdating puts the next automatic try 90 seconds out instead of 180. For
				// example, lastTime = now - 90 becomes due when 180 seconds have passed since it,
				// which is 90 seconds from now.
				lastTime = Time.time - (interTime - 90f);
				SetProcessing (false, false);
			}
		}
		else //No error, that means the value we get back are the values of this user's ID number (UINT, key field)
		{
			// A reply that is not an error must be the numeric account id; non-numeric text throws
			// here.
			int id = System.Convert.ToInt32(callbackMessage);
			OnSuccessfulLogin(id);
		}
	}

	static void OnSuccessfulLogin (int _id) {
		logged = true;
		id = _id;
		//Trigger a tryToFetch request for this user
		AS_MySQLFieldMethods.TryToDownload(
			account,
			_id,
			AccountInfoDownloaded,
			null
		);
	}

	static void RegistrationAttempted(string callbackMessage)
	{
		if (AS_ErrorHandling.IsAnError(callbackMessage))
		{
			Debug.Log(callbackMessage);
			lastTime = Time.time - (interTime - 90f);
			SetProcessing (false, false);
		}
		else
		{
			Debug.Log("REGISTERED");
			Debug.Log(account.customInfo.entryGame);
			Login(lastId, lastId);
		}
	}

	static void RegistrationFormDownloaded(string callbackMessage)
	{
		//Something has gone wrong in the retriving of the registration form/no internet conneciton
		if (AS_ErrorHandling.IsAnError(callbackMessage))
		{
			Debug.Log("REGISTRATION FAILED: " + callbackMessage);
			lastTime = Time.time - (interTime - 90f);
			SetProcessing (false, false);
		}
		else //Registratation form has downloaded - so let's fill it up!
		{
			foreach (AS_MySQLField field in account.fields)
			{
				// Key and status fields are left as the form supplies them; username and password
				// both receive lastId.
				if (field.name.ToLower() == "id" | field.name.ToLower() == "custominfo" | field.name.ToLower() == "isactive")
				{
					continue;
				}

				if (field.name.ToLower().Contains("username"))
				{
					field.stringValue = lastId;					
				}
				if (field.name.ToLower().Contains("password"))
				{
					field.stringValue = lastId;		
				}
				if (field.name.ToLower().Contains("cartesian"))
				{
					// The field is kept so later saves can write to it.
					cartesianSave = field;
				}
			}

			//We've filled up the form we downloaded - now let's try to register it on the DB using the method below
			AS_MySQLFieldMethods.TryToRegister(account, RegistrationAttempted, null);
		}
	}

	public static void Save () {
		AS_MySQLFieldMethods.TryToUpload(account, id, AccountInfoUploaded, null);
	}

	static void AccountInfoUploaded(string message) {
	}

	static void AccountInfoDownloaded(string message) {
		if (message.ToLower().Contains("error")) {
			lastTime = Time.time - (interTime - 90f);
			SetProcessing (false, false);
		} else {
			foreach (AS_MySQLField field in account.fields) {
				if (field.name.ToLower().Contains("cartesian")) {
					cartesianSave = field;
				}
			}
			// A full 180-second interval now runs before the next automatic sync.
			lastTime = Time.time;
			SaveCentral.Merge (lastId);
		}
	}
	#endregion

}
