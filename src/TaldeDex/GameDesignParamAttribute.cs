using System;

namespace TaldeDex
{
    /// <summary>
    /// Attribution to designate a configure param in the Remote Game Design system.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class GameDesignParamAttribute : Attribute
    {
        /// <summary>
        /// Attribution to designate a configure param in the Remote Game Design system.
        /// </summary>
        public GameDesignParamAttribute(string category, string folder = "")
        {
            // Folder defaults to empty. Help has a setter so it can be passed as a named argument
            // in the attribute usage.
            this.category = category;
            this.folder = folder;
        }

        public enum ParamType
        {
            Class,
            GameObject
        }

        // Member variables.
        private string category = string.Empty;
        public string Category { get { return this.category; } }
        private string folder = string.Empty;
        public string Folder { get { return this.folder; } }
        private string help = string.Empty;
        public string Help { get { return this.help; } set { this.help = value; } }
    }
}
