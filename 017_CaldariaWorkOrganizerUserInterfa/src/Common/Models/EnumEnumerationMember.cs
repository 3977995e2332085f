namespace Caldaria.WorkOrganizer.UserInterface.Common.Models
{
    /// <summary>
    /// Used i.g. to store additional informations to aa enum.
    /// </summary>
   public class EnumEnumerationMember
    {
        /// <summary>
        /// Description of the member.
        /// </summary>
        public string Description 
        {
            get; set;
        }

        /// <summary>
        /// Value of the member.
        /// </summary>
        public object Value
        {
            get; set;
        }

        /// <summary>
        /// ID of the member.
        /// </summary>
        public long ID
        {
            // ID can be set only from within this assembly.
            get; internal set;
        }
    }
}
