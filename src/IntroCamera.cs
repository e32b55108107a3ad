/*
 * Starts the intro once: the first instance sets the shared flag, enables its camera and tells
 * IntroCameraController to begin, and any later instance destroys its own object.
 */
using UnityEngine;

[System.Serializable]
public class IntroCamera : MonoBehaviour
{
	public GameObject introCam;
	
	public virtual void Awake ()
	{	    
	    if(IntroCameraController.introCameraActive)
		{
			Object.Destroy(this.gameObject);
			return;
		}
		
		IntroCameraController.introCameraActive = true;		
	    introCam.SetActive(true);
		GameObject.Find("IntroCameraController").SendMessage("startIntro");		
	}	
	
	public virtual void Main ()
	{
	}
}
