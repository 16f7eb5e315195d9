/*
 * Holds one persistent set of build and service settings and starts the services it enables at
 * runtime. Awake initializes at once unless SplitAPK is set; in that case other code must call
 * Initialize. Initialize sets up IAP and Kochava only once. Its AMPS step waits until a
 * PlatformHelper instance exists, and Update retries it every frame after initialization until it
 * has run once. Apply copies every setting into another instance with new arrays, and Clear resets
 * the fields to defaults. The private manifest routines load the project's Android manifest, add
 * any configured features, permissions and application elements not already present, and save it
 * with its file attributes restored. TextureSet picks a texture limit from screen height and
 * memory.
 */
using Prime31;

using System;
using System.IO;
using System.Xml;
using UnityEngine;

using RenmeVia;
using RenmeVia.Platform;
using RenmeVia.Helpers.Systems;

namespace RenmeVia.Helpers.Systems
{
	/// <summary>
	/// Unity serializes these public fields, so their values come from the scene or prefab. Apply
	/// and Clear set them one by one and need editing whenever a field is added.
	/// </summary>
	public class BuildConfig : PersistentSingleton<BuildConfig>
	{
		public TargetPlatform		Platform				= TargetPlatform.iOS;
		public string				ScriptDefines;
		public string				BundleID;
		public string				Version;
		public int					VersionCode;
		public string				GooglePublicKey;
		public bool					UseIAP					= false;
		public IAPProductID[]		ProductIDs;
		public bool					UseDMO					= false;
		public bool					UseKochava				= false;
		public bool					UseAMPS					= false;
		public string				DMOKey;
		public string				DMOSecret;
		public bool					DMODebug				= false;
		public string				KochavaID;
		public bool					KochavaDebug			= false;
		public bool					KochavaIncognito		= false;
		public string				AMPSAppName				= null;
		public string				AMPSAssetsLanguage		= null;
		public string				AMPSAssetsDeviceModel	= null;
		public string				AMPSAssetsScreenSize	= null;
		public bool					AMPSAssetsHighQuality	= true;
		public bool					AMPSUseWifiOnly			= false;
		public int					AMPSMaxConcurrentDownloads = 1;
		public bool					AMPSDebug				= false;
		public bool					DisableBitcode			= true;
		public bool					DisableDSYM				= true;
		public bool					EnableObjCExceptions	= false;
		public Texture				IPadProIcon;
        
        public string[]				LinkerFlags;
        public string[]				Frameworks;
        public AppTransportSecurity ATSExceptions;
        public KeyPairBool[]		PlistBools;
        public KeyPairStringArray[]	PlistStringArrays;

		public bool					SplitAPK				= false;
		public PermissionData[]		Permissions;
		public FeatureData[]		Features;
		public ManifestElement[]	ApplicationElements;
		public KeystoreInfo			Keystore;

		/// <summary>
		/// Becomes true once Initialize has run; until then Update does not retry the AMPS step.
		/// </summary>
		private bool				_isInitialized			= false;
		/// <summary>
		/// Set as soon as the AMPS step gets past its PlatformHelper check, even when UseAMPS is
		/// false, so that step runs at most once.
		/// </summary>
		private bool				_ampsInitialized		= false;
        
        #region Monobehaviour
		protected override void Awake()
		{
			base.Awake();
			// With SplitAPK set, nothing is started here; IAP, Kochava and AMPS wait until some
			// other code calls Initialize.
			if(SplitAPK)return;			
			Initialize();
		}

		private void Start()
		{
			AnalyticsHelper.LogAppStart();
		}

		private void Update()
		{
			// Retries the deferred AMPS step each frame. InitializeAMPS returns at once after its
			// first real run, or while PlatformHelper has no instance.
			if(_isInitialized) InitializeAMPS();
		}

		private void OnApplicationPause(bool paused)
		{
			if(paused) AnalyticsHelper.LogAppBackground();
			else AnalyticsHelper.LogAppForeground();
		}

		private void OnApplicationQuit()
		{
			AnalyticsHelper.LogAppEnd();
		}
		#endregion

