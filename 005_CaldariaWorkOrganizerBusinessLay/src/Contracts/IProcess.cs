/*
 * Declares what ManageProcess needs from a process layer: starting processes from an
 * IProcessConfiguration or a path, finding running System.Diagnostics.Process instances, and
 * writing content into a file it creates when missing.
 */
namespace Caldaria.WorkOrganizer.BusinessLayout.Contracts
{
    using System.Diagnostics;
    using CommonLayout.Interfaces;

    /// <summary>
    /// Starts and finds processes for ManageProcess.
    /// </summary>
    public interface IProcess
    {
        bool SetConfiguration(IProcessConfiguration manageProcessConfiguration);
        string Start();
        string Start(IProcessConfiguration manageProcessConfiguration);
        Process[] GetProcesses();
        Process[] GetProcessesByName(string name);
        bool ProcessStart(string path);
        Process GetProcess();
        bool CreateFileIfNotExistAndAddContent(string pathToFile, string content);
        Process CurrentRunningProcess { get; }
    }
}
