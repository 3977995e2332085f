using System.Globalization;

namespace Caldaria.WorkOrganizer.Common.Common.Types
{
    /// <summary>
    /// A double that is read from and written to text independently of the current culture:
    /// both ',' and '.' are taken as decimal separator, and the text form always uses '.'.
    /// </summary>
    public struct DoubleInvariant
    {
        #region Public constructors

        /// <summary>
        /// Initializes an instance of DoubleInvariant.
        /// </summary>
        /// <param name="value">The value.</param>
        public DoubleInvariant(double value)
        {
            Value = value;
        }

        #endregion Public constructors

        #region Public properties

        /// <summary>
        /// Gets the value.
        /// </summary>
        public double Value { get; }

        #endregion Public properties

        #region Public operators

        /// <summary>
        /// Converts a text written with ',' or '.' as decimal separator.
        /// </summary>
        /// <param name="value">The text of the number.</param>
        public static explicit operator DoubleInvariant(string value)
        {
            return new DoubleInvariant(double.Parse(value.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture));
        }

        #endregion Public operators

        #region Public methods

        /// <summary>
        /// Returns the value as invariant text.
        /// </summary>
        /// <returns>The value with '.' as decimal separator.</returns>
        public override string ToString()
        {
            return Value.ToString(CultureInfo.InvariantCulture);
        }

        #endregion Public methods
    }
}