        #region API
		public void Initialize()
		{
			// Placed before the one-time guard, so a repeat call to Initialize can still finish
			// the AMPS step if PlatformHelper did not exist on the first call.
			InitializeAMPS();
			// Later calls return here, so IAP and Kochava are never set up twice.
			if(_isInitialized)return;
			_isInitialized = true;

			if(UseIAP)
			{
				IAP.init(GooglePublicKey);
				Debug.Log("---Initialized IAP");
			}

			// Kochava is skipped when KochavaID is empty, even if UseKochava is true.
			if(UseKochava && !string.IsNullOrEmpty(KochavaID))
			{
				// The Kochava component lives on a new child of this object, so it is destroyed
				// along with it.
				GameObject tmpObj = new GameObject();
				tmpObj.transform.parent = gameObject.transform;
				Kochava tmpKV = tmpObj.AddComponent<Kochava>();

				tmpKV.kochavaAppId		= KochavaID;
				tmpKV.debugMode			= KochavaDebug;
				tmpKV.incognitoMode		= KochavaIncognito;
				tmpKV.requestAttribution = false;
				tmpKV.appVersion		= Version;
				// The currency is fixed to USD whatever the other settings are.
				tmpKV.appCurrency		= "USD";

				Debug.Log("---Initialized Kochava with Debug Logging: "+KochavaDebug);
			}
		}

		private void InitializeAMPS()
		{
			// PlatformHelper.PersistentDataPath is passed to the call below, so this step waits
			// until that instance exists.
			if(_ampsInitialized || !PlatformHelper.InstanceExists)return;
			_ampsInitialized = true;

			if(UseAMPS)
			{
				GameObject tmpObj = new GameObject();
				tmpObj.transform.parent = gameObject.transform;
				Cytera.AMPS.AMPSHelper tmpAMPS = null;

				tmpAMPS = tmpObj.AddComponent<Cytera.AMPS.AMPSHelperAndroid>();
				
				if(tmpAMPS == null)
				{
					Debug.LogError("Unsupported platform for AMPSHelper");
					return;
				}
				
				// A static call that takes the settings in this fixed order. Version is the same
				// value given to Kochava.
				Cytera.AMPS.AMPSHelper.Initalize
				(
					AMPSAppName,
					Version,
					AMPSAssetsLanguage,
					AMPSAssetsDeviceModel,
					AMPSAssetsScreenSize,
					AMPSAssetsHighQuality,
					AMPSUseWifiOnly,
					AMPSMaxConcurrentDownloads,
					PlatformHelper.PersistentDataPath(true),
					AMPSDebug
				);
				Debug.Log("---Initialized AMPS");
			}
		}

		/// <summary>
		/// Resets settings to defaults and gives each array field a new empty array, so code that
		/// loops over them after a Clear finds no nulls.
		/// </summary>
		public void Clear()
		{
			Platform					= TargetPlatform.iOS;
			ScriptDefines 				= string.Empty;
			BundleID					= "com.company.game";
			Version						= "0.0.1";
			VersionCode					= 1;
			GooglePublicKey				= string.Empty;
			UseIAP						= false;
			ProductIDs					= new IAPProductID[0];
			UseDMO						= false;
			DMODebug					= false;
			UseKochava					= false;
			UseAMPS						= false;
			DMOKey						= string.Empty;
			DMOSecret					= string.Empty;
			KochavaID					= string.Empty;
			KochavaDebug				= false;
			KochavaIncognito			= false;
			AMPSAppName					= null;
			AMPSAssetsLanguage			= null;
			AMPSAssetsDeviceModel		= null;
			AMPSAssetsScreenSize		= null;
			AMPSAssetsHighQuality		= true;
			AMPSUseWifiOnly				= false;
			AMPSMaxConcurrentDownloads	= 1;
			AMPSDebug					= false;
			DisableBitcode				= true;
			DisableDSYM					= true;
			EnableObjCExceptions		= false;
			IPadProIcon					= null;
			LinkerFlags					= new string[0];
            Frameworks					= new string[0];
            ATSExceptions				= new AppTransportSecurity();
			PlistBools					= new KeyPairBool[0];
			PlistStringArrays			= new KeyPairStringArray[0];
			Permissions					= new PermissionData[0];
			Features					= new FeatureData[0];
			ApplicationElements			= new ManifestElement[0];
			SplitAPK					= false;
			Keystore					= new KeystoreInfo();
		}
        #endregion

