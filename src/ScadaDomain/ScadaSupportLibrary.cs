namespace Syrofen.ScadaDomain {
    using System;
    using Syrofen.ProjectWiseFacade;

    /// <summary>
    /// Helpers shared by the SCADA connection code.
    /// </summary>
    public static class ScadaSupportLibrary {
        /// <summary>
        /// Rebuilds a file proxy from its serialized form: an empty proxy for an empty string,
        /// null (logged) when the file can no longer be had.
        /// </summary>
        public static IFileProxy CreateProjectWiseFileProxy(string serializeString, bool showProgress, ISCADALogger logger) {
            if (string.IsNullOrEmpty(serializeString)) {
                return new LocalFileProxy();
            }
            try {
                IFileProxy proxy = new LocalFileProxy(serializeString);
                proxy.EnsureFileIsUpToDate();
                return proxy;
            } catch (Exception e) {
                LogException(e, logger);
                return null;
            }
        }

        public static void LogException(Exception exception, ISCADALogger logger) {
            if (logger != null) {
                logger.LogMessage(exception.ToString());
            }
        }
    }
}
