namespace ADLockouts
{
    /// <summary>
    /// A domain found by discovery, stored in the settings as "name,controller".
    /// </summary>
    public class DiscoveredDomain
    {
        public string Name { get; private set; }
        public string DomainController { get; private set; }

        public DiscoveredDomain(string Name, string DomainController)
        {
            this.Name = Name;
            this.DomainController = DomainController;
        }
    }
}
