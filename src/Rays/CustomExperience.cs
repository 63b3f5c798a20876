namespace Rays
{
    // One entry of a bomb pattern line; BombsExperiencesController fills every field of a local one.
    public struct CustomExperience
    {
        public bool isGlobal;
        public BombScript.ElementBombType bombType;
        public string xPos;
        public string yPos;
        public bool isMessage;
        public string data;
        public bool isCoinRain;
        public bool isDelay;
        public float delayTime;
        public bool isBombExperience;
    }
}
