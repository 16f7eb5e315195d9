/*
 * Spawns wash objects on the pet under the pointer and tracks them for later removal. Each touch
 * spawns one, unless a soap-layer collider already lies within the radius. It gets a random
 * rotation, animation speed and start point, and the touch then advances a random tickle timer
 * that plays a laugh when it runs out. Update starts the subclass sound while any spawned object
 * remains and stops it once the list empties. BlowAwayPlacedObjects sends every object away from a
 * point and empties the list.
 */
using System.Collections.Generic;
using UnityEngine;
using RenmeVia.Helpers;
using PalacePets.Audio;

namespace PalacePets.Decoration
{
    public class PlacementTool : Tool
    {
        [SerializeField]
        private GameObject gameObjectToPlace;
        /// <summary>
        /// Start creates this list, and both OnTouch and Update rely on it.
        /// </summary>
        protected List<GameObject> placedGameObjects;

        [SerializeField]
        private float circleCastRadius = 50f;

        [SerializeField]
        private LayerMask eyes;

        [SerializeField]
        private LayerMask soap;

        [SerializeField]
        private float minTickleInterval = 5f;

        [SerializeField]
        private float maxTickleInterval  = 10f;

        private float currentTickleTime;

        private float tickleInterval;

        protected bool isPlayingAudio;

        public override void OnTouch(GameObject touchedObject)
        {
            // A new object only appears where no soap-layer collider lies within circleCastRadius
            // of the pointer.
            if(Physics2D.OverlapCircleAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), circleCastRadius, soap).Length == 0)
            {
                var newBath = Instantiate(gameObjectToPlace, Camera.main.ScreenToWorldPoint(Input.mousePosition), Quaternion.identity);
                newBath.transform.eulerAngles = new Vector3(0, 0, Random.Range(0, 360));
                newBath.transform.SetParent(DecorationGameManager.Instance.Pet.transform);
                // SetParent keeps the world scale, so setting one here makes the object take on
                // the pet's scale.
                newBath.transform.localScale = Vector2.one;

                newBath.GetComponent<WashObject>().ParentTool = this;

                var animator = newBath.GetComponent<Animator>();
                animator.speed = Random.Range(0.25f, 1f);
                // This restarts the current state at a random normalized time, so neighbouring
                // objects do not animate in step.
                animator.Play(animator.GetCurrentAnimatorStateInfo(0).shortNameHash, 0, Random.value);

                placedGameObjects.Add(newBath);
            }

            AssessTickle();
        }

        public void DestroyPlacedObject(GameObject gameObject, float timeBeforeDestroy)
        {
            Destroy(gameObject, timeBeforeDestroy);
        }

        public void RemovePlaceObjectFromList(GameObject gameObject)
        {
            placedGameObjects.Remove(gameObject);
        }

        public void BlowAwayPlacedObjects(Vector2 blowOrigin)
        {
            // The loop walks backwards because it removes entries as it goes. Destroyed entries
            // test as null, so they are removed without a BlowAway call.
            for(int i = placedGameObjects.Count - 1; i >= 0; i--)
            {
                var currentBath = placedGameObjects[i];
                if (currentBath != null)
                    currentBath.GetComponent<WashObject>().BlowAway(blowOrigin);
                placedGameObjects.Remove(currentBath);
            }
        }

        protected override GameObject ViableTouchObject(Vector2 touchPosition)
        {
            Collider2D[] colliders = Physics2D.OverlapPointAll(touchPosition, DecorationGameManager.Instance.PetLayerMask.value);

            if (colliders.Length == 0)
                return null;

            foreach (var collider in colliders)
            {
                if (((1 << collider.gameObject.layer) & eyes.value) > 0)
                    return null;
            }

            return colliders[0].gameObject;
        }

        protected override void Update()
        {
            base.Update();

            // The sound follows the list. It starts when the first object exists and stops through
            // StopBubbles once none remain.
            if(placedGameObjects.Count > 0)
            {
                if(!isPlayingAudio)
                {
                    PlayAudio();
                    isPlayingAudio = true;
                }
            }
            else
            {
                if(isPlayingAudio)
                {
                    (AudioManager.Instance as DecorationAudioManager).StopBubbles(this);
                    isPlayingAudio = false;
                }
            }
        }

        protected virtual void PlayAudio()
        {
            
        }

        private void Start()
        {
            placedGameObjects = new List<GameObject>();

            SetupNewTickle();
        }

        private void AssessTickle()
        {
            // Each OnTouch call adds one frame's delta, so time is only counted on frames where
            // OnTouch runs.
            currentTickleTime += Time.deltaTime;
            if(currentTickleTime >= tickleInterval)
            {
                SetupNewTickle();
                (AudioManager.Instance as DecorationAudioManager).PlayRandomLaughReaction();
            }
        }

        private void SetupNewTickle()
        {
            // The float Range picks any interval between minTickleInterval and maxTickleInterval,
            // 5 to 10 by default.
            tickleInterval = Random.Range(minTickleInterval, maxTickleInterval);
            currentTickleTime = 0;
        }
    }
}
