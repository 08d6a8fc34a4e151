namespace EvbeVan.GGJ2020_Repair
{
    /// <summary>
    /// What GameController.PlayerDataManipulation does with the saved progress
    /// </summary>
    public enum PlayerDataState
    {
        Save,
        Load,
        Delete
    }
}
