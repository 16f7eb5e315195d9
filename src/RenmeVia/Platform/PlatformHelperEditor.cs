/*
 * Adds nothing to PlatformHelper and inherits all its behavior unchanged.
 */
using UnityEngine;

namespace RenmeVia.Platform {
	public class PlatformHelperEditor : PlatformHelper {

	}

}
