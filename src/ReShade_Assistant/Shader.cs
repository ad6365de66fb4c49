/*
 * Holds one shader entry's suite, name, state, source and comment, plus the variables appended to
 * it in AddVariable call order; state is the only text field that can change after construction.
 */
using System.Collections.Generic;

namespace ReShade_Assistant
{
    // One "#define USE_<name> <state> //[<source>] //-<comment>" entry of Shaders_by_<suite>.cfg, with its variables
    public class Shader
    {
        private string suite, name, state, source, comment;
        /// <summary>
        /// Starts empty, so a shader read without variables still returns a usable list.
        /// </summary>
        private List<ShaderVariable> variables = new List<ShaderVariable>();

        public Shader(string suite, string name, string state, string source, string comment)
        {
            this.suite = suite;
            this.name = name;
            this.state = state;
            this.source = source;
            this.comment = comment;
        }

        public string GetSuite() { return suite; }
        public string GetName() { return name; }
        public string GetState() { return state; }
        public void SetState(string state) { this.state = state; }
        public string GetSource() { return source; }
        public string GetComment() { return comment; }
        public void AddVariable(ShaderVariable variable) { variables.Add(variable); }
        /// <summary>
        /// Returns the field itself, so callers' edits change this shader.
        /// </summary>
        public List<ShaderVariable> GetVariables() { return variables; }
    }
}
