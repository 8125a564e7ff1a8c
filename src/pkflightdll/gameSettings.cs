/*
 * Groups level data, the chosen level, and display and control settings as plain structs; only
 * level is serializable, so only it appears in the Unity Inspector.
 */
using UnityEngine;


namespace pkflightdll
{ 
    [System.Serializable]
    public struct level
    {
        /// <summary>
        /// HideInInspector hides this from the Inspector but does not stop Unity serializing it.
        /// </summary>
        [HideInInspector] public int bestScore;
        public string name;
        public Sprite image;
        public Sprite lockedImage;
        public bool unlocked;
        public int price;
    };

    public struct levelSelected
    {
        public int index;
        public string mode;
    }

    public struct gameSettings
    {
        public string textureQuailityLevel;       
        public string renderFog;
        public bool cameraInverted;
        public string screenResolutionLevel;
        public screenSize screenResolutionSizeDefault;
        public float defaultCameraSpeed;
        public float cameraRotationSpeedFactor;
        public bool standardControl;

    };

    public struct screenSize
    {
        public int width;
        public int height;
    }
}
