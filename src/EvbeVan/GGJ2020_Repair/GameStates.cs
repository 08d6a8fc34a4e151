namespace EvbeVan.GGJ2020_Repair
{
    /// <summary>
    /// The menu leads to the levels, the last level to the end scene and the end back to the menu
    /// </summary>
    public enum GameStates
    {
        Menu,
        Gameplay,
        End
    }
}
