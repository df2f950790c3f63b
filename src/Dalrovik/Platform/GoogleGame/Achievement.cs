namespace Dalrovik.Platform.GoogleGame
{
    /// <summary>
    /// One achievement as the native library reports it.
    /// </summary>
    public sealed class Achievement
    {
        public string Key { get; set; }
        public bool Unlocked { get; set; }
        public bool Revealed { get; set; }
        public int Progress { get; set; }
    }
}
