using UnityEngine;

namespace Cytera.AMPS
{
	/// <summary>
	/// Editor AMPS Helper
	/// </summary>
	public class AMPSHelperEditor : AMPSHelper
	{

	}
}