        #region Events
		/// <summary>
		/// Copies this instance's settings into target field by field. Each array gets a new array
		/// of the same length on target, so resizing or replacing an array on one side leaves the
		/// other unchanged, and a null array here becomes an empty one there. Array.Copy shares the
		/// elements themselves when they are reference types.
		/// </summary>
		public void Apply(BuildConfig target)
		{
			target.Platform					= Platform;
			target.ScriptDefines			= ScriptDefines;
			target.BundleID					= BundleID;
			target.Version					= Version;
			target.VersionCode				= VersionCode;			
			target.GooglePublicKey			= GooglePublicKey;
			target.UseIAP					= UseIAP;
			target.UseDMO					= UseDMO;
			target.UseKochava				= UseKochava;
			target.UseAMPS					= UseAMPS;
			target.DMOKey					= DMOKey;
			target.DMOSecret				= DMOSecret;
			target.DMODebug					= DMODebug;
			target.KochavaID				= KochavaID;
			target.KochavaDebug				= KochavaDebug;
			target.KochavaIncognito			= KochavaIncognito;
			target.AMPSAppName				= AMPSAppName;
			target.AMPSAssetsLanguage		= AMPSAssetsLanguage;
			target.AMPSAssetsDeviceModel	= AMPSAssetsDeviceModel;
			target.AMPSAssetsScreenSize		= AMPSAssetsScreenSize;
			target.AMPSAssetsHighQuality	= AMPSAssetsHighQuality;
			target.AMPSUseWifiOnly			= AMPSUseWifiOnly;
			target.AMPSMaxConcurrentDownloads = AMPSMaxConcurrentDownloads;
			target.AMPSDebug				= AMPSDebug;
			target.DisableBitcode			= DisableBitcode;
			target.DisableDSYM				= DisableDSYM;
			target.EnableObjCExceptions		= EnableObjCExceptions;
			target.IPadProIcon				= IPadProIcon;
			
			if (ProductIDs == null) target.ProductIDs = new IAPProductID[0];
			else
			{
				target.ProductIDs = new IAPProductID[ProductIDs.Length];
				Array.Copy(ProductIDs, target.ProductIDs, ProductIDs.Length);
			}
			
            if (LinkerFlags == null) target.LinkerFlags = new string[0];
            else
            {
                target.LinkerFlags = new string[LinkerFlags.Length];
                Array.Copy(LinkerFlags, target.LinkerFlags, LinkerFlags.Length);
            }

            if (Frameworks == null) target.Frameworks = new string[0];
            else
            {
                target.Frameworks = new string[Frameworks.Length];
                Array.Copy(Frameworks, target.Frameworks, Frameworks.Length);
            }
            
            // target always gets a fresh AppTransportSecurity. Only allowArbitraryLoads and
            // domainExceptions are carried over, and a null source leaves target with a new
            // instance's defaults.
            target.ATSExceptions = new AppTransportSecurity();
            if (ATSExceptions != null)
            {
                target.ATSExceptions.allowArbitraryLoads = ATSExceptions.allowArbitraryLoads;
                
                if (ATSExceptions.domainExceptions == null) target.ATSExceptions.domainExceptions = new string[0];
                else
                {
                    target.ATSExceptions.domainExceptions = new string[ATSExceptions.domainExceptions.Length];
                    Array.Copy(ATSExceptions.domainExceptions, target.ATSExceptions.domainExceptions, ATSExceptions.domainExceptions.Length);
                }
            }
            
            if (PlistBools == null) target.PlistBools = new KeyPairBool[0];
            else
            {
                target.PlistBools = new KeyPairBool[PlistBools.Length];
                Array.Copy(PlistBools, target.PlistBools, PlistBools.Length);
            }
			
			if (PlistStringArrays == null) target.PlistStringArrays = new KeyPairStringArray[0];
            else
            {
                target.PlistStringArrays = new KeyPairStringArray[PlistStringArrays.Length];
                Array.Copy(PlistStringArrays, target.PlistStringArrays, PlistStringArrays.Length);
            }
			
			if (Permissions == null) target.Permissions = new PermissionData[0];
			else
			{
				target.Permissions = new PermissionData[Permissions.Length];
				Array.Copy(Permissions, target.Permissions, Permissions.Length);
			}

			if (Features == null) target.Features = new FeatureData[0];
			else
			{
				target.Features = new FeatureData[Features.Length];
				Array.Copy(Features, target.Features, Features.Length);
			}
			
			if (ApplicationElements == null) target.ApplicationElements = new ManifestElement[0];
			else
			{
				target.ApplicationElements = new ManifestElement[ApplicationElements.Length];
				// Each element is rebuilt rather than shared: its strings are copied and its two
				// arrays are reallocated the same way as the top-level arrays.
				for (int i = 0; i < ApplicationElements.Length; ++i)
				{
					target.ApplicationElements[i] = new ManifestElement();
					target.ApplicationElements[i].type = string.Copy(ApplicationElements[i].type);
					target.ApplicationElements[i].name = string.Copy(ApplicationElements[i].name);
					target.ApplicationElements[i].comment = string.Copy(ApplicationElements[i].comment);

					if (ApplicationElements[i].attributes == null) target.ApplicationElements[i].attributes = new KeyPairString[0];
					else
					{
						target.ApplicationElements[i].attributes = new KeyPairString[ApplicationElements[i].attributes.Length];
						Array.Copy(ApplicationElements[i].attributes, target.ApplicationElements[i].attributes, ApplicationElements[i].attributes.Length);
					}

					if (ApplicationElements[i].intentFilterActions == null) target.ApplicationElements[i].intentFilterActions = new string[0];
					else
					{
						target.ApplicationElements[i].intentFilterActions = new string[ApplicationElements[i].intentFilterActions.Length];
						Array.Copy(ApplicationElements[i].intentFilterActions, target.ApplicationElements[i].intentFilterActions, ApplicationElements[i].intentFilterActions.Length);
					}
				}
			}
			
			target.SplitAPK = SplitAPK;
			// Unlike the arrays, Keystore is assigned directly without building a new object.
			target.Keystore = Keystore;
		}
		#endregion

