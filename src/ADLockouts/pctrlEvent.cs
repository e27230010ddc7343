namespace ADLockouts
{
    /// <summary>
    /// One event in the same read-only text box as the user summary.
    /// </summary>
    public class pctrlEvent : ctrlUserSummary
    {
        public void UpdateWithEventLog(ParsedForMachineEventLogEntry AEvent)
        {
            tbSummary.Text = AEvent.ToString();
        }
    }
}
