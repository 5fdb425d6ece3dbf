/*
 * Spins its object about the local z axis each frame at speed degrees per second, scaled by frame
 * time.
 */
using UnityEngine;

namespace SuperScrollView
{
    public class RotateScript : MonoBehaviour
    {
        public float speed = 1;

        // Update is called once per frame
        void Update()
        {
            Vector3 euler = gameObject.transform.localEulerAngles;
            euler.z += speed * Time.deltaTime;
            gameObject.transform.localEulerAngles = euler;
        }
    }
}
