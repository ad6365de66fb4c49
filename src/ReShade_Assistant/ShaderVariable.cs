namespace ReShade_Assistant
{
    // One "#define NAME VALUE //[range] //-comment" line of a cfg file, under its "//>Group<\\" line
    public class ShaderVariable
    {
        public string Group { get; }
        public string Name { get; }
        public string Value { get; set; }
        public string Range { get; }
        public string Comment { get; }
        public string Default { get; }

        public ShaderVariable(string group, string name, string value, string range, string comment, string @default)
        {
            Group = group;
            Name = name;
            Value = value;
            Range = range;
            Comment = comment;
            Default = @default;
        }
    }
}
