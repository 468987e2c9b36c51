/*
 * Spins the attached object each frame by speed degrees per second around each axis, in the chosen
 * space.
 */
using UnityEngine;

namespace CaltaTo.UnityTools
{
    public class AutoRotate : MonoBehaviour
    {
        public Vector3 speed = new Vector3(10.0f, 10.0f, 10.0f);
        public Space space;
        void Update()
        {
            transform.Rotate(speed * Time.deltaTime, space);
        }
    }
}
