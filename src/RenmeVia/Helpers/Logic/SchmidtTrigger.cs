/*
 * Hysteresis switch that starts off, turns on once a value reaches onValue, and stays on until a
 * value falls to offValue or below.
 */
using UnityEngine;

namespace RenmeVia.Helpers.Logic
{
	/// <summary>
	/// Schmidt trigger logic gate
	/// From https://en.wikipedia.org/wiki/Schmitt_trigger
	/// </summary>
	public class SchmidtTrigger {
	    private readonly float onValue;
	    private readonly float offValue;
	    private bool isOn;
 
	    public SchmidtTrigger(float onValue, float offValue) {
		this.onValue = onValue;
		this.offValue = offValue;
	    }
 
	    /// <summary>
	    /// With on 0.8 and off 0.2, an input of 0.5 stays off, 0.9 turns it on, and a later 0.5
	    /// keeps it on.
	    /// </summary>
	    public bool GetTrigger(float value) {
			if (isOn) {
		    		isOn = value > offValue;
			} else {
		    		isOn = value >= onValue;
			}
		return isOn;
	    }
	}
}
