/*
 * Serializable record of one frame: a state string, pelvis position and rotation, and rb position,
 * rotation, velocity and angular velocity.
 */
using UnityEngine;

namespace pkflightdll
{
    [System.Serializable]
    public struct captureFrame
    {
        public string state;

        public Vector3 pelvisPosition;

        public Quaternion pelvisRotation;

       
        public Vector3 rbPosition;

        public Vector3 rbVelocity;
        public Vector3 rbAngularVelocity;

        public Quaternion rbRotation;


    }
}
