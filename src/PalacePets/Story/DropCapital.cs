/*
 * Turns the first bold-marked word of a story page into a separate large drop capital and pads the
 * body text so it starts beside that capital. Awake hides both texts. ProcessDropCaps then splits
 * the text, and Update waits until both text generators have laid out glyphs. After that it
 * inserts width-based padding, pushes the body right one space per frame on page 1 until it clears
 * the capital, moves the capital into place, and fades both in. Russian and Japanese take a
 * shorter path that enlarges the marked word in place. Every change to the body is copied to
 * StoryController's first page text.
 */
using UnityEngine;
using UnityEngine.UI;
using RenmeVia.Helpers;
using RenmeVia.Helpers.Localization;
using Debug = UnityEngine.Debug;

namespace PalacePets.Story
{
	[RequireComponent(typeof(Text))]
	public class DropCapital : MonoBehaviour
	{
        /// <summary>
        /// Once true, ProcessDropCaps returns early and Update switches from measuring to placing.
        /// </summary>
        private bool hasDropCapBeenPlaced = false;
		private Text textObject;
		[SerializeField]
		private Text dropCapital;
        private Font originalDropCapitalFont;
        private Font originalBodyFont;
        /// <summary>
        /// Starts high so the first non-zero best-fit size reported in Update always triggers
        /// ProcessDropCaps; later calls happen only when the size shrinks.
        /// </summary>
        private int prevFontSize = 1000;
        private bool dropCapNeedsMove = false;
        /// <summary>
        /// Cleared once the body's first visible letter is right of the capital, which ends both
        /// per-frame adjustments.
        /// </summary>
        private bool textNeedsModifying = true;
        /// <summary>
        /// Set for Russian and Japanese, where the marked word stays inside the body, so Update
        /// does nothing at all.
        /// </summary>
        private bool usesSameFont = false;
        private bool isTextGenPopulated = false;
		// Use this for initialization

        void Awake()
        {
            LazyLoadText();
        }

        public void ProcessDropCaps()
        {
            // Ensure that the cached text generator is not null before we try to print its _fontSizeUsedForBestFit value. 
            // The relevant cached text generator may not yet exist at this point in case that the parent model detail interface is hidden.
            if( textObject != null && textObject.cachedTextGenerator != null )
            {
                Debug.Log( textObject.cachedTextGenerator.fontSizeUsedForBestFit );
            }

            if( hasDropCapBeenPlaced == true )
            {
                return;
            }

            LazyLoadText();

            // The same locale check is repeated in Update's helpers, so a language change after
            // this point can mix the two layouts.
            Locale language = LocaleConverter.GetLocaleFromCurrentLanguage();

            if( language == Locale.Russian || language == Locale.Japanese )
            {
                usesSameFont = true;

                // The marked word is enlarged with a rich-text size tag inside the body instead of
                // being moved to the separate capital.
                textObject.text = textObject.text.Replace( "[b]", "<size=70>" );
                textObject.text = textObject.text.Replace( "[/b]", "</size>" );

                textObject.lineSpacing = 1.5f;
                // Alpha 1 undoes the hiding done in LazyLoadText, since this path never reaches
                // OnDropCapIsReady.
                textObject.color = new Color( textObject.color.r, textObject.color.g, textObject.color.b, 1.0f );

                hasDropCapBeenPlaced = true;

                StoryController.Instance.PagesText[ 0 ] = textObject.text;
                textObject.alignment = TextAnchor.MiddleLeft;

                return;
            }

            string inputString = textObject.text;
            string stringsToRemove = "**";

            // Both markers become "**" so one Split can cut on them. For "[b]Once[/b] upon a time"
            // the words are "Once" and " upon a time"; the second word keeps the rest of the page.
            inputString = inputString.Replace( "[b]", stringsToRemove );
            inputString = inputString.Replace( "[/b]", stringsToRemove ); 

            string[] words = inputString.Split( new[] { stringsToRemove }, 2, System.StringSplitOptions.RemoveEmptyEntries );

            // With no markers there is only one entry, so the texts are left as they are. This is
            // what happens on later calls after the first split has removed the markers.
            if( words.Length > 1 )
            {
                words[ 0 ] = words[ 0 ].Trim();

                dropCapital.text = words[ 0 ];
                textObject.text = words[ 1 ].Trim();

                // This leading space is the one that TextGenIsPopulated counts as already present.
                textObject.text = string.Format( " {0}", textObject.text );
            }

            // Forces a layout pass so the cached text generator reflects the new text before
            // Update measures it.
            textObject.Rebuild( CanvasUpdate.Prelayout );

            SetupLanguageSpecificModifications();
        }