        #region Private Methods
		/// <summary>
		/// Edits the manifest under the project's Assets/Plugins/Android folder in place. It adds
		/// features, then permissions, then application elements, and each routine searches the
		/// document as the earlier ones left it.
		/// </summary>
		private void ModifyAndroidManfiest()
		{
			string tmpPath = Application.dataPath + "/Plugins/Android/AndroidManifest.xml";
			FileAttributes attributes = File.GetAttributes(tmpPath);
			// Attributes are set to Normal so a read-only manifest can be overwritten; the saved
			// attributes are put back at the end.
			File.SetAttributes(tmpPath, FileAttributes.Normal);

			XmlDocument tmpDoc = new XmlDocument();
			// With no resolver, external DTDs and entities are not fetched while loading.
			tmpDoc.XmlResolver = null;
			// Keeping whitespace preserves the file's layout; the routines insert their own
			// newline and tab nodes so the added entries line up.
			tmpDoc.PreserveWhitespace = true;
			tmpDoc.LoadXml(File.ReadAllText(tmpPath));

			// Only the first manifest element is edited.
			XmlNode tmpManifestNode		= tmpDoc.GetElementsByTagName("manifest")[0];
			XmlElement tmpManifestElement = tmpManifestNode as XmlElement;

			WriteFeatures(tmpDoc, tmpManifestNode, tmpManifestElement, Features);
			WritePermissions(tmpDoc, tmpManifestNode, tmpManifestElement, Permissions);
			WriteApplicationElements(tmpDoc, tmpManifestElement, ApplicationElements);

			// Opening with FileMode.Create and closing truncates the file to zero length before
			// Save writes the whole document.
			FileStream tmpFile = new FileStream(tmpPath, FileMode.Create);
			tmpFile.Close();

			tmpDoc.Save(tmpPath);

			File.SetAttributes(tmpPath, attributes);
		}

