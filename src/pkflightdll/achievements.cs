namespace pkflightdll
{
    /// <summary>
    /// One flag per achievement; globalManager loads each from its "ach_" key.
    /// </summary>
    public struct achievements
    {
        public bool beginner;
        public bool amateur;
        public bool experienced;
        public bool loverOfThrill;
        public bool madness;
        public bool iFallbutIRise;
        public bool pocketMoney;
        public bool prosperous;
        public bool forARainyDay;
        public bool perfection;
        public bool outsideTheLawsOfPhysics;
        public bool hereSoHigh;
    }
}
