/*
 * Lets a command panel navigate to a view given by its type.
 */
using System;

namespace Caldaria.WorkOrganizer.UserInterface.Interfaces.CommandPanels
{
    public interface ICommandPanelDefaultVM
    {
        void NavigateTo(Type type);
    }

}
