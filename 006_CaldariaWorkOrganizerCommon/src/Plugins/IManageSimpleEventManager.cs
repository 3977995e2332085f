using System;

namespace Caldaria.WorkOrganizer.Common.Plugins
{
    /// <summary>
    /// This interface provides plugins with the functionality to register their
    /// initialization upon the occurrence of the ApplicationLoaded event.
    /// With this it can be avoided that for example projects from a sqlite database
    /// are tried to be loaded before the application is finished loading itself.
    /// </summary>
    public interface IManageSimpleEventManager
    {
        /// <summary>
        /// This event occurs when the application is closed.
        /// </summary>
#pragma warning disable RCS1159 // Use EventHandler<T>.
        event EventHandler ApplicationClosed;
#pragma warning restore RCS1159 // Use EventHandler<T>.

        /// <summary>
        /// This event occurs when the user logs out.
        /// </summary>
#pragma warning disable RCS1159 // Use EventHandler<T>.
        event EventHandler UserLoggedOut;
#pragma warning restore RCS1159 // Use EventHandler<T>.

        /// <summary>
        /// This event occurs when the application is finished loading.
        /// </summary>
#pragma warning disable RCS1159 // Use EventHandler<T>.
        event EventHandler ApplicationLoaded;
#pragma warning restore RCS1159 // Use EventHandler<T>.
    }
}