        private void SetupLanguageSpecificModifications()
        {
            Locale currentLanguage = LocaleConverter.GetLocaleFromCurrentLanguage();

            // Signals Update to start polling the text generators for completed glyph data.
            dropCapNeedsMove = true;
            if( currentLanguage != Locale.EnglishGB && currentLanguage != Locale.EnglishUS )
            {
                Debug.Log( "Non english language detected, repositioning drop caps" );
                textObject.alignment = TextAnchor.MiddleLeft;
                dropCapital.alignment = TextAnchor.MiddleRight;
            }
        }

        /// <summary>
        /// Returns a world-space rectangle for one glyph of the text, with x as its left edge and y
        /// as its top edge. Each glyph takes four vertices, and the code treats vertices 0 and 2 as
        /// opposite corners. Example with an identity transform and a scale factor of 1: corners
        /// (10, 0) and (30, 40) give a centre of (20, 20) and a size of (20, 40), so the result is
        /// left 10, top 40, width 20, height 40.
        /// </summary>
        private Rect GetTextLetterRect( Text text, int letterIndex )
        {
            // The upper bound is the text length, not length minus one, so the index may reach one
            // past the last character.
            letterIndex = Mathf.Clamp( letterIndex, 0, text.text.Length );

            TextGenerator textGenerator = text.cachedTextGenerator;

            Vector2 botLeft = new Vector2( textGenerator.verts[ letterIndex * 4 ].position.x, textGenerator.verts[ letterIndex * 4 ].position.y ) / text.canvas.scaleFactor;
            Vector2 topRight = new Vector2( textGenerator.verts[ letterIndex * 4 + 2 ].position.x, textGenerator.verts[ letterIndex * 4 + 2 ].position.y ) / text.canvas.scaleFactor;

            Vector3 letterPosition = (Vector3)( ( botLeft + topRight ) / 2.0f );
            Vector3 letterDimensions = (Vector3)( topRight - botLeft );

            letterPosition = text.transform.TransformPoint( letterPosition );
            letterDimensions = text.transform.TransformVector( letterDimensions );

            float left = letterPosition.x - letterDimensions.x / 2.0f;
            float top = letterPosition.y + letterDimensions.y / 2.0f;

            return new Rect( left, top, letterDimensions.x, Mathf.Abs( letterDimensions.y ) );
        }

		void Update()
		{
            if( usesSameFont == false )
            {
                if( hasDropCapBeenPlaced == true )
                {
                    LateUpdateText();
                    PlaceDropCapAtTextStart();
                }
                else
                {
                    if( dropCapNeedsMove == true )
                    {
                        TextGenerator mainTextGen = textObject.cachedTextGenerator;
                        TextGenerator dropCapTextGen = dropCapital.cachedTextGenerator;

                        // The body counts as laid out when its generator holds one more character
                        // than the text string.
                        if( mainTextGen.verts.Count > 0 && dropCapTextGen.verts.Count > 0 && ( mainTextGen.characterCount - 1 ) == textObject.text.Length )
                        {
                            isTextGenPopulated = true;
                        }

                        if( isTextGenPopulated == true )
                        {
                            TextGenIsPopulated();
                        }
                    }

                    // A smaller best-fit size means the layout changed, so the split and the
                    // language setup are run again.
                    if( textObject.cachedTextGenerator.fontSizeUsedForBestFit != 0 && prevFontSize > textObject.cachedTextGenerator.fontSizeUsedForBestFit )
                    {
                        prevFontSize = textObject.cachedTextGenerator.fontSizeUsedForBestFit;
                        ProcessDropCaps();
                    }
                }
            }
            
        }

        /// <summary>
        /// Runs its body only on the first call. It caches the Text component and the two original
        /// fonts, then sets both texts to alpha 0 so nothing shows until placement finishes.
        /// </summary>
        void LazyLoadText()
        {
            if( textObject == null )
            {
                textObject = gameObject.GetComponent<Text>();

                originalDropCapitalFont = dropCapital.font;
                originalBodyFont = textObject.font;

                dropCapital.color = new Color( dropCapital.color.r, dropCapital.color.g, dropCapital.color.b, 0.0f );
                textObject.color = new Color( textObject.color.r, textObject.color.g, textObject.color.b, 0.0f );
            }
        }

        public void SetDropCapitalEnabled( bool enabledState )
        {
            dropCapital.enabled = enabledState;
        }

        public void SetDropCapitalFont( Font font )
        {
            dropCapital.font = font;
        }

