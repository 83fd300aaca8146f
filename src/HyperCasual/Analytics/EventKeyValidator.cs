using System.Text;

namespace HyperCasual.Analytics
{
    /// <summary>
    /// Makes names fit for the analytics services: ASCII letters, digits and underscores, starting
    /// with a letter, at most 40 characters.
    /// </summary>
    public static class EventKeyValidator
    {
        private const int MaxLength = 40;

        public class Result
        {
            public string validName;
        }

        /// <summary>
        /// Other characters become underscores and leading characters that are not letters are
        /// dropped, e.g. "1st Stage-Clear" gives "st_Stage_Clear".
        /// </summary>
        public static Result Validate(string name)
        {
            var sb = new StringBuilder();
            foreach (char c in name)
            {
                bool isLetter = (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z');
                if (sb.Length == 0 && !isLetter)
                {
                    continue;
                }
                sb.Append(isLetter || (c >= '0' && c <= '9') ? c : '_');
            }
            if (sb.Length > MaxLength)
            {
                sb.Length = MaxLength;
            }
            return new Result { validName = sb.ToString() };
        }
    }
}
