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
		// Clears any caller so hiding a plain message sends no exitMessage.
		callingGO = null;
	}

	/// <summary>
	/// Expects "message" and "caller" keys; non-matching values are coerced through the Boo
	/// runtime.
	/// </summary>
	public virtual void showInfoMessage2(System.Collections.Hashtable ht)
	{
		infoMessage.SetActive(true);
		object obj = ht["message"];
		if (!(obj is string))
		{
			obj = Boo.Lang.Runtime.RuntimeServices.Coerce(obj, typeof(string));
		}
		messageLabel.text = (string)obj;
		InfoMessage infoMessage2 = this;
		object obj2 = ht["caller"];
		if (!(obj2 is UnityEngine.GameObject))
		{
			obj2 = Boo.Lang.Runtime.RuntimeServices.Coerce(obj2, typeof(UnityEngine.GameObject));
		}
		infoMessage2.callingGO = (UnityEngine.GameObject)obj2;
	}

	/// <summary>
	/// The requester form of the panel: shows the "Info" entry as the message.
	/// </summary>
	public virtual void open(System.Collections.Hashtable ht)
	{
		object obj = ht["Info"];
		if (!(obj is string))
		{
			obj = Boo.Lang.Runtime.RuntimeServices.Coerce(obj, typeof(string));
		}
		showInfoMessage((string)obj);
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
