/*
 * Serializable shapes for Android manifest data: permissions with a dangerous flag, features with
 * a required flag, and elements holding key/value attributes and intent-filter actions.
 */
using System;
using UnityEngine;

namespace RenmeVia.Helpers.Systems
{
	[Serializable]
	public class PermissionData
	{
		public string name;
		public bool isDangerous;
	}
	
	
	[Serializable]
	public class FeatureData
	{
		public string name;
		public bool isRequired;
	}
	
	
	[Serializable]
	public class ManifestElement
	{
		public string comment;
		public string type;
		public string name;
		
		public KeyPairString[] attributes;
		public string[] intentFilterActions;
	}
}
