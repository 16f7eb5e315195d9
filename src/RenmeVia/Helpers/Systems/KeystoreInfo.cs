/*
 * Serializable record of keystore name, password, alias and alias password.
 */
using System;
using UnityEngine;

namespace RenmeVia.Helpers.Systems
{
	[Serializable]
	public class KeystoreInfo
	{
		public string name;
		public string pass;
		public string alias;
		public string aliasPass;
	}
}
