using Xunit;

namespace GoonCam.Tests
{
    public class SettingsTests
    {
        [Theory]
        [InlineData("True;True;False;65", "SHIFT+CONTROL+A", 65, 6)]
        [InlineData("False;False;True;32", "ALT+Space", 32, 1)]
        public void HotkeyGivesItsTextCodeAndModifiers(string hotkey, string text, int code, int modifiers)
        {
            var saved = Settings.Hotkey;
            try
            {
                Settings.Hotkey = hotkey;
                Assert.Equal(text, Settings.GetHotkeyText());
                Assert.Equal(code, Settings.GetHotkeyCode());
                Assert.Equal(modifiers, Settings.GetHotkeyModifiers());
            }
            finally
            {
                Settings.Hotkey = saved;
            }
        }
    }
}
