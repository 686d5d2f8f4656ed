/*
 * Runs one fixed SQL statement on the given MySQL connection, adding a unique key on the name
 * column of thresholdusers; exceptions and script error events are both swallowed, so callers see
 * no failure.
 */
using MySql.Data.MySqlClient;

namespace RadiationDoseTracker.Database {
    class Script {
        /// <summary>
        /// Запускает sql скрипт, если он доступен
        /// </summary>
        public static void Run(MySqlConnection conn) {
            try {
                string script = string.Format(@"ALTER TABLE thresholdusers ADD UNIQUE KEY name (name);");
                var sc = new MySqlScript(conn, script);
                sc.Error += script_Error;
                sc.Execute();
            }
            catch (System.Exception) {
            }
        }

        /// <summary>
        /// Empty handler, so errors raised by the script during Execute are not passed on.
        /// </summary>
        private static void script_Error(object sender, MySqlScriptErrorEventArgs args) {}
    }
}
