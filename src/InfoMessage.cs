/*
 * Shows and hides a message panel. showInfoMessage2 takes a Hashtable with "message" and "caller"
 * entries, coercing them through the Boo runtime when needed. It remembers the caller so that
 * hideInfoMessage can send it "exitMessage" when the panel closes.
 */
using System;
using System.Collections;

[Serializable]
public class InfoMessage : UnityEngine.MonoBehaviour
{
	public UnityEngine.GameObject infoMessage;
	public UILabel messageLabel;
	private UnityEngine.GameObject callingGO;

	public virtual void showInfoMessage(string message)
	{
		infoMessage.SetActive(true);
		messageLabel.text = message;
		// Cleared so that a caller saved by an earlier showInfoMessage2 is not notified when this
		// plain message closes.
		callingGO = null;
	}

	public virtual void showInfoMessage2(System.Collections.Hashtable ht)
	{
		infoMessage.SetActive(true);
		object message = ht["message"];
		if (!(message is string))
		{
			message = Boo.Lang.Runtime.RuntimeServices.Coerce(message, typeof(string));
		}
		messageLabel.text = (string)message;
		object caller = ht["caller"];
		if (!(caller is UnityEngine.GameObject))
		{
			caller = Boo.Lang.Runtime.RuntimeServices.Coerce(caller, typeof(UnityEngine.GameObject));
		}
		callingGO = (UnityEngine.GameObject)caller;
	}

	/// <summary>
	/// The requester form of the panel: shows the "Info" entry as the message.
	/// </summary>
	public virtual void open(System.Collections.Hashtable ht)
	{
		object info = ht["Info"];
		if (!(info is string))
		{
			info = Boo.Lang.Runtime.RuntimeServices.Coerce(info, typeof(string));
		}
		showInfoMessage((string)info);
	}

	public virtual void hideInfoMessage()
	{
		infoMessage.SetActive(false);
		if (callingGO != null)
		{
			callingGO.SendMessage("exitMessage");
		}
	}
}
