namespace ADLockouts {
	/// <summary>Logon info for a machine.</summary>
	public class MachineLogonInfo {
		/// <summary>
		/// Null until assigned; the constructor sets nothing.
		/// </summary>
		public WMI_Win32_LogonSession LogonSession;

		public MachineLogonInfo() {
		}
	}
}
