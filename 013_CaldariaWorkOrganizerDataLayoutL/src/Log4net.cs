/*
 * Configures log4net for a given database path and exposes four logging calls that forward to one
 * static logger. The constructor points the app domain's DataDirectory at that path, copies
 * log4net.config with its {PathToDatabase} placeholder filled in, and has log4net load and watch
 * the copy. Each logging call rethrows any log4net failure as a plain Exception carrying the
 * original message.
 */
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;
using Caldaria.WorkOrganizer.CommonLayout;
using log4net.Config;
using System;
using System.IO;
using System.Reflection;
using log4net;

namespace Caldaria.WorkOrganizer.DataLayout.Log4net
{
    public class Log4net : BaseClass, ILog4net
    {
        /// <summary>
        /// Static, so every instance writes through this one logger named after the class.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// The template is read from the folder of the executing assembly, not the working
        /// directory.
        /// </summary>
        private string LOG_4_NET_CONFIGURATION_FILE = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "log4net.config");

        public Log4net(string PathToDatabase) => InitializeLog4Net(PathToDatabase);

        private void InitializeLog4Net(string pathToDatabase)
        {
            try
            {
                var fileDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

                // Under "C:\app", a relative "db" gives "C:\app\db", while an absolute path
                // replaces the folder entirely.
                var path = Path.Combine(fileDirectory, pathToDatabase);
                // This is the value ADO.NET connection strings resolve |DataDirectory| against.
                AppDomain.CurrentDomain.SetData("DataDirectory", path);

                var log4netConfiguration = File.ReadAllText(LOG_4_NET_CONFIGURATION_FILE);
                // The filled-in text goes to a file of its own, so log4net.config keeps its
                // placeholder for the next database path.
                log4netConfiguration = log4netConfiguration.Replace("{PathToDatabase}", pathToDatabase);
                // "log4net.config" becomes "log4net.database.config" in the same folder.
                var configFile = new FileInfo(Path.ChangeExtension(LOG_4_NET_CONFIGURATION_FILE, ".database.config"));
                File.WriteAllText(configFile.FullName, log4netConfiguration);

                // The copy is watched for changes, so each later construction overwrites it and
                // the most recent path takes effect.
                XmlConfigurator.ConfigureAndWatch(configFile);
            }
            catch (Exception exception) { throw new Exception("Log4Net configuration failed. Could not initialize the Log4net. Message: /" + exception.Message + "/"); }
        }

        public void Info(string message, Exception exception = null)
        {
            try { log.Info(message, exception); }
            catch (Exception logException) { throw new Exception("Log4Net adding info. Message: /" + logException.Message + "/"); }
        }

        public void Warning(string message, Exception exception = null)
        {
            try { log.Warn(message, exception); }
            catch (Exception logException) { throw new Exception("Log4Net adding warning. Message: /" + logException.Message + "/"); }
        }

        public void Error(string message, Exception exception = null)
        {
            try { log.Error(message, exception); }
            catch (Exception logException) { throw new Exception("Log4Net adding error. Message: /" + logException.Message + "/"); }
        }

        public void Debug(string message, Exception exception = null)
        {
            try { log.Debug(message, exception); }
            catch (Exception logException) { throw new Exception("Log4Net adding error. Message: /" + logException.Message + "/"); }
        }
    }
}
