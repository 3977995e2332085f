/*
 * Holds the options for starting an external process as a plain mutable object behind
 * IProcessConfiguration. Each property reads and writes its own backing field with no checks, and
 * the constructor sets only the window-related defaults.
 */
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;
using System.Diagnostics;

namespace Caldaria.WorkOrganizer.CommonLayout.Models
{
    public class ProcessConfiguration : IProcessConfiguration
    {
        #region Fields

        /// <summary>
        /// FileName and Arguments stay null until assigned, and nothing here requires either before
        /// the object is used.
        /// </summary>
        private string _fileName;
        private string _arguments;
        private bool _createNoWindow;
        private bool _useShellExecute;
        private ProcessWindowStyle _windowStyle;
        private bool _redirectStandardOutput;
        private bool _runAsAdministrator;

        #endregion

        #region Constructor

        /// <summary>
        /// Only the three window-related options get explicit values; RedirectStandardOutput and
        /// RunAsAdministrator keep the bool default of false.
        /// </summary>
        public ProcessConfiguration()
        {
            this.CreateNoWindow = false;
            this.UseShellExecute = false;
            // Hidden has to be set explicitly because the field would otherwise hold the enum's
            // zero value, Normal.
            this.WindowStyle = ProcessWindowStyle.Hidden;
        }

        #endregion

        #region Properties

        public string FileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }

        public string Arguments
        {
            get { return _arguments; }
            set { _arguments = value; }
        }

        public bool CreateNoWindow
        {
            get { return _createNoWindow; }
            set { _createNoWindow = value; }
        }

        public bool UseShellExecute
        {
            get { return _useShellExecute; }
            set { _useShellExecute = value; }
        }

        public ProcessWindowStyle WindowStyle
        {
            get { return _windowStyle; }
            set { _windowStyle = value; }
        }

        /// <summary>
        /// No setter cross-checks other options, so any combination with UseShellExecute can be
        /// stored.
        /// </summary>
        public bool RedirectStandardOutput
        {
            get { return _redirectStandardOutput; }
            set { _redirectStandardOutput = value; }
        }

        public bool RunAsAdministrator
        {
            get { return _runAsAdministrator; }
            set { _runAsAdministrator = value; }
        }

        #endregion
    }
}
