/*
 * A choice offered in a list: the text shown to the user and the internal value it stands for.
 */
namespace TorroTec
{
    /// <summary>
    /// A displayed text paired with its internal value.
    /// </summary>
    public struct Type_TextDisplay
    {
        /// <summary>The text shown to the user.</summary>
        public string TextDisplay;

        /// <summary>The internal value, such as a file format key.</summary>
        public string TextInternal;

        /// <summary>
        /// Pairs a displayed text with its internal value.
        /// </summary>
        public Type_TextDisplay(string textDisplay, string textInternal)
        {
            TextDisplay = textDisplay;
            TextInternal = textInternal;
        }
    }
}
