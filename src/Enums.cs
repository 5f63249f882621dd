using System.ComponentModel;

namespace G19_RSS_Reader
{
    /// <summary>
    /// Explicit values are used here. GlobalDefault is 0, so a field that was never assigned falls
    /// back to the global setting.
    /// </summary>
    public enum eOverride
    {
        /// <summary>
        /// Always activated
        /// </summary>
        Always = 1,
        /// <summary>
        /// Default (use what the global config has)
        /// </summary>
        GlobalDefault = 0,
        /// <summary>
        /// Never activate
        /// </summary>
        Never = -1
    }

    //Cycle types
    public enum eBGCycleType
    {
        /// <summary>
        /// Cycles background options sequentially
        /// </summary>
        [Description("Cycle")]
        Cycle,
        /// <summary>
        /// Uses one static background
        /// </summary>
        [Description("Static")]
        Static,
        /// <summary>
        /// Uses one random static background.
        /// Changes to a new random static image when selecting at the settings screen
        /// </summary>
        [Description("Random Static")]
        RandomStatic,
        /// <summary>
        /// Cycles to new a random background image when a new item is loaded.
        /// </summary>
        [Description("When loading a new item")]
        OnItemSwitch,
        /// <summary>
        /// Cycles to new a random background image when a new channel is loaded.
        /// </summary>
        [Description("When loading a new channel")]
        OnChannelSwitch
    }
}
