using UnityEngine;

/*
 *  Class to Control the speed and lifetime of a particle system.
 *  
 *  @Params:
 *  - disableRadius: Radius at which the particle system dissapears and
 *                   can be reused later on.
 *  
 *  - radiusGrowth:  The rate at which the circular movement radius grows.
 *  
 *  - angularSpeed:  The rate at which the circular movement angle grows.
 */

namespace PalacePets.Reveal
{
    public class GestureParticle : MonoBehaviour
    {
        #region Private Fields

        [SerializeField] private float disableRadius = 7f;
        [SerializeField] private float radiusGrowth = 10f;
        [SerializeField] private float angularSpeed = 10f;

        private bool activated;
        private bool touchUp;
        private ParticleSystem particles;
        private Vector3 speedTest;
        private Vector3 previousPosition;
        private Vector3 center;
        private float theta;
        private float currentRadius;
        #endregion

        #region Public Properties

        public bool Activated
        {
            get
            {
                return activated;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Static: shared by all instances; subscribers must remove themselves.
        /// </summary>
        public static event GestureParticleEvent GestureEnd;

        #endregion

        #region Public Methods

        public void Activate()
        {
            activated = true;
            gameObject.SetActive(true);
            // Emission is switched back on because finishing turns it off.
            particles.enableEmission = true;
            particles.Play();
            // Placed at the tap point so the effect starts under the finger.
            transform.position = WorldMousePosition();
            touchUp = false;
            theta = 0;
            currentRadius = 0;
        }

        #endregion

        #region MonoBehaviour Methods

        private void Start()
        {
            // Activate must not run before Start, or particles is still null.
            particles = GetComponent<ParticleSystem>();
        }

        #endregion

        #region Private Methods

        private Vector3 WorldMousePosition()
        {
            Vector3 worldMousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            worldMousePosition.z = 0;

            return worldMousePosition;
        }

        private void Update()
        {
            if (activated)
            {
                if (Input.GetMouseButton(0) && !touchUp)
                {
                    // Movement Follows the mouse or touch lag
                    Vector3 worldMousePosition = WorldMousePosition();
                    // Smooth time of one frame makes the follow nearly immediate while still
                    // lagging a little.
                    transform.position = Vector3.SmoothDamp(transform.position, worldMousePosition, ref speedTest, Time.deltaTime);
                    previousPosition = transform.position;
                    center = transform.position;
                    touchUp = false;
                }
                else
                {
                    // Movement is now on circular motion.
                    if (!touchUp)
                    {
                        touchUp = true;
                        // The spiral is centered where the touch was released.
                        center = transform.position;
                    }

                    // Calculate New Position
                    float dt = Time.deltaTime;
                    // x = r* cos(theta) + center.x
                    // y = r* sin(theta) + center.y
                    // u = r* theta / time
                    // w = theta / time

                    theta += angularSpeed * dt;
                    // With radiusGrowth 10 and disableRadius 7, the spiral lasts 0.7 seconds.
                    currentRadius += radiusGrowth * dt;
                    float cosTheta = Mathf.Cos(theta);
                    float sinTheta = Mathf.Sin(theta);
                    Vector3 newPosition = new Vector3(cosTheta, sinTheta) * currentRadius + center;

                    // Update Velocity to point towards the current position.
                    ChangeVelocity(newPosition);

                    // Set the new position to the transform.
                    transform.position = newPosition;

                    // Once we get past the radius, we want the the particle to dissapear.
                    if (currentRadius >= disableRadius)
                    {
                        // Stops emitting first so the object can be reused by Activate.
                        particles.Stop();
                        particles.enableEmission = false;
                        activated = false;
                        touchUp = false;
                        currentRadius = 0;

                        if (GestureEnd != null)
                        {
                            // Raised before deactivation, while the transform still reflects the
                            // final position.
                            GestureEnd(transform);
                        }
                        gameObject.SetActive(false);
                    }
                }
            }
        }

        private void ChangeVelocity(Vector3 goal)
        {
            Vector3 direction = goal - transform.position;
            direction = direction.normalized;
            direction = -direction;

            // The computed rotation is not applied; only the x and y angles of the particle
            // transform are kept with z reset.
            Vector3 euler = direction * 360;
            euler.z = 0;

            Quaternion rotation = Quaternion.Euler(euler);
            transform.eulerAngles = new Vector3(particles.transform.eulerAngles.x, particles.transform.eulerAngles.y, 0);
        }

        #endregion
    }
}