        /// <summary>
        /// Editor aid that draws a wire box around every glyph of every child Text, using the same
        /// corner maths as GetTextLetterRect.
        /// </summary>
        void OnDrawGizmos()
        {
            Text[] textComponents = GetComponentsInChildren<Text>();

            foreach( Text text in textComponents )
            {
                TextGenerator textGenerator = text.cachedTextGenerator;

                float scaleFactor = text.canvas.scaleFactor;

                for( int i = 0; i < textGenerator.verts.Count / 4; i++ )
                {
                    Vector2 botLeft = new Vector2( textGenerator.verts[ i * 4 ].position.x, textGenerator.verts[ i * 4 ].position.y ) / scaleFactor;
                    Vector2 topRight = new Vector2( textGenerator.verts[ i * 4 + 2 ].position.x, textGenerator.verts[ i * 4 + 2 ].position.y ) / scaleFactor;

                    Vector3 letterPosition = (Vector3)( ( botLeft + topRight ) / 2.0f );
                    Vector3 letterDimensions = (Vector3)( topRight - botLeft );

                    letterPosition = text.transform.TransformPoint( letterPosition );
                    letterDimensions = text.transform.TransformVector( letterDimensions );

                    Gizmos.DrawWireCube( letterPosition, letterDimensions );
                }
            }
        }

        /// <summary>
        /// Pads the body by the capital's width, measured in widths of the body's first letter.
        /// Example: a capital width of 90 and a letter width of 20 give 4.5. Floor 4 adds three
        /// full spaces. The remainder 0.5, times a best-fit size of 40 (clamped to at most 46),
        /// gives one space of size 20. The padding goes before the text, and the drop cap is then
        /// marked placed.
        /// </summary>
        private void TextGenIsPopulated()
        {
            Rect firstLetterPosition = GetTextLetterRect( textObject, 0 );
            Rect dropCapPosition = GetTextLetterRect( dropCapital, 0 );

            float mainTextFirstLetterWidth = firstLetterPosition.width;

            float dropCapWidth = GetDropCapWidth( dropCapPosition, dropCapital.text[ 0 ] );

            float spaceTry = ( dropCapWidth / mainTextFirstLetterWidth );

            int spaceTryIndex = Mathf.FloorToInt( spaceTry );

            string EasyInsertTry = string.Empty;
            // We start at 1 because we already have a space after the formatting during the drop cap process
            for( int it = 0; it < spaceTryIndex - 1; it++ )
            {
                EasyInsertTry += " ";
            }

            float spaceRemainder = spaceTry - spaceTryIndex;
            Debug.LogFormat( "spaceRemainder =  {0}", spaceRemainder );

            int fontClampedSize = Mathf.Clamp( textObject.cachedTextGenerator.fontSizeUsedForBestFit, 0, 46 );
            int spaceFontSize = Mathf.RoundToInt( spaceRemainder * fontClampedSize );
            Debug.LogFormat( "spaceFontSize =  {0}", spaceFontSize );

            EasyInsertTry = string.Format( "{0}<size={1}> </size>", EasyInsertTry, spaceFontSize );

			textObject.text = EasyInsertTry + textObject.text;

            StoryController.Instance.PagesText[ 0 ] = textObject.text;
            dropCapNeedsMove = false;
            hasDropCapBeenPlaced = true;
        }

        /// <summary>
        /// On page 1, moves the capital so that the top-left corner of its glyph sits on the
        /// top-left corner of the body's character 0. The offset between the glyph corner and the
        /// transform is kept, so the glyph lands exactly there. L, G, Ц and Д are shifted down by a
        /// quarter of their glyph height.
        /// </summary>
        private void PlaceDropCapAtTextStart()
        {
            if( textNeedsModifying == true && StoryController.Instance.CurrentPage == 1 )
            {
                Rect firstLetterPosition = GetTextLetterRect( textObject, 0 );
                Rect dropCapPosition = GetTextLetterRect( dropCapital, 0 );

                Vector3 YOffset = Vector3.zero;

                if( dropCapital.text[ 0 ] == 'L' || dropCapital.text[ 0 ] == 'G' || dropCapital.text[ 0 ] == 'Ц' || dropCapital.text[ 0 ] == 'Д' )
                {
                    YOffset.y = dropCapPosition.height / 4.0f;
                }

                Vector3 difference = new Vector3( dropCapPosition.x, dropCapPosition.y ) - dropCapital.transform.position;
                dropCapital.transform.position = new Vector3( firstLetterPosition.x, firstLetterPosition.y ) - difference - YOffset;
            }
        }

