/*
 * The file origins a text import can have (DOS, Windows, Unicode) and, for each, the code pages
 * the user can choose from, as items with a display name and a code page number. Code pages
 * this machine cannot decode are left out.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TorroTec
{
    /// <summary>
    /// File origins and their code pages.
    /// </summary>
    public static class EncodingHelper
    {
        /// <summary>
        /// The file origins, as stored in a configuration.
        /// </summary>
        public static class FileTypes
        {
            /// <summary>A DOS file in an OEM code page.</summary>
            public const string ASCII = "ASCII";
            /// <summary>A Windows file in an ANSI code page.</summary>
            public const string ANSI = "ANSI";
            /// <summary>A Unicode file.</summary>
            public const string Unicode = "UNICODE";
        }

        /// <summary>
        /// A code page offered for selection.
        /// </summary>
        public sealed class EncodingItem
        {
            /// <summary>The code page number.</summary>
            public int CodePage { get; }
            /// <summary>The number and name shown, for example "850 Western European (DOS)".</summary>
            public string DisplayName { get; }

            internal EncodingItem(Encoding encoding)
            {
                CodePage = encoding.CodePage;
                DisplayName = $"{encoding.CodePage} {encoding.EncodingName}";
            }

            /// <inheritdoc/>
            public override string ToString()
            {
                return DisplayName;
            }
        }

        /// <summary>The DOS (OEM) code pages.</summary>
        public static IEnumerable<EncodingItem> DOS_Encodings =>
            Items(437, 720, 737, 775, 850, 852, 855, 857, 858, 860, 861, 862, 863, 864, 865, 866, 869);

        /// <summary>The Windows (ANSI) code pages.</summary>
        public static IEnumerable<EncodingItem> ANSI_Encodings =>
            Items(874, 932, 936, 949, 950, 1250, 1251, 1252, 1253, 1254, 1255, 1256, 1257, 1258);

        /// <summary>The Unicode encodings.</summary>
        public static IEnumerable<EncodingItem> Unicode_Encodings =>
            Items(65001, 1200, 1201, 12000, 12001);

        /// <summary>
        /// The items for the code pages this machine supports, in the order given.
        /// </summary>
        private static IEnumerable<EncodingItem> Items(params int[] codePages)
        {
            foreach (int codePage in codePages)
            {
                Encoding encoding;
                try
                {
                    encoding = Encoding.GetEncoding(codePage);
                }
                catch (System.Exception e) when (e is System.ArgumentException || e is System.NotSupportedException)
                {
                    continue;
                }
                yield return new EncodingItem(encoding);
            }
        }
    }
}
