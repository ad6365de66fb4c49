/*
 * Checks that AppProfile updates in parts: set_attribute writes only non-empty entries, so a
 * profile can be filled one entry per call and later changed in one entry alone.
 */
using Xunit;

namespace ReShade_Assistant.Tests
{
    public class AppProfileTests
    {
        // load_app_profiles builds a profile from six calls that each fill one entry; save_Click then sets the module alone
        [Fact]
        public void Profile_built_entry_by_entry_keeps_its_other_entries_when_only_the_module_changes()
        {
            AppProfile profile = new AppProfile();
            // A new profile starts with six empty strings.
            Assert.Equal(new[] { "", "", "", "", "", "" }, profile.get_attribute());

            profile.set_attribute(new[] { "", "Game", "", "", "", "" });
            profile.set_attribute(new[] { "", "", "", "d3d9.dll", "", "" });
            profile.set_attribute(new[] { @"C:\Games\Game.exe", "", "", "", "", "" });
            profile.set_attribute(new[] { "", "", @"C:\ReShade\ReShade32.dll", "", "", "" });
            profile.set_attribute(new[] { "", "", "", "", "Default", "" });
            profile.set_attribute(new[] { "", "", "", "", "", "My Game" });
            // Each index now holds the one non-empty value passed for it, and ToString returns
            // index 5.
            Assert.Equal(new[] { @"C:\Games\Game.exe", "Game", @"C:\ReShade\ReShade32.dll", "d3d9.dll", "Default", "My Game" }, profile.get_attribute());
            Assert.Equal("My Game", profile.ToString());

            // Only index 3 is non-empty here, so it alone changes, from "d3d9.dll" to "dxgi.dll".
            profile.set_attribute(new[] { "", "", "", "dxgi.dll", "", "" });
            Assert.Equal(new[] { @"C:\Games\Game.exe", "Game", @"C:\ReShade\ReShade32.dll", "dxgi.dll", "Default", "My Game" }, profile.get_attribute());
        }
    }
}
