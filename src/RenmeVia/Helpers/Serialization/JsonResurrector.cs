/*
 * Event handler shape for reporting JSON errors, in the standard sender and EventArgs form.
 */
using System;

namespace RenmeVia.Helpers.Serialization
{
	public delegate void JSONErrorEventHandler(object sender, EventArgs eventArgs);
}
