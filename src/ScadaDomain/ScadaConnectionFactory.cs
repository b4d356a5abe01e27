/*
 * Maps a class name to one of the two listed connection types and constructs it with the logger as
 * its only constructor argument.
 */
namespace Syrofen.ScadaDomain {
    using System;

    /// <summary>
    /// Creates connections by class name.
    /// </summary>
    public static class ScadaConnectionFactory {
        public static readonly Type[] ConnectionClasses = { typeof(ScadaConnection), typeof(CitectConnection) };

        public static IScadaConnection CreateConnection(string connectionClassName, ISCADALogger logger) {
            // Matching uses the short Type.Name and is case-sensitive; an unknown name yields
            // null, and Activator.CreateInstance then throws ArgumentNullException.
            Type connectionClass = Array.Find(ConnectionClasses, t => t.Name == connectionClassName);
            return (IScadaConnection)Activator.CreateInstance(connectionClass, logger);
        }
    }
}
