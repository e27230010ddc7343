namespace ADLockouts
{
    /// <summary>
    /// A block of GUI work that BaseLockoutSearchGUIElement.PeformCommands runs on the UI thread.
    /// </summary>
    public delegate void VoidProc();
}
