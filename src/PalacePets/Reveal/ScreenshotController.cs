/*
 * Captures a PNG screenshot of the reveal scene from a dedicated camera and passes it on.
 * TakeScreenshot closes open popups, resets animations and raises a flag. The next LateUpdate
 * consumes that flag and runs SaveTexture once. SaveTexture renders through ProcessTexture, writes
 * the file named by the game's screenshot data, and stores the texture and pet name as scene data
 * before notifying listeners. SetPetModel must be called before a capture, and Start fixes the
 * capture size.
 */
using PalacePets.Pets;
using PalacePets.Data;
using UnityEngine;
using UnityEngine.Events;
using RenmeVia;
using RenmeVia.Helpers;
using RenmeVia.Helpers.Screenshot;
using RenmeVia.Helpers.Systems;
using RenmeVia.Helpers.UI;
using PalacePets.Management;

namespace PalacePets.Reveal
{
    public class ScreenshotController : MonoBehaviour
    {
        #region Serialized
        [SerializeField]
        AnimationStateController animationStateController = null;
        [SerializeField]
        Camera screenshotCamera = null;
        [SerializeField]
        RenderTexture screenshotCapture = null;
        [SerializeField]
        string screenShotConvention = "_screenshot";
        [SerializeField]
        LayerMask screenshotRenderLayer;
        [SerializeField]
        UnityEvent postScreenshotEvent;
        /// <summary>
        /// Caps the capture height; Start then scales the width with the camera aspect so the
        /// proportions hold.
        /// </summary>
        [SerializeField]
        int maxHeight = 1136;
        #endregion

        #region Module
        PetModel pet;
        #endregion

        #region BOOL
        /// <summary>
        /// Set by TakeScreenshot and cleared by LateUpdate, so several requests in one frame give
        /// one capture.
        /// </summary>
        bool takeScreenShot;
        #endregion

        #region Dimensions
        int width, height;
        #endregion

        #region File parameters
        string screenshotfolder;
        string extension;
        #endregion

        #region Setter
        public void SetPetModel(PetModel newPet)
        {
            pet = newPet;
        }
        #endregion

        #region Unity Event methods
        public void TakeScreenshot()
        {
            if (Singleton<PopupController>.InstanceExists)
            {
                Singleton<PopupController>.Instance.CloseAllPopups();
            }

            animationStateController.ResetAnimations();
            takeScreenShot = true;
        }
        #endregion

        #region Methods
        Texture2D ProcessTexture()
        {
            // Each call makes a new render texture with a 16-bit depth buffer, sized by Start. It
            // becomes the active target for ReadPixels and stays active until SaveTexture clears
            // it.
            screenshotCapture = new RenderTexture(width, height, 16);
            // RGB24 has no alpha channel and no mipmaps, so the saved PNG is opaque.
            Texture2D texture = new Texture2D(width, height, TextureFormat.RGB24, false);

            screenshotCamera.targetTexture = screenshotCapture;
            screenshotCamera.Render();
            screenshotCamera.targetTexture = null;

            RenderTexture.active = screenshotCapture;
            //Dimensions
            texture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            texture.Apply();

            return texture;
        }

        void SaveTexture()
        {
            //Set the culling mask
            screenshotCamera.cullingMask = (int)screenshotRenderLayer;

            // Save texture
            string filename;
            Texture2D texture;
            byte[] bytes;

            ScreenshotData data = Singleton<GameManager>.Instance.ScreenshotData;
            // The file path comes from the game's screenshot data keyed by the pet's identifier,
            // so pet must already be set.
            filename = data.GetFilename(pet.Identifier);
            texture = ProcessTexture();
            bytes = texture.EncodeToPNG();

            //Write to file
            System.IO.File.WriteAllBytes(filename, bytes);

            //Set the Scene data
            Singleton<GameManager>.Instance.SceneData = new RevealData
            {
                RevealedTexture = texture,
                TargetPetName = pet.Name
            };

            //Set to null, and free this capture's render texture
            RenderTexture.active = null;
            screenshotCamera.targetTexture = null;
            // Only the render texture is freed; the Texture2D stays alive because the scene data
            // holds it.
            Destroy(screenshotCapture);

            //Notify listeners
            postScreenshotEvent.Invoke();
        }
        #endregion

        #region Monobehaviour
        void Start()
        {
            //Define the width and height
            width = Screen.width;
            height = Screen.height;

            Debug.LogFormat("height > maxHeight -- {0} > {1}", height, maxHeight);

            // Example: a 1536x2048 screen with camera aspect 0.75 gives height 1136 and width
            // (int)(1136*0.75) = 852.
            if(height > maxHeight)
            {
                height = maxHeight;
                width = (int)(maxHeight * screenshotCamera.aspect);

                Debug.LogFormat("Correct screenshot width and height: {0}, {1} ==> {2}, {3}", Screen.width, Screen.height, width, height);
            }
        }

        void LateUpdate()
        {
            if (takeScreenShot)
            {
                SaveTexture();
                takeScreenShot = false;
            }
        }
        #endregion
    }
}
