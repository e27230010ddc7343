using System.Configuration;

namespace ADLockouts.Properties
{
    internal sealed partial class Settings
    {
        public Settings()
        {
            // Mono's settings provider saves an empty value for every setting that was not
            // assigned since it was loaded, so each one is assigned again before a save.
            this.SettingsSaving += (sender, e) =>
            {
                foreach (SettingsProperty property in this.Properties)
                    this[property.Name] = this[property.Name];
            };
        }
    }
}
