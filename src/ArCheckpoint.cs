using UnityEngine;

/* OVERVIEW: A checkpoint is a utility file that saves the current session and
 * loadout so a run can be resumed later. It also saves whenever the
 * application is paused or quits.
 */

public class ArCheckpoint : MonoBehaviour {

	/* STATIC FIELDS */
	public const string CHECKPOINT_KEY = "__AR_CHECKPOINT__";
	public const string LOADOUT_CHECKPOINT_KEY = "__AR_LOADOUT_CHECKPOINT__";

	
	/// <summary>
	/// The session and the loadout are stored under separate keys.
	/// </summary>
	public static void Save(){
		Session session = ArWhiteBoard.session;
		ArData.Save(CHECKPOINT_KEY, session);
		ArLoadout.Save(LOADOUT_CHECKPOINT_KEY);
	}
	
	
	/// <summary>
	/// The loadout is restored only when a session checkpoint exists. The session key is purged
	/// after loading, so a second Load returns false until the next Save. The loadout key is kept.
	/// </summary>
	public static bool Load(){
		Session data = ArData.Load<Session>(CHECKPOINT_KEY);
		
		if (data != null){
			ArLoadout.Load(LOADOUT_CHECKPOINT_KEY);
			ArWhiteBoard.session = data;
			Clear();
			return true;
		}
		
		return false;
	}
	
	
	public static void Clear(){
		ArData.Purge(CHECKPOINT_KEY);
	}
	
	
	/* MAIN METHODS */

	void OnApplicationPause(){
		Save();		
	}
	

	void OnApplicationQuit(){
		Save();		
	}
	

}	// End Class
