/*
 * A placed wash object that its PlacementTool removes once a playing particle system has
 * overlapped it for a random time, or that flies off when blown away. Its OnDestroy removes it
 * from the tool's list, however it comes to be destroyed.
 */
using UnityEngine;


namespace PalacePets.Decoration
{
    public class WashObject : MonoBehaviour
    {
        public PlacementTool ParentTool;

        [SerializeField] float maxLifeTime = 1.5f;

        bool isBlowingAway;
        Vector3 blowDirection;
        float currentLifeTime;
        float lifeTime;

        public void BlowAway(Vector2 blowOrigin)
        {
            blowDirection = transform.position - (Vector3)blowOrigin;
            isBlowingAway = true;
            Destroy(gameObject, 1f);
        }

        void OnTriggerStay2D(Collider2D collider)
        {
            ParticleSystem particleComponent = collider.GetComponent<ParticleSystem>();

            if (particleComponent != null && particleComponent.isPlaying)
            {
                // Time builds up only while a playing particle system stays inside the trigger,
                // toward a threshold drawn once in Awake between 0 and maxLifeTime.
                currentLifeTime += Time.deltaTime;

                if (currentLifeTime >= lifeTime)
                {
                    float distance = Vector2.Distance(particleComponent.transform.position, transform.position);
                    // Objects farther away are removed later: 200 units away gives 1 second,
                    // stretched by up to half again.
                    float delay = distance * 0.005f;
                    delay *= Random.Range(1f, 1.5f);

                    ParentTool.DestroyPlacedObject(gameObject, delay);
                }
            }

        }

        void Awake()
        {
            lifeTime = Random.Range(0f, maxLifeTime);
        }

        void Update()
        {
            if (isBlowingAway)
            {
                // Moves a fixed 15 units along the blow direction each frame until the object is
                // destroyed one second after BlowAway.
                transform.position += blowDirection.normalized * 15f;
            }


        }

        void OnDestroy()
        {
            ParentTool.RemovePlaceObjectFromList(gameObject);
        }
    }
}
