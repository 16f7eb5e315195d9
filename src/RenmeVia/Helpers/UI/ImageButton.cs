/*
 * Makes a UI Image act as a press button, either by swapping between two textures or by fading a
 * pressed overlay in and out, and raises events on press, release and exit. OnPointerDown arms a
 * flag that OnPointerExit clears. OnPointerUp therefore raises the click-end event only when the
 * pointer did not leave the button after the press.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace RenmeVia.Helpers.UI
{
	[RequireComponent(typeof(Image))]
	public class ImageButton : MonoBehaviour, IEventSystemHandler, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler {

		[SerializeField]
		private Texture2D	normalTexture;
		[SerializeField]
		private Texture2D	pressedTexture;

		[Header("Should the pressed image overlay the button?")]
		[SerializeField]
		private bool		overlayPressedImage = false;
		[SerializeField]
		private Image		overlayImage;

		private Image		normalImage;

		[SerializeField]
		private bool		clickEndOnReleaseAlways = false;
		[SerializeField]
		private UnityEvent	onClickStart;
		[SerializeField]
		private UnityEvent	onClickEnd;
		[SerializeField]
		private UnityEvent	onTouchExited;

		/// <summary>
		/// Set on press and cleared on exit, so a press dragged off the button and then released
		/// raises no click end. Release does not reset it.
		/// </summary>
		private bool 		canTriggerClickEvent;

		[Space]
		[SerializeField]
		private bool		setNativeOnStart = true;

		#region public methods	
		public UnityEvent	OnClickStart{
			get { return onClickStart; }
			set { onClickStart = value; }
		}
		
		public UnityEvent	OnTouchExited{
			get { return onTouchExited; }
			set { onTouchExited = value; }
		}
		
		public UnityEvent	OnClickEnd{
			get { return onClickEnd; }
			set { onClickEnd = value; }
		}

		public Image		NormalImage{
			get { return normalImage; }
			set { normalImage = value; }
		}

		public Texture2D	NormalTexture{
			get { return normalTexture; }
			set { 
				normalTexture = value; 
				// Setting the texture rebuilds the shown sprite at once; PressedTexture's setter
				// only stores its value, which takes effect at the next press.
				normalImage.sprite = SpriteFromTexture(normalTexture);
			}
		}
		public Texture2D	PressedTexture{
			get { return pressedTexture; }
			set { pressedTexture = value; }
		}
		#endregion
		
		#region private and protected methods	
		private void		Awake () {
			normalImage = GetComponent<Image>();

			// In overlay mode the pressed sprite is built once here and hidden with alpha 0;
			// presses then change only the alpha.
			if( overlayPressedImage && overlayImage!=null ){
				overlayImage.sprite = SpriteFromTexture(pressedTexture);
				overlayImage.color = new Color(1,1,1,0);
			}

			normalImage.sprite = SpriteFromTexture(normalTexture);
			
			if(setNativeOnStart) normalImage.SetNativeSize();
		}


		public void OnPointerDown (	 PointerEventData eventData ){
			if( overlayPressedImage ) {
				overlayImage.color = new Color(1,1,1,1);
			}else{
				normalImage.sprite = SpriteFromTexture(pressedTexture);
			}

			canTriggerClickEvent = true;
			onClickStart.Invoke();
		}

		public void OnPointerExit (	 PointerEventData eventData ){
			if( overlayPressedImage ) {
				overlayImage.color = new Color(1,1,1,0);
			}else{
				normalImage.sprite = SpriteFromTexture(normalTexture);
			}
			
			canTriggerClickEvent = false;
			onTouchExited.Invoke();
		}
		
		public void OnPointerUp (	 PointerEventData eventData ){
			if( overlayPressedImage ) {
				overlayImage.color = new Color(1,1,1,0);
			}else{
				normalImage.sprite = SpriteFromTexture(normalTexture);
			}
			
			if(canTriggerClickEvent)onClickEnd.Invoke();
		}

		public Sprite SpriteFromTexture(Texture2D image)
		{
			// Creates a new Sprite covering the whole texture on every call, including each press
			// and release in swap mode.
			return Sprite.Create(image, new Rect(0, 0, image.width, image.height), new Vector2(0.5f, 0.5f));
		}
		#endregion
	}

}
