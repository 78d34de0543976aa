using IniParser.Model.Configuration;

namespace IniParser.Model.Formatting
{
    /// <summary>
    /// The formatter reads delimiters from Configuration, so writing data out with a configuration
    /// other than the one used to read it gives a different file.
    /// </summary>
    public interface IIniDataFormatter
    {
        /// <summary>
        /// Gets or sets the configuration of the formatter
        /// </summary>
        IIniParserConfiguration Configuration { get; set; }

        /// <summary>
        /// Takes the IniData structure and converts it to a string
        /// </summary>
        /// <param name="iniData">The data to format</param>
        /// <returns>A string containing the writing representation of the iniData</returns>
        string IniDataToString(IniData iniData);
    }
}
