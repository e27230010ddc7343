namespace ADLockouts
{
    /// <summary>
    /// The debug tab: the same read-only text box as the user summary.
    /// </summary>
    public class ctrlDebugSummary : ctrlUserSummary
    {
    }
}
