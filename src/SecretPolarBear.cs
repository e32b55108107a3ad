/*
 * Shows a catchable bear until the polar bear unlock flag exists; doAction counts the catch with
 * SecretCharacters and hides the bear.
 */
using UnityEngine;

public class SecretPolarBear : MonoBehaviour 
{
	public GameObject moveThis;
	
	void Start()
	{
		if(PlayerPrefs.HasKey("catchedPolarBears"))
			moveThis.SetActive(false);
		else
			moveThis.SetActive(true);
	}
	
	void doAction()
	{
		GameObject.Find("SecretCharacters").SendMessage("addPolarBears");
		moveThis.SetActive(false);
	}
}
