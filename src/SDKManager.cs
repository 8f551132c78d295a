/*
 * Forwards a Facebook feed request to the FacebookManager singleton.
 */
using UnityEngine;

public class SDKManager : MonoBehaviour {
	
	public void CallFacebookFeed(){
		FacebookManager.instance.CallFBFeed();
	}

}
