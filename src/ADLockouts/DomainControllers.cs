/*
 * Pairs a credential with a domain-controller name array that starts empty.
 */
namespace ADLockouts {
	public class DomainControllers {
		public BasicCredential Credential { get; private set; }
		public string[] DCs = new string[0];

		public DomainControllers(BasicCredential Credential) {
			this.Credential = Credential;
		}
	}
}
