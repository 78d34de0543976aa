using System.IO;

namespace Util
{
    /// <summary>
    /// One text value kept in a file of the game's own folder (for example the device's user id).
    /// </summary>
    public class CConfigFile
    {
        private string m_FilePath;

        public CConfigFile(string FileName)
        {
            m_FilePath = CFilePath.GetApplicationPathForFile(FileName);
        }

        /// <summary>
        /// The stored text, or null when nothing is stored.
        /// </summary>
        public string ReadStringFromFile()
        {
            if (!File.Exists(m_FilePath))
                return null;
            string Text = File.ReadAllText(m_FilePath).Trim();
            return Text.Length == 0 ? null : Text;
        }

        public void WriteStringToFile(string Text)
        {
            string Dir = Path.GetDirectoryName(m_FilePath);
            if (!string.IsNullOrEmpty(Dir))
                Directory.CreateDirectory(Dir);
            File.WriteAllText(m_FilePath, Text);
        }

        public void DeleteFile()
        {
            if (File.Exists(m_FilePath))
                File.Delete(m_FilePath);
        }
    }
}
