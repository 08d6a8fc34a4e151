namespace EvbeVan.GGJ2020_Repair
{
    /// <summary>
    /// The music and sounds of AudioController, one clip each
    /// </summary>
    public enum AudioEnum
    {
        GameMusic,
        sceneNext,
        sceneSuccess,
        videoCut1,
        videoCut2,
        videoCut3
    }
}
