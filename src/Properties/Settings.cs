using System.Configuration;

namespace GoonCam.Properties
{
    internal sealed partial class Settings
    {
        public Settings()
        {
            // Mono writes every setting when it saves, and one that was never set as an empty
            // value, which the next start reads back as empty; so each value is set again first.
            this.SettingsSaving += (sender, e) =>
            {
                foreach (SettingsPropertyValue value in this.PropertyValues)
                {
                    value.PropertyValue = value.PropertyValue;
                }
            };
        }
    }
}