		/// <summary>
		/// Adds a uses-feature element for each entry whose android:name is not already present,
		/// grouped under one Custom Features comment. Example: with existing features A and B,
		/// input [B, C] skips B, then inserts a newline, the comment, a newline and C after B's
		/// node, with android:required set from isRequired.
		/// </summary>
		private void WriteFeatures(XmlDocument manifestDoc, XmlNode manifestNode, XmlElement manifestElement, FeatureData[] features)
		{
			if (features == null || features.Length == 0) return;
			
			// The list is live, so features added below are seen by later existence checks, and a
			// name repeated in the input is written once.
			XmlNodeList tmpNodes		= manifestElement.GetElementsByTagName("uses-feature");
			// New entries go after the last existing uses-feature, or after the application
			// element when there is none.
			XmlNode tmpInsertionPoint = FindInsertionPoint(manifestElement, tmpNodes);
			XmlNode tmpFinalNode		= null;
			
			for (int i = 0; i < features.Length; ++i)
			{
				bool tmpExist = CheckForExistingNode(features[i].name, tmpNodes);
				if (tmpExist)
				{
					Debug.Log("Feature exists so we are skipping it: " + features[i].name);
					continue;
				}

				// The header whitespace and comment are written only before the first feature
				// actually added, so an input of all duplicates leaves the manifest untouched.
				if (tmpFinalNode == null)
				{
					tmpFinalNode = manifestNode.InsertAfter(manifestDoc.CreateWhitespace("\n\n\t"), tmpInsertionPoint);
					tmpFinalNode = manifestNode.InsertAfter(manifestDoc.CreateComment("Custom Features"), tmpFinalNode);
				}

				tmpFinalNode = manifestNode.InsertAfter(manifestDoc.CreateWhitespace("\n\t"), tmpFinalNode);

				XmlElement featureElement = CreateElement("uses-feature", features[i].name, manifestDoc);
				SetElementAttribute(featureElement, "android:required", features[i].isRequired ? "true" : "false", manifestDoc);

				tmpFinalNode = manifestNode.InsertAfter(featureElement, tmpFinalNode);
			}
			
			if (tmpFinalNode != null) manifestNode.InsertAfter(manifestDoc.CreateWhitespace("\n"), tmpFinalNode);
		}

		/// <summary>
		/// Works like WriteFeatures for uses-permission, under a Custom Permissions comment, and
		/// adds protectionLevel "dangerous" only when isDangerous is set. It runs after
		/// WriteFeatures. When neither group existed before, both fall back to after application,
		/// so the permissions group lands before the features group.
		/// </summary>
		private void WritePermissions(XmlDocument manifestDoc, XmlNode manifestNode, XmlElement manifestElement, PermissionData[] permissions)
		{
			if (permissions == null || permissions.Length == 0) return;
			
			XmlNodeList tmpNodes		= manifestElement.GetElementsByTagName("uses-permission");
			XmlNode tmpInsertionPoint = FindInsertionPoint(manifestElement, tmpNodes);
			XmlNode tmpFinalNode		= null;
			
			for (int i = 0; i < permissions.Length; ++i)
			{
				bool tmpExist = CheckForExistingNode(permissions[i].name, tmpNodes);
				if (tmpExist)
				{
					Debug.Log("Permission exists so we are skipping it: " + permissions[i].name);
					continue;
				}

				if (tmpFinalNode == null)
				{
					tmpFinalNode = manifestNode.InsertAfter(manifestDoc.CreateWhitespace("\n\n\t"), tmpInsertionPoint);
					tmpFinalNode = manifestNode.InsertAfter(manifestDoc.CreateComment("Custom Permissions"), tmpFinalNode);
				}

				tmpFinalNode = manifestNode.InsertAfter(manifestDoc.CreateWhitespace("\n\t"), tmpFinalNode);

				XmlElement permissionElement = CreateElement("uses-permission", permissions[i].name, manifestDoc);
				if (permissions[i].isDangerous) SetElementAttribute(permissionElement, "android:protectionLevel", "dangerous", manifestDoc);

				tmpFinalNode = manifestNode.InsertAfter(permissionElement, tmpFinalNode);
			}
			
			if (tmpFinalNode != null) manifestNode.InsertAfter(manifestDoc.CreateWhitespace("\n"), tmpFinalNode);
		}
		
