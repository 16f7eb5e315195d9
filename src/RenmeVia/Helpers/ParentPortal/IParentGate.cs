/*
 * Contract for a parent check that can be queried and reset.
 */
using RenmeVia.Helpers;
using System;
using Object = UnityEngine.Object;

namespace RenmeVia.Helpers.ParentPortal
{
	public interface IParentGate
	{
		bool IsParent();
		void Reset();
	}
}
