/*
 * Two data-only structs group the settings for a flip and for where it is positioned, including a
 * horizontal-bar flag with its Transform and an isMoon flag.
 */
using UnityEngine;

namespace pkflightdll
{
    /// <summary>
    /// Unlike captureFrame, this struct lacks System.Serializable, so Unity will not show it in the
    /// Inspector.
    /// </summary>
    public struct flipOptions
    {
        public string flipSide;
        public float startAngle;
        public Vector3 rotateAroundVector;
        public Vector3 rotateDirection;
        public Vector3 rotateFlipDirection;
        public Vector3 horizontalBarRotateDot;
        public bool isHorizontalBar;
        public Transform horizontalbarTransform;
        public string firstTrick;
        public string twoTrick;
        public bool isMoon;
        public bool isHandStay;

    }

    public struct flipPositionOptions
    {
        public Vector3 position;
        public string direction;
        public bool isHorizontalBar;
        public Transform horizontalbarTransform;
        public bool isMoon;
    }

    
}
