using UnityEngine;

namespace UnityToolbag
{
    /// <summary>
    /// Holds three settings, ElementHeader, HeaderZeroIndex and ElementSingleLine, which only
    /// subclasses can change after construction.
    /// </summary>
    public class ReorderableAttribute : PropertyAttribute
    {
        public ReorderableAttribute()
        {
            // The defaults are an empty header with both flags false.
            ElementHeader = string.Empty;
            HeaderZeroIndex = false;
            ElementSingleLine = false;
        }

        /// <summary>
        /// Unlike in the parameterless constructor, HeaderZeroIndex defaults to true here.
        /// </summary>
        public ReorderableAttribute(string headerString, bool isZeroIndex = true, bool isSingleLine = false)
        {
            ElementHeader = headerString;
            HeaderZeroIndex = isZeroIndex;
            ElementSingleLine = isSingleLine;
        }

        public string ElementHeader { get; protected set; }
        public bool HeaderZeroIndex { get; protected set; }
        public bool ElementSingleLine { get; protected set; }
    }
}
