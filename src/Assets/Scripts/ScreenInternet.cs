/*
 * Shows a no-connection screen that checks internet reachability two seconds after it starts and
 * again on each call to checkConnection. The messages get stronger over the first three failed
 * attempts. Once the device can reach the internet, the screen confirms it, removes the
 * "NoInternet" preference and destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenInternet : MonoBehaviour {

	void Start () 
	{
		LeanTween.delayedCall(2f, ()=> {
			checkConnection();
		});
	}

	public Button tryAgain;
	public Text SmallText;
	public Text BigText;
	public int attempts;

	public void checkConnection ()
	{
		// Every call counts here, the successful one too, so a fourth or later failure matches no
		// case and leaves the third message showing.
		attempts++;

		if (Application.internetReachability == NetworkReachability.NotReachable) 
		{
			switch (attempts) 
			{
				case 1:
					tryAgain.gameObject.SetActive (true);
					SmallText.text = "We can't connect to the server.\nEnable your 3G or Wifi and Try Again!";
					BigText.text = "Oh No!";
				break;

				case 2:
					SmallText.text = "Nope... still nothing.";
					BigText.text = "Try Again!";
				break;

				case 3:
					SmallText.text = "ERROR 404: FanQuiz not found";
					BigText.text = "Why You Do Dis?!";
				break;
			}

		} else if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork ||
			Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) {
			
		SmallText.text = "Internet connection has been validated!";
		BigText.text = "GL HF!";
		tryAgain.gameObject.SetActive (false);

			// The delay keeps the confirmation visible for two seconds before the screen goes
			// away.
			LeanTween.delayedCall(2f, ()=> {
				PlayerPrefs.DeleteKey("NoInternet");
				Destroy (gameObject);
			});
		}
	}

	void Update () 
	{
		
	}
}
