/*
 * A field attribute that names a method and holds a button width. The width starts from the static
 * default that is current when the attribute is built, so changing kDefaultButtonWidth only
 * affects attributes created afterwards.
 */
using UnityEngine;

[System.AttributeUsage( System.AttributeTargets.Field )]
public class InspectorButtonAttribute : PropertyAttribute
{
    public static float kDefaultButtonWidth = 200;

    public readonly string MethodName;

    private float _buttonWidth = kDefaultButtonWidth;
    public float ButtonWidth
    {
        get { return _buttonWidth; }
        set { _buttonWidth = value; }
    }

    public InspectorButtonAttribute( string MethodName )
    {
        this.MethodName = MethodName;
    }
}
