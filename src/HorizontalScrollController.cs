/*
 * Moves every child ScrollLayer sideways from its start position by one shared scroll amount, each
 * scaled by the layer's own sensitivity, which gives a parallax effect. ScrollTo starts a timed
 * move toward a target, SnapTo jumps straight to a value, and ResetScroll returns all layers to
 * their start positions and stops movement. Awake must run first, because all three methods and
 * Update read the layer array it fills.
 */
using UnityEngine;
using UnityEngine.UI;
using RenmeVia;

public class HorizontalScrollController : MonoBehaviour
{
	/// <summary>
	/// X is the offset reached at scroll value 0 and Y the offset at scroll value 1, both before a
	/// layer's sensitivity is applied.
	/// </summary>
	public Vector2 ScrollLimits;
	private ScrollLayer[] scrollLayers;

	[Range( 0.0f, 1.0f )]
	public float ScrollValue;
	[Header( "Utility" )]
	public bool OverrideScrollLimits;
	
	public AnimationCurve ScrollCurve = AnimationCurve.Linear( 0, 0, 1, 1 );
	public float ScrollSpeed = 1.0f;
	
	/// <summary>
	/// Only ScrollTo sets this and only ResetScroll clears it, so layers are repositioned every
	/// frame even after the target is reached.
	/// </summary>
	private bool isScrolling = false;
	private float currentScrollTarget;

	void Awake()
	{
		scrollLayers = GetComponentsInChildren<ScrollLayer>();
	}

	void Update()
	{
		if( isScrolling == true )
		{
			if( OverrideScrollLimits == false )
			{
				// ScrollSpeed is in scroll units per second, so at speed 0.5 a move from 0 to 1
				// takes two seconds.
				ScrollValue = Mathf.MoveTowards( ScrollValue, currentScrollTarget, ScrollSpeed * Time.deltaTime );
			}

			for( int i = 0; i < scrollLayers.Length; ++i )
			{
				// Example: limits (0, -1000), linear curve, ScrollValue 0.5 gives -500; with a
				// sensitivity of 0.5 the layer moves -250.
				float posX = Remap( ScrollCurve.Evaluate( ScrollValue ), 0, 1, ScrollLimits[ 0 ], ScrollLimits[ 1 ] ) * scrollLayers[ i ].ScrollSensitivity;
				scrollLayers[ i ].GetComponent<RectTransform>().anchoredPosition = scrollLayers[ i ].GetStartPos() + new Vector3( posX, 0.0f );
			}
		}
	}

	/// <summary>
	/// Linear remap. It divides by the width of the original range, which the callers always pass
	/// as 0 to 1.
	/// </summary>
	private float Remap( float value, float originalRangeMin, float originalRangeMax, float newRangeMin, float newRangeMax )
	{
		return newRangeMin + ( value - originalRangeMin ) * ( newRangeMax - newRangeMin ) / ( originalRangeMax - originalRangeMin );
	}

	public void ScrollTo( float newScrollValue )
	{
		currentScrollTarget = newScrollValue;
		isScrolling = true;
	}

	public void SnapTo( float newScrollValue )
	{
		ScrollValue = newScrollValue;

		for( int i = 0; i < scrollLayers.Length; ++i )
		{
			float posX = Remap( ScrollCurve.Evaluate( ScrollValue ), 0, 1, ScrollLimits[ 0 ], ScrollLimits[ 1 ] ) * scrollLayers[ i ].ScrollSensitivity;
			scrollLayers[ i ].GetComponent<RectTransform>().anchoredPosition = scrollLayers[ i ].GetStartPos() + new Vector3( posX, 0.0f );
		}

	}

	public void ResetScroll()
	{
		for( int i = 0; i < scrollLayers.Length; ++i )
		{
			scrollLayers[ i ].GetComponent<RectTransform>().anchoredPosition = scrollLayers[ i ].GetStartPos();
		}

		currentScrollTarget = 0;
		ScrollValue = 0;
		isScrolling = false;
	}
}