        /// <summary>
        /// Runs each frame on page 1 until the body's first visible letter sits right of the
        /// capital's effective width. Each frame that fails adds one leading space. The first frame
        /// that passes stops the loop and reveals both texts through OnDropCapIsReady.
        /// </summary>
        private void LateUpdateText()
        {
            if( textNeedsModifying == true && StoryController.Instance.CurrentPage == 1 )
            {
                int firstLetterIndex = 0;
                for( int i = 0; i < textObject.text.Length; i++ )
                {
                    // A rich-text tag, such as the size tag of the padding, draws no glyph.
                    if( textObject.text[ i ] == '<' && textObject.text.IndexOf( '>', i ) > i )
                    {
                        // The scan jumps to the tag's closing bracket, and the loop increment then
                        // moves past it.
                        i = textObject.text.IndexOf( '>', i );
                    }
                    else if( textObject.text[ i ] != ' ' )
                    {
                        firstLetterIndex = i;
                        break;
                    }
                }

                Rect firstLetter = GetTextLetterRect( textObject, firstLetterIndex );
                Rect dropCapPosition = GetTextLetterRect( dropCapital, 0 );

                float dropCapWidth = GetDropCapWidth( dropCapPosition, dropCapital.text[ 0 ] );

                // If the localization language is Russian we have to make the drop cap smaller because the russian words are longer and it goes of the screen
                if( LocaleConverter.GetLocaleFromCurrentLanguage() == Locale.Russian )
                {
                    dropCapWidth *= 0.7f;
                }

                // Both values are world-space x, so the test compares the letter's left edge with
                // the capital's right edge.
                if( firstLetter.x <= dropCapPosition.x + dropCapWidth )
                {
                    textObject.text = " " + textObject.text;
                }
                else
                {
                    textNeedsModifying = false;
                    OnDropCapIsReady();
                }

                StoryController.Instance.PagesText[ 0 ] = textObject.text;
            }
        }

		/// <summary>
		/// Outside English the capital is aligned lower-right, and both texts are set to full alpha
		/// to undo LazyLoadText's hiding.
		/// </summary>
		public void OnDropCapIsReady()
		{
			Locale elanguage = LocaleConverter.GetLocaleFromCurrentLanguage();
			
			if( elanguage != Locale.EnglishGB && elanguage != Locale.EnglishUS )
			{
				dropCapital.alignment = TextAnchor.LowerRight;
			}

			dropCapital.color = new Color( dropCapital.color.r, dropCapital.color.g, dropCapital.color.b, 1.0f );
			textObject.color = new Color( textObject.color.r, textObject.color.g, textObject.color.b, 1.0f );
		}

        /// <summary>
        /// Draws the four edges of the rectangle as debug lines in world space.
        /// </summary>
        void DrawDebugRect( Rect rect )
        {
            Debug.DrawLine( new Vector3( rect.x, rect.y ), new Vector3( rect.x + rect.width, rect.y ) );
            Debug.DrawLine( new Vector3( rect.x, rect.y + rect.height ), new Vector3( rect.x + rect.width, rect.y + rect.height ) );
            Debug.DrawLine( new Vector3( rect.x, rect.y ), new Vector3( rect.x, rect.y + rect.height ) );
            Debug.DrawLine( new Vector3( rect.x + rect.width, rect.y ), new Vector3( rect.x + rect.width, rect.y + rect.height ) );
        }

        /// <summary>
        /// Shrinks the measured glyph width for letters whose shape leaves open space on the right.
        /// Example: a width of 100 gives 60 for T, 70 for A and 80 for M; any other character keeps
        /// 100.
        /// </summary>
        private float GetDropCapWidth( Rect dropCapPosition, char dropCapText )
        {
            if( dropCapText == 'T' || dropCapText == 'F' || dropCapText == 'K' || dropCapText == 'J' || dropCapText == 'P' )
            {
                return dropCapPosition.width * 0.6f;
            }
            else if( dropCapText == 'C' || dropCapText == 'É' || dropCapText == 'A' || dropCapText == 'V' || dropCapText == 'L' || dropCapText == 'S' )
            {
                return dropCapPosition.width * 0.7f;
            }
            else if( dropCapText == 'G' || dropCapText == 'B' || dropCapText == 'M' || dropCapText == 'R' || dropCapText == 'N' || dropCapText == 'W' || dropCapText == 'D' )
            {
                return dropCapPosition.width * 0.8f;
            }

            return dropCapPosition.width;
        }
    }
}
