using System;

namespace G19_RSS_Reader
{
    //Custom exception
    public class ChannelRSSContainsInvalidXML : Exception
    {
        /// <summary>
        /// Thrown without a message.
        /// </summary>
        public ChannelRSSContainsInvalidXML() : base() { }
    }

    /// <summary>
    /// Exception if a required channel attribute is missing
    /// </summary>
    public class ChannelRequiredAttributeMissing : Exception
    {
        /// <summary>
        /// Carries the caller's message text.
        /// </summary>
        public ChannelRequiredAttributeMissing(string message) : base(message) { }
    }
}
