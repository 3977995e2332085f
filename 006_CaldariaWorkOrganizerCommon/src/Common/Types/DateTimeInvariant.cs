using System;

namespace Caldaria.WorkOrganizer.Common.Common.Types
{
    /// <summary>
    /// A point in time kept as its ticks, independently of the current culture.
    /// </summary>
    public struct DateTimeInvariant
    {
        #region Public constructors

        /// <summary>
        /// Initializes an instance of DateTimeInvariant.
        /// </summary>
        /// <param name="dateTime">The point in time.</param>
        public DateTimeInvariant(DateTime dateTime)
        {
            DateTime = dateTime;
        }

        #endregion Public constructors

        #region Public properties

        /// <summary>
        /// Gets the point in time.
        /// </summary>
        public DateTime DateTime { get; }

        #endregion Public properties

        #region Public operators

        /// <summary>
        /// Converts a count of ticks.
        /// </summary>
        /// <param name="ticks">The ticks of the point in time.</param>
        public static explicit operator DateTimeInvariant(long ticks)
        {
            return new DateTimeInvariant(new DateTime(ticks));
        }

        #endregion Public operators
    }
}
