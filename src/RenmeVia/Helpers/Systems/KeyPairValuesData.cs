/*
 * Serializable key/value holders and a product name/id pair; inside
 * AndroidStoragePermissionChecker the name KeyPairString refers to that class's own nested type
 * instead.
 */
using UnityEngine;

namespace RenmeVia.Helpers.Systems
{
	[System.Serializable]
	public class KeyPairBool
	{
		public string key;
		public bool value;
	}
	
	[System.Serializable]
	public class KeyPairString
	{
		public string key;
		public string value;
	}
	
	[System.Serializable]
	public class KeyPairStringArray
	{
		public string key;
		public string[] value;
	}
	
	[System.Serializable]
	public class IAPProductID
	{
		public string name;
		public string id;
	}
}
