/*
 * Shows one transporting panel with one of two labels. Both show methods open the panel and leave
 * exactly one label active. closeSecretScreen hides only the panel, and the next show call sets
 * the labels again.
 */
using System;
using System.Runtime.CompilerServices;
using Boo.Lang.Runtime;
using UnityEngine;
using Prime31;

[Serializable]
public class Transporting : MonoBehaviour
{
	public GameObject transportingPanel;

	public GameObject labelToSecret;

	public GameObject labelGoBack;

	public Transporting()
	{
	}

	public virtual void showSecretScreen()
	{
		transportingPanel.SetActive(true);
		labelToSecret.SetActive(true);
		labelGoBack.SetActive(false);
	}

	public virtual void showBackFromSecretScreen()
	{
		transportingPanel.SetActive(true);
		labelToSecret.SetActive(false);
		labelGoBack.SetActive(true);
	}

	public virtual void closeSecretScreen()
	{
		transportingPanel.SetActive(false);
	}
}
