using UnityEngine;
using ZalvaTor.Gui.Components;

[RequireComponent(typeof(Button))]
public class SfFacebookIcon : MonoBehaviour {
	
	void Awake() { GetComponent<Button>().OnClicked += sender => OnClick(); }
	
	//Called when user clicks on the facebook button.
	//It will then open the facebook page in a web broswer.
	void OnClick()  {
		// No page opens until SfFacebookConfig.SfStart has run.
		SfFacebookConfig.OpenFacebookPage();
    }
}