		/// <summary>
		/// Appends each new element to the end of the first application element, with an optional
		/// comment above it and an optional intent-filter inside it. The existence check looks for
		/// the element's type anywhere under manifest and matches on android:name.
		/// </summary>
		private void WriteApplicationElements(XmlDocument manifestDoc, XmlElement manifestElement, ManifestElement[] elements)
		{
			if (elements == null || elements.Length == 0) return;

			XmlNode tmpFinalNode;
			XmlNodeList tmpNodes = manifestElement.GetElementsByTagName("application");
			
			if (tmpNodes == null || tmpNodes.Count == 0)
			{
				Debug.LogError("---NO 'application' FOUND IN ANDROID MANIFEST! Unable to insert Application Elements!");
				return;
			}

			XmlElement tmpAppElement = tmpNodes[0] as XmlElement;
			// Inserting after the current last child appends the node. If application is empty
			// this is null, and InsertAfter then places the node first.
			tmpFinalNode = tmpAppElement.LastChild;

			// Kept to tell whether anything was inserted, so the closing tab is added only in that
			// case.
			XmlNode tmpInitialNode = tmpFinalNode;

			for (int i = 0; i < elements.Length; ++i)
			{
				bool tmpExist = CheckForExistingNode(elements[i].name, manifestElement.GetElementsByTagName(elements[i].type));
				if (tmpExist) {
					Debug.Log("Element exists so we are skipping it: " + elements[i].name);
					continue;
				}
				
				//Check for Comment
				if (!string.IsNullOrEmpty(elements[i].comment))
				{
					tmpFinalNode = tmpAppElement.InsertAfter(manifestDoc.CreateWhitespace("\n\t\t"), tmpFinalNode);
					tmpFinalNode = tmpAppElement.InsertAfter(manifestDoc.CreateComment(elements[i].comment), tmpFinalNode);
				}

				//Add Whitespace
				tmpFinalNode = tmpAppElement.InsertAfter(manifestDoc.CreateWhitespace("\n\t\t"), tmpFinalNode);

				//Create Application Element
				XmlElement tmpAppElem = CreateElement(elements[i].type, elements[i].name, manifestDoc);

				//Check for Attributes
				for (int k = 0; k < elements[i].attributes.Length; ++k)
				{
					SetElementAttribute(tmpAppElem, elements[i].attributes[k].key, elements[i].attributes[k].value, manifestDoc);
				}

				//Check for IntentFilter
				if (elements[i].intentFilterActions != null && elements[i].intentFilterActions.Length > 0)
				{
					//Create IntentFilter Element
					XmlElement tmpFilterElem = manifestDoc.CreateElement("intent-filter");
					// The new filter has no children, so this starts as null and the first
					// InsertAfter puts the whitespace at the start.
					XmlNode tmpFilterNode = tmpFilterElem.LastChild;

					for (int j = 0; j < elements[i].intentFilterActions.Length; ++j)
					{
						tmpFilterNode = tmpFilterElem.InsertAfter(manifestDoc.CreateWhitespace("\n\t\t\t\t"), tmpFilterNode);
						XmlElement tmpFilterActionElem = CreateElement("action", elements[i].intentFilterActions[j], manifestDoc);
						tmpFilterNode = tmpFilterElem.InsertAfter(tmpFilterActionElem, tmpFilterNode);
					}
					tmpFilterElem.InsertAfter(manifestDoc.CreateWhitespace("\n\t\t\t"), tmpFilterNode);

					// tmpAppElem is new and childless, because attributes are not children.
					// FirstChild is therefore null, and the filter block becomes its first
					// content. Example with one action A: newline, intent-filter holding newline,
					// action A, newline, then a newline before the element's closing tag.
					tmpFilterNode = tmpAppElem.InsertAfter(manifestDoc.CreateWhitespace("\n\t\t\t"), tmpAppElem.FirstChild);
					tmpFilterNode = tmpAppElem.InsertAfter(tmpFilterElem, tmpFilterNode);
					tmpAppElem.InsertAfter(manifestDoc.CreateWhitespace("\n\t\t"), tmpFilterNode);
				}

				//Add new element
				tmpFinalNode = tmpAppElement.InsertAfter(tmpAppElem, tmpFinalNode);

				//Add closing Whitespace
				tmpFinalNode = tmpAppElement.InsertAfter(manifestDoc.CreateWhitespace("\n"), tmpFinalNode);
			}

			// Indents the closing application tag by one tab after the final newline.
			if (tmpFinalNode != tmpInitialNode) tmpFinalNode = tmpAppElement.InsertAfter(manifestDoc.CreateWhitespace("\t"), tmpFinalNode);
		}

