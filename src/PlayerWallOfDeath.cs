/*
 * Plays a death sequence. The UI camera is moved behind the main camera (depth -2), a sound plays,
 * and the player is placed enlarged 30 units in front of the main camera. After 1.5 s the player
 * drops 300 units, then tweenDone restores the UI camera depth and asks the GUI controller to show
 * the game-over screen.
 */
using UnityEngine;
using System.Collections;

public class PlayerWallOfDeath : MonoBehaviour 
{
	public GameObject cam;
	public GameObject uiCam;
	public AudioClip sound;
	public GameObject guiController;
	
	IEnumerator playerToScreen(GameObject player)
	{
		uiCam.GetComponent<Camera>().depth = -2;
		yield return new WaitForSeconds(0.15f);
		NGUITools.PlaySound(sound);

		Vector3 targetPos = cam.transform.position + (cam.transform.forward * 30);
		player.transform.position = targetPos;
		player.transform.rotation = Quaternion.Euler(-34, -180, 0);
		player.transform.localScale = new Vector3(12, 12, 1);
		
		yield return new WaitForSeconds(1.5f);
		iTween.MoveTo(player, iTween.Hash("y", (targetPos.y - 300), "time", 1.2f, "easetype", "easeInQuad",
		"oncomplete", "tweenDone", "oncompletetarget", gameObject));
	}
	
	void tweenDone()
	{
		uiCam.GetComponent<Camera>().depth = 0;
		guiController.SendMessage("ShowGameOverGui");
	}
}
