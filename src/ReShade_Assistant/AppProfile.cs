namespace ReShade_Assistant
{
    // Application profile as kept in .\ReShade\Profiles\<name>\Profile.ini
    // attributes: 0 exe path, 1 profile name, 2 ReShade dll, 3 module (d3d9.dll...), 4 preset, 5 display name
    public class AppProfile
    {
        private string[] attributes = new string[] { "", "", "", "", "", "" };

        public string[] get_attribute() { return attributes; }

        // only the entries that are not empty overwrite the profile's attributes
        public void set_attribute(string[] values)
        {
            for (int i = 0; i < attributes.Length; i++)
                if (values[i].Length > 0) attributes[i] = values[i];
        }

        public override string ToString() { return attributes[5]; }
    }
}
