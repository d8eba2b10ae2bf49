/*
 * SfStart copies the inspector page URL into a static field; OpenFacebookPage opens it and does
 * nothing until then.
 */
using UnityEngine;

public class SfFacebookConfig : MonoBehaviour {
	
	public string fabebookPageUrl;
	
	private static string _fabebookPageUrl = null;
	
	void SfStart() {
		_fabebookPageUrl = fabebookPageUrl;
	}
	
	public static void OpenFacebookPage() {
		if(_fabebookPageUrl == null) {
			return;
		}
		
		Application.OpenURL(_fabebookPageUrl);
    }
}
