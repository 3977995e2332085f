/*
 * Wraps System.Diagnostics.Process for the business layer, with helpers that list processes,
 * launch a path and write a UTF-8 file, plus a configured launcher. The configured launch needs
 * SetConfiguration to copy an IProcessConfiguration into one ProcessStartInfo that lives as long
 * as the instance. Start then runs it and either waits for exit or returns the captured standard
 * output. The Start overload that takes a configuration does both steps in one call. The file and
 * path helpers report failure as false, while Start rethrows failures wrapped in a plain
 * Exception.
 */
using Caldaria.WorkOrganizer.CommonLayout;
using Caldaria.WorkOrganizer.BusinessLayout.Contracts;
using System;
using System.Text;
using System.IO;
using Caldaria.WorkOrganizer.CommonLayout.Interfaces;

namespace Caldaria.WorkOrganizer.DataLayout.Process
{
    public class Processs : BaseClass, IProcess
    {
        /// <summary>
        /// Null until SetConfiguration gets a non-null value, and passing null resets it to null;
        /// Start throws while it is null.
        /// </summary>
        IProcessConfiguration _manageProcessConfiguration = null;
        /// <summary>
        /// Created once in the constructor and reused, so each SetConfiguration overwrites fields
        /// of this same object.
        /// </summary>
        System.Diagnostics.ProcessStartInfo _processStartInfo = null;
        public System.Diagnostics.Process _currentRunningProcess = null;



        public Processs()
        {
            _processStartInfo = new System.Diagnostics.ProcessStartInfo();
        }
        public bool CreateFileIfNotExistAndAddContent(string pathToFile, string content)
        {
            try
            {
                // File.Create truncates an existing file, so the content replaces what was there.
                // A null path becomes an empty string, and any exception from creating or writing
                // yields false.
                using (FileStream fs = File.Create(pathToFile ?? ""))
                {
                    // UTF8Encoding(true) only affects GetPreamble, and GetBytes emits no byte
                    // order mark, so the file holds just the encoded content.
                    Byte[] contentBytes = new UTF8Encoding(true).GetBytes(content ?? "");
                    fs.Write(contentBytes, 0, contentBytes.Length);
                }
            }
            catch
            {
                return false;
            }
            return true;
        }
        public System.Diagnostics.Process GetProcess()
        {
            return new System.Diagnostics.Process();
        }

        public System.Diagnostics.Process[] GetProcesses()
        {
            return System.Diagnostics.Process.GetProcesses();
        }

        public System.Diagnostics.Process[] GetProcessesByName(string name)
        {
            return System.Diagnostics.Process.GetProcessesByName(name);
        }
        public System.Diagnostics.Process CurrentRunningProcess { get { return _currentRunningProcess; } }
        public bool ProcessStart(string path)
        {
            try
            {
                // Only this method sets _currentRunningProcess, and the configured Start path does
                // not, so CurrentRunningProcess shows the last successful ProcessStart.
                _currentRunningProcess = System.Diagnostics.Process.Start(path);
            }
            catch
            {
                return false;
            }
            return true;
        }


        public bool SetConfiguration(IProcessConfiguration manageProcessConfiguration)
        {
            _manageProcessConfiguration = manageProcessConfiguration;
            if (_manageProcessConfiguration != null)
            {
                _processStartInfo.CreateNoWindow = _manageProcessConfiguration.CreateNoWindow;
                _processStartInfo.UseShellExecute = _manageProcessConfiguration.UseShellExecute;
                _processStartInfo.FileName = _manageProcessConfiguration.FileName ?? "";
                _processStartInfo.WindowStyle = _manageProcessConfiguration.WindowStyle;
                _processStartInfo.Arguments = _manageProcessConfiguration.Arguments ?? "";
                _processStartInfo.RedirectStandardOutput = _manageProcessConfiguration.RedirectStandardOutput;
                // Windows only honours the runas verb, which requests elevation, when
                // UseShellExecute is true.
                if (_manageProcessConfiguration.RunAsAdministrator)
                    _processStartInfo.Verb = "runas";
            }
            else
            {
                return false;
            }
            return true;
        }

        public string Start()
        {
            try
            {
                if (_manageProcessConfiguration != null)
                {
                    try
                    {
                        if (_manageProcessConfiguration.RedirectStandardOutput == false)
                        {
                            // this is a blocking call, and waits for the process to finish
                            using (var p = System.Diagnostics.Process.Start(_processStartInfo))
                            {
                                p.WaitForExit();
                            }

                        }
                        else
                        {

                            // ReadToEnd blocks until the process closes its standard output, and
                            // redirection requires UseShellExecute to be false.
                            using (var p = System.Diagnostics.Process.Start(_processStartInfo))
                            using (var sr = p.StandardOutput)
                            {
                                return sr.ReadToEnd();
                            }


                        }
                    }
                    catch (Exception ex)
                    {
                        // The inner exception object is dropped and only its message survives, so
                        // after the outer wrap a caller sees text like "ManageProcess exception:
                        // Error in Processs DataLayout " followed by the original message.
                        throw new Exception("Error in Processs DataLayout " + ex.Message);
                    }
                }
                else
                {
                    throw new ArgumentNullException("_manageProcessConfiguration", "The Configuration can not be null");
                }
            }
            catch (Exception ex)
            {
                throw new Exception("ManageProcess exception: " + ex.Message);
            }
            // Reached only on the non-redirected path, after the started process has exited.
            return "true";
        }

        public string Start(CommonLayout.Interfaces.IProcessConfiguration manageProcessConfiguration)
        {
            // The bool result is ignored, so a null argument clears any earlier configuration and
            // the following Start throws.
            SetConfiguration(manageProcessConfiguration);
            return Start();
        }
    }
}
