using UnityEngine;

public class SfFacebookIcon : MonoBehaviour {
	
	//Called when user clicks on the facebook button.
	//It will then open the facebook page in a web broswer.
	void OnClick()  {
		// No page opens until SfFacebookConfig.SfStart has run.
		SfFacebookConfig.OpenFacebookPage();
    }
}