		private void SetElementAttribute(XmlElement element, string key, string value, XmlDocument doc)
		{
			// The key is used as the whole attribute name, with no prefix and no namespace URI. A
			// key such as android:name is written exactly as given, and GetNamedItem finds it by
			// that same text.
			XmlAttribute tmpAtt = doc.CreateAttribute(string.Empty, key, string.Empty);
			tmpAtt.Value = value;
			element.SetAttributeNode(tmpAtt);
		}

		private XmlElement CreateElement(string type, string name, XmlDocument doc)
		{
			XmlElement tmp = doc.CreateElement(type);
			SetElementAttribute(tmp, "android:name", name, doc);
			return tmp;
		}

		private XmlNode FindInsertionPoint(XmlElement manifestElement, XmlNodeList matchingNodes)
		{
			// Returns the last existing matching node; otherwise, the last application element
			// found under manifest.
			if (matchingNodes != null && matchingNodes.Count > 0) return matchingNodes.Item(matchingNodes.Count-1);
			else
			{
				XmlNodeList tmpAppNodes = manifestElement.GetElementsByTagName("application");
				
				return tmpAppNodes.Item(tmpAppNodes.Count-1);
			}
		}

		private bool CheckForExistingNode(string nodeName, XmlNodeList matchingNodes)
		{
			for (int i = 0; i < matchingNodes.Count; ++i)
			{
				// string.Equals is ordinal and case-sensitive, so names must match exactly.
				XmlNode tmpName = matchingNodes[i].Attributes.GetNamedItem("android:name");
				// An element with no android:name (a GL ES version feature) matches nothing.
				if (tmpName != null && string.Equals(nodeName, tmpName.Value)) return true;
			}
			
			return false;
		}

		/// <summary>
		/// Appends define to fullString with a semicolon separator only when val is true; a null or
		/// empty fullString becomes just define. Example: (true, "B", "A") returns "A;B", and val
		/// false returns fullString unchanged.
		/// </summary>
		private string AddDefine(bool val, string define, string fullString)
		{
			if (val)
			{
				if (string.IsNullOrEmpty(fullString)) fullString = define;
				else fullString += ";" + define;
			}
			return fullString;
		}
		#endregion
	}

    /// <summary>
    /// [Serializable] lets Unity store instances of this class inside serialized fields.
    /// </summary>
    [System.Serializable]
    public class TextureSet
    {
        public int MinRAM;
        public int MinVRes;
        public int TextureLimit;

        public TextureSet()
        {

        }

        public void Set()
        {
            // Each level drops one mip level and halves texture width and height; 0 means full
            // resolution.
            QualitySettings.masterTextureLimit = TextureLimit;
            Debug.Log("Reducing Texture Resolution by: " + QualitySettings.masterTextureLimit + " level(s)");
        }

        /// <summary>
        /// Applies this set only when both thresholds are met: a MinVRes of zero or less accepts
        /// any vres, and ram must be at least MinRAM. Example: MinVRes 1080, MinRAM 2000 and
        /// TextureLimit 1 with vres 1440 and ram 3000 set the limit to 1 and return true. With vres
        /// 720 it returns false and leaves quality unchanged.
        /// </summary>
        public bool CheckAndSet(int vres, int ram)
        {
            if (MinVRes <= 0 || vres >= MinVRes)
            {
                if(ram >= MinRAM)
                {
                    Set();
                    return true;
                }
            }
            return false;
        }
    }
}
