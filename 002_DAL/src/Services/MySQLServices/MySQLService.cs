/*
 * Rewrites quote characters in a string: single quotes are doubled and double quotes get a
 * backslash before them.
 */
using MySql.Data.MySqlClient;

namespace DAL.Services.MySQLServices
{
    public class MySQLService
    {
        public MySQLService()
        {
            
        }

        /// <summary>
        /// input must not be null, as Contains would throw on it; for example it's becomes it''s
        /// and say "hi" becomes say \"hi\".
        /// </summary>
        public string Escape(string input)
        {
            if (input.Contains("'"))
                input = input.Replace("'", "''");
            if (input.Contains("\""))
                input = input.Replace("\"", "\\\"");
            return input;
        }
    }
}
