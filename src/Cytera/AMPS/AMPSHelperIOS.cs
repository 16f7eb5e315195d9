using UnityEngine;


namespace Cytera.AMPS
{
	/// <summary>
	/// iOS AMPS Helper
	/// </summary>
	public class AMPSHelperIOS : AMPSHelper
	{

	}
}
