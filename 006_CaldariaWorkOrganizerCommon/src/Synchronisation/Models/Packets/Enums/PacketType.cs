namespace Caldaria.WorkOrganizer.Common.Synchronisation.Models.Packets.Enums
{
    /// <summary>
    /// With this enum you can set the packet type, wich you sent or receive from another client or your own server!
    /// </summary>
    public enum PacketType
    {
        /// <summary>
        /// Use this type of packet, to send and receive various things for tests or exemple uses.
        /// </summary>
        Test = 0,

        /// <summary>
        ///  Use this type of packet, to send and receive various things for tests or exemple
        /// uses. Not for use in the own packets etc., while the own packets are tested from the PacketTester.
        /// </summary>
        TestNotForUse = 1,

        /// <summary>
        /// Use for sending a packet for the own control item
        /// </summary>
        ControlItem = 2,

        /// <summary>
        /// Use for sending a list of the own control items
        /// </summary>
        ControlItems = 3,

        /// <summary>
        /// Use for sending a recipe id list
        /// </summary>
        Recipies = 4,

        /// <summary>
        /// Use for sending a notification to the user
        /// </summary>
        Notification = 5,

        /// <summary>
        /// Represents no packet. Could be used in switch etc.
        /// </summary>
        Empty = 6
    }
}
