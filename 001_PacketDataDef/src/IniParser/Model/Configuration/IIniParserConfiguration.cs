using System.Text.RegularExpressions;

namespace IniParser.Model.Configuration
{
    /// <summary>
    /// Interface for all the INI parser configurables options
    /// </summary>
    public interface IIniParserConfiguration : System.ICloneable
    {
        /// <summary>
        /// Gets or sets a value indicating whether duplicate sections
        /// are allowed on the source data
        /// </summary>
        bool AllowDuplicateSections
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether duplicate keys on the same section
        /// are allowed on the source data
        /// </summary>
        bool AllowDuplicateKeys
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether duplicate keys are to be overriden
        /// when loading the data, or instead the value will be concatenated (with
        /// a separator) to the previous one.
        /// </summary>
        bool OverrideDuplicateKeys
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether keys can be global or
        /// attached to a section.
        /// </summary>
        bool AllowKeysWithoutSection
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating how to react if there is an error in the input data/stream
        /// </summary>
        bool SkipInvalidLines
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating if unrecoverable errors should generate exceptions or not.
        /// </summary>
        bool ThrowExceptionsOnError
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the regular expression used to match a line that contains a section.
        /// </summary>
        /// <remarks>
        /// The regular expression will be tested against a trimmed string,
        /// so the '^' and '$' anchors are not necessary.
        /// </remarks>
        Regex SectionRegex
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating which is the assigment character
        /// that separates each key from its value on the same line
        /// </summary>
        /// <remarks>
        /// Example: all the keys in the following file have a key/value delimiter
        /// <example>
        /// aKey=aValue
        /// aKeyWitouthValue=
        /// aKeyWithEmptyValue=""
        /// </example>
        /// </remarks>
        char KeyValueAssigmentChar
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the regular expression used to match a line that contains a comment.
        /// </summary>
        /// <remarks>
        /// The regular expression will be tested against a trimmed string,
        /// so the '^' and '$' anchors are not necessary.
        /// </remarks>
        Regex CommentRegex
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the character string that defines the beginning
        /// of a comment. Every characters after this on a line should be
        /// ignored.
        /// </summary>
        /// <example>
        /// aKey=aValue ;This is an in-line comment
        /// </example>
        [System.Obsolete("Please use the CommentString property")]
        char CommentChar
        {
            get;
            set;
        }

        string CommentString
        {
            get;
            set;
        }

        /// <summary>
        /// Text written around the assignment character when the data is serialized.
        /// </summary>
        string AssigmentSpacer
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the character that defines the beginning of a section
        /// </summary>
        /// <example>[A Section]</example>
        char SectionStartChar
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the character that defines the end of a seciont
        /// </summary>
        /// <example>[A Section]</example>
        char SectionEndChar
        {
            get;
            set;
        }

        /// <summary>
        /// Creates a copy of the configuration instance.
        /// </summary>
        /// <returns>A copy of the configuration instance.</returns>
        IIniParserConfiguration Clone();
    }
}
