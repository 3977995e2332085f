using System;

namespace Caldaria.WorkOrganizer.CommonLayout
{
    /// <summary>
    /// A base class for the managers, data layouts and packets. It implements the dispose pattern:
    /// derived classes release their resources in DisposeManagedResources and DisposeUnmanagedResources.
    /// </summary>
    public abstract class BaseClass : IDisposable
    {
        #region Private fields

        private bool _disposed;

        #endregion Private fields

        #region Protected constructors

        /// <summary>
        /// Initializes an instance of BaseClass.
        /// </summary>
        protected BaseClass()
        {
        }

        #endregion Protected constructors

        #region Public methods

        /// <summary>
        /// Releases the managed and unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }

            DisposeManagedResources();
            DisposeUnmanagedResources();
            _disposed = true;
        }

        #endregion Public methods

        #region Protected methods

        /// <summary>
        /// Releases the managed resources.
        /// </summary>
        protected virtual void DisposeManagedResources()
        {
        }

        /// <summary>
        /// Releases the unmanaged resources.
        /// </summary>
        protected virtual void DisposeUnmanagedResources()
        {
        }

        #endregion Protected methods
    }
}
