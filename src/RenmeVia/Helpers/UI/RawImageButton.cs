using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RenmeVia.Helpers.UI
{
	//The raw image button using RawImage component requires a RawImage component on the game objects this component is attached.
	[RequireComponent(typeof(RawImage))]
	public class RawImageButton : MonoBehaviour, 
		IEventSystemHandler,
		IPointerDownHandler, 
		IPointerUpHandler, 
		IPointerExitHandler
	{
		//Holds reference to normal button image
		[SerializeField]
		private Texture normalTexture;
		//Holds reference to highlighted button image
		[SerializeField]
		private Texture pressedTexture;
		//Holds reference to the pressed material
		[SerializeField]
		private Material pressedMaterial;
		//Mark if the pressed image should overlay the normal image
		[Header("Should the pressed image overlay the button?")]
		[SerializeField]
		private bool overlayPressedImage;
		//Holds reference to the overlay image
		[SerializeField]
		private RawImage overlayImage;
		//Holds the instance of RawImage of the button
		private RawImage rawImage;
		//Holds the default material
		private Material defaultMaterial;
		// Holds the pressed material instance
		private Material pressedMaterialInstance;
		//Can we trigger the clickend even with just one touch?
		[SerializeField]
		private bool clickEndOnReleaseAlways;
		//If the button is static and not scrollable, we do not need to check for movements
		[SerializeField]
		private bool isStaticButton;
		//Unity event on click end event
		[SerializeField]
		private UnityEngine.Events.UnityEvent onClickEnd;
		//Unity event on touch exit event
		[SerializeField]
		private UnityEngine.Events.UnityEvent onTouchExited;
		//Unity event on click start event
		[SerializeField]
		private UnityEngine.Events.UnityEvent onClickStart;
		//Holds the internal flag if click event can be triggered or not
		private bool canTriggerClickEvent;
		//Holds reference to normal color
		[SerializeField]
		private Color normalColor = Color.white;
		//Holds reference to highlighted color
		[SerializeField]
		private Color pressedColor = Color.white;
		//Should set native size on the button on Start?
		[Space]
		[SerializeField]
		private bool setNativeOnStart = true;

		#region Properties 
		public UnityEngine.Events.UnityEvent OnClickStart {
			get {
				return onClickStart;
			}
			set {
				onClickStart = value;
			}
		}

		public UnityEngine.Events.UnityEvent OnTouchExited {
			get {
				return onTouchExited;
			}
			set {
				onTouchExited = value;
			}
		}

		public UnityEngine.Events.UnityEvent OnClickEnd {
			get {
				return onClickEnd;
			}
			set {
				onClickEnd = value;
			}
		}

		public RawImage RawImage {
			get {
				return rawImage;
			}
			set {
				rawImage = value;
			}
		}

		public Texture NormalTexture {
				get {
						return normalTexture;
				}
				set {
						normalTexture = value;
						// Setting this also shows the texture at once, so it needs Awake to have
						// run first.
						rawImage.texture = normalTexture;
				}
		}

		public Texture PressedTexture {
				get {
						return pressedTexture;
				}
				set {
						pressedTexture = value;
				}
		}

		public bool NativeOnStart {
				get {
						return setNativeOnStart;
				}
		}
		#endregion
		#region Unity API
		void Awake ()
		{
				rawImage = GetComponent<RawImage> ();
				//Create the material instance if and only if a pressed material is set in the inspector
				if (pressedMaterial != null && pressedMaterial.HasProperty ("_GlowTex")) {
						defaultMaterial = rawImage.defaultMaterial;
						pressedMaterialInstance = Instantiate (pressedMaterial);
						pressedMaterialInstance.SetTexture ("_GlowTex", pressedTexture);
				}
				//If pressed image should overlay the normal image, initialize it properly
				if (overlayPressedImage && overlayImage != null) {
						overlayImage.texture = pressedTexture;
						// The overlay starts fully transparent and is only made opaque on press,
						// so the pressed texture is hidden until then.
						overlayImage.color = new Color (1, 1, 1, 0);
				}
				//setup the texture now
				rawImage.texture = normalTexture;
				// Native size follows the normal texture, so a pressed texture of a different size
				// is stretched to that rect.
				if (setNativeOnStart) {
						//Set the texture rect size to be the same as normal texture
						rawImage.SetNativeSize ();
				}
		}

		#endregion

		#region IPointerDownHandler implementation

		public void OnPointerDown (PointerEventData eventData)
		{
				//Handle the color swap and material swap if pressed material is not null
				if (defaultMaterial != null) {
					rawImage.material = pressedMaterialInstance;
				} else if (overlayPressedImage) {
						// This branch expects overlayImage to be assigned whenever
						// overlayPressedImage is set.
						overlayImage.color = new Color (1, 1, 1, 1);
				} else {
						rawImage.texture = pressedTexture;
						rawImage.color = pressedColor;
				}

				//Mark the flags for click end event
				canTriggerClickEvent = true;
				//Invoke the click start event
				onClickStart.Invoke ();
		}
		#endregion

		#region IPointerExitHandler implementation

		public void OnPointerExit (PointerEventData eventData)
		{
				//Handle the color swap and material swap
				if (defaultMaterial != null) {
					// Leaving the button restores the normal look and disarms the release, so
					// dragging off and releasing fires no click end.
					rawImage.material = defaultMaterial;
				} else if (overlayPressedImage) {
					overlayImage.color = new Color (1, 1, 1, 0);
				} else {
						rawImage.texture = normalTexture;
						rawImage.color = normalColor;
				}

				//Reset the flags for click end event
				canTriggerClickEvent = false;
				//Invoke the touch exited event
				onTouchExited.Invoke ();
		}
		#endregion

		#region IPointerUpHandler implementation

		public void OnPointerUp (PointerEventData eventData)
		{
				//Handle the color swap and material swap
				if (defaultMaterial != null) {
					rawImage.material = defaultMaterial;
				} else if (overlayPressedImage) {
					overlayImage.color = new Color (1, 1, 1, 0);
				} else {
						rawImage.texture = normalTexture;
						rawImage.color = normalColor;
				}

				//Check if the click has ended without any scrolling or if we just want to trigger the event anyway
				if (clickEndOnReleaseAlways || !eventData.IsPointerMoving ()) {
						//Check if the click has started before. This check is neccessary since in UnityUI You could start a pointer down event inside a scroll view 
						//but end it outside without any drag and then it will still trigger the click end event, which is not the expected behaviour
						if (canTriggerClickEvent) {
								//Fire the click end event 
								onClickEnd.Invoke ();

						}
				}
				//if is static button, you don't need to check for conditions
				else if (isStaticButton && canTriggerClickEvent) {
						onClickEnd.Invoke ();
				}

		}
		#endregion
		#region Public API
		//Enable/disable the attached raw image instance
		public void SetRawImageEnabled (bool enabled)
		{
				rawImage.enabled = enabled;
		}

		#endregion
		
}
}
