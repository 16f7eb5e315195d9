/*
 * Loads the scene named in the inspector after a delay: Start schedules LoadNextScene with Invoke,
 * and that method loads sceneToLoad.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace PalacePets.Relay
{
    public class SimpleSceneLoad : MonoBehaviour
    {
        #region Private Fields

        [SerializeField] private string sceneToLoad;
        [SerializeField] private float loadDelay;

        #endregion

        #region MonoBehaviour Methods

        private void Start()
        {
            // Invoke finds the method by its string name, so renaming LoadNextScene requires
            // changing this string too.
            Invoke("LoadNextScene", loadDelay);
        }

        #endregion

        #region Private Methods

        private void LoadNextScene()
        {
            SceneManager.LoadScene(sceneToLoad);
        }

        #endregion
    }
}
